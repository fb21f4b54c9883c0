/*
 * A command step that instantiates the prefab at SceneInfo.ResPath and stores it on the shared
 * content before reporting success. With a null or empty path it succeeds without creating
 * anything, leaving content.gameObject as it was.
 */
using UnityEngine;

using Common.Command;

namespace Play.Scene
{
    public class LoadResourceCommand : Command<LoadSceneContent>
    {
        protected override void OnExecute()
        {
            SceneInfo sInfo = this.content.context.Info;

            // 加载新进入场景所需的资源
            if (!string.IsNullOrEmpty(sInfo.ResPath))
            {
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>(sInfo.ResPath));
                this.content.gameObject = go;
            }
            this.Success(this.content);
        }
    }
}

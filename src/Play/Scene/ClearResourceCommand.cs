/*
 * A command step that unloads unreferenced assets and reports success with the same content,
 * without waiting for the asynchronous unload to finish.
 */
using Common.Command;

using UnityEngine;

namespace Play.Scene
{
    public class ClearResourceCommand : Command<LoadSceneContent>
    {
        protected override void OnExecute()
        {
            Resources.UnloadUnusedAssets();

            this.Success(this.content);
        }
    }
}

/*
 * Creates the scene from the class name in the context info, passing the context and game object
 * to its constructor, makes it current, then calls its join hook.
 */
using System;

using Common.Command;

namespace Play.Scene
{
    public class InitSceneCommand : Command<LoadSceneContent>
    {
        private SceneBase mScene;

        protected override void OnExecute()
        {
            string clsName = this.content.context.Info.ClsName;
            Type cls = Type.GetType(clsName);
            this.mScene = Activator.CreateInstance(cls, this.content.context, this.content.gameObject) as SceneBase;
            SceneLoader.Instance.SetCurrentScene(this.mScene);
            this.mScene.OnJoinScene();

            this.Success(this.content);
        }
    }
}

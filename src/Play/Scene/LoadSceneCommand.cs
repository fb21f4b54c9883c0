/*
 * Loads a scene as ordered sub-commands sharing one content object: leave the old scene, clear the
 * UI, load resources, then create and join the new scene.
 */
using UnityEngine;

using Common.Command;

using UI;

namespace Play.Scene
{
    public class LoadSceneCommand : MacroCommand<LoadSceneContent>
    {
        protected override void InitCommand()
        {
            this.AddSubCommand(new LeaveSceneCommand());
            this.AddSubCommand(new ClearUICommand());
            this.AddSubCommand(new LoadResourceCommand());
            this.AddSubCommand(new InitSceneCommand());
        }
    }

    public class LoadSceneContent
    {
        public GameObject gameObject;
        public IContext context;
    }
}

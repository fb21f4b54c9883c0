/*
 * Tears down any current scene by calling its leave hook, disposing it and clearing it from the
 * loader, then signals the leave-scene phase even when no scene was set.
 */
using UnityEngine;
using Common.Command;

namespace Play.Scene
{
    public class LeaveSceneCommand : Command<LoadSceneContent>
    {
        protected override void OnExecute()
        {
            SceneBase current = SceneLoader.Instance.CurScene;
            if (current != null)
            {
                current.OnLeaveScene();
                current.Dispose();
                SceneLoader.Instance.SetCurrentScene(null);
            }

            SceneLoader.Instance.Invoke(SceneLoaderPhase.LeaveScene);

            this.Success(this.content);
        }
    }
}

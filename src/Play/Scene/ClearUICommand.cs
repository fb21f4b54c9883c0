/*
 * Clears the UI manager, then reports success with the content unchanged.
 */
using Common.Command;

using UI;

namespace Play.Scene
{
    public class ClearUICommand : Command<LoadSceneContent>
    {
        protected override void OnExecute()
        {
            UIManager.Instance.Clear();

            this.Success(this.content);
        }
    }
}

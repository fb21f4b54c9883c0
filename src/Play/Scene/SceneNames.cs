/*
 * String keys that SceneLoader.LoadScene compares against the current scene's Info.SceneName.
 */
namespace Play.Scene
{
    public class SceneNames
    {
        public const string Main = "main";

        public const string BALL = "ball";

        public const string Battle = "battle";
    }
}

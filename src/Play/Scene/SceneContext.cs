/*
 * Carries the name and configuration of the scene being entered and, optionally, of the previous
 * scene, both resolved through SceneConfig at construction.
 */
namespace Play.Scene
{
    public class SceneContext : IContext
    {
        public SceneContext(string sceneName) : this(null, sceneName)
        {
        }

        public SceneContext(string preSceneName, string sceneName)
        {
            PreSceneName = preSceneName;
            // Previous info is looked up only when a previous name is given; otherwise
            // PreSceneInfo keeps its default value.
            if (!string.IsNullOrEmpty(PreSceneName))
            {
                PreSceneInfo = SceneConfig.GetSceneInfo(PreSceneName);
            }

            SceneName = sceneName;
            // The current name is always looked up, so an unknown name throws here.
            Info = SceneConfig.GetSceneInfo(SceneName);
        }

        public string PreSceneName
        {
            get;
            private set;
        }

        public SceneInfo PreSceneInfo
        {
            get;
            private set;
        }

        public string SceneName
        {
            get;
            private set;
        }

       public SceneInfo Info
        {
            get;
            private set;
        }
    }
}

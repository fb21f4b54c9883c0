/*
 * Describes a scene: its name, the Resources path LoadResourceCommand instantiates, a
 * background-music value and a class name. The setters are private and only the constructor
 * assigns them, so the values stay fixed after construction.
 */
namespace Play.Scene
{
    public class SceneInfo
    {
        public SceneInfo(string sceneName, string resPath, string backgroundMusic, string clsName)
        {
            this.SceneName = sceneName;
            this.ResPath = resPath;
            this.BackgroundMusic = backgroundMusic;
            this.ClsName = clsName;
        }

        public string SceneName
        {
            get;
            private set;
        }

        public string ResPath
        {
            get;
            private set;
        }

        public string BackgroundMusic
        {
            get;
            private set;
        }

        public string ClsName
        {
            get;
            private set;
        }
    }
}

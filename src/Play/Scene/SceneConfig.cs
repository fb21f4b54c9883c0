namespace Play.Scene
{
    using System.Collections.Generic;

    public class SceneConfig
    {
        private static Dictionary<string, SceneInfo> DATA = new Dictionary<string, SceneInfo>();

        static SceneConfig()
        {
            DATA.Add("main", new SceneInfo("main", string.Empty, "audio/mus_main_2", "Play.Scene.Impl.Main.MainScene"));
            DATA.Add("ball", new SceneInfo("ball", "scene/ballscene", "audio/mus_ball_2", "Play.Scene.Impl.Ball.BallScene"));
            DATA.Add("battle", new SceneInfo("battle", string.Empty, "audio/mus_play", "Play.Scene.Impl.Battle.BattleScene"));    
        }

        public static SceneInfo GetSceneInfo(string sceneName)
        {
            return DATA[sceneName];
        }
    }
}

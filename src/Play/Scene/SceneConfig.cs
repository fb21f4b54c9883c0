/*
 * Maps each scene name to a SceneInfo built from the name, a resource path (empty for two scenes),
 * an audio path and a fully qualified scene class name. The table is filled once in the static
 * constructor.
 */
namespace Play.Scene
{
    using System.Collections.Generic;

    public class SceneConfig
    {
        private static Dictionary<string, SceneInfo> DATA = new Dictionary<string, SceneInfo>();

        static SceneConfig()
        {
            DATA.Add(SceneNames.Main, new SceneInfo(SceneNames.Main, string.Empty, "audio/mus_main_2", "Play.Scene.Impl.Main.MainScene"));
            DATA.Add(SceneNames.BALL, new SceneInfo(SceneNames.BALL, "scene/ballscene", "audio/mus_ball_2", "Play.Scene.Impl.Ball.BallScene"));
            DATA.Add(SceneNames.Battle, new SceneInfo(SceneNames.Battle, string.Empty, "audio/mus_play", "Play.Scene.Impl.Battle.BattleScene"));    
        }

        public static SceneInfo GetSceneInfo(string sceneName)
        {
            // The dictionary indexer throws KeyNotFoundException for an unregistered name and
            // ArgumentNullException for null.
            return DATA[sceneName];
        }
    }
}

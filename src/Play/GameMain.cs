/*
 * Startup script: it caps the frame rate at 60, initialises LocalStore, TalkingDataFacade and
 * MissionManager, applies the saved music and sound switches, and then loads the main scene.
 */
using UnityEngine;
using Audio;
using Play.Mission;
using Play.Scene;

namespace Play
{
    /// <summary>
    /// 游戏入口：启动场景上的脚本
    /// </summary>
    public class GameMain : MonoBehaviour
    {
        void Start()
        {
            Application.targetFrameRate = 60;

            // LocalStore is initialised before the audio lines below, which read their switches
            // from it.
            LocalStore.Init();
            TalkingDataFacade.Init();
            MissionManager.Instance.Init();

            AudioManager.Instance.SetBackgroundMusicEnable(LocalStore.BgMusicEnable);
            AudioManager.Instance.SetSoundEnable(LocalStore.SoundEnable);

            SceneLoader.Instance.LoadScene(SceneNames.Main);
        }
    }
}

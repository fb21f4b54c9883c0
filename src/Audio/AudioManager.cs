/*
 * Plays background music and sound effects through AudioSource components on one GameObject that
 * is kept across scene loads; the single instance and that GameObject are created on first access
 * of Instance. Music uses one looping source whose clip is loaded from Resources by path, and the
 * music switch decides whether it actually plays. Each sound path gets its own source, created on
 * first play and reused afterwards, so playing a path again restarts that source instead of
 * layering a second copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// 声音管理：背景音乐与音效，挂在一个常驻的GameObject上
    /// </summary>
    public class AudioManager
    {
        private static AudioManager mInstance;

        public static AudioManager Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = new AudioManager();
                return mInstance;
            }
        }

        private GameObject mGameObject;
        private AudioSource mMusicSource;
        // 每个音效一个AudioSource
        private Dictionary<string, AudioSource> mSoundSources = new Dictionary<string, AudioSource>();

        /// <summary>
        /// Read only to tell whether any music was requested when music is switched back on; a path
        /// whose clip failed to load still counts as requested.
        /// </summary>
        private string mMusicPath;
        private bool mMusicEnable = true;
        private bool mSoundEnable = true;

        private AudioManager()
        {
            mGameObject = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(mGameObject);

            mMusicSource = mGameObject.AddComponent<AudioSource>();
            mMusicSource.loop = true;
        }

        #region 背景音乐
        /// <summary>
        /// 播放背景音乐（关闭时只记下，打开时再播放）
        /// </summary>
        public void PlayBackgroundMusic(string path)
        {
            mMusicPath = path;
            mMusicSource.clip = Resources.Load<AudioClip>(path);
            ResetBackgroundMusic();
        }

        /// <summary>
        /// 停止背景音乐
        /// </summary>
        public void StopBackgroundMusic()
        {
            mMusicSource.Stop();
        }

        /// <summary>
        /// 从头重新播放当前的背景音乐
        /// </summary>
        public void ResetBackgroundMusic()
        {
            mMusicSource.Stop();
            // A null clip, as when the path is not found in Resources, leaves the music stopped.
            if (mMusicEnable && mMusicSource.clip != null)
                mMusicSource.Play();
        }

        /// <summary>
        /// 背景音乐开关
        /// </summary>
        public void SetBackgroundMusicEnable(bool enable)
        {
            // A call with the current value does nothing, so switching music on twice does not
            // restart it.
            if (mMusicEnable == enable)
                return;

            mMusicEnable = enable;
            if (enable && !string.IsNullOrEmpty(mMusicPath))
                ResetBackgroundMusic();
            else
                StopBackgroundMusic();
        }
        #endregion

        #region 音效
        /// <summary>
        /// 播放音效，音效关闭时返回null
        /// </summary>
        public AudioSource PlaySound(string path, bool loop)
        {
            if (!mSoundEnable)
                return null;

            AudioSource source;
            // Only paths whose clip loaded are cached, so a missing clip is looked up in Resources
            // again on every call.
            if (!mSoundSources.TryGetValue(path, out source))
            {
                AudioClip clip = Resources.Load<AudioClip>(path);
                // A missing clip also gives null, not only a disabled sound switch.
                if (clip == null)
                    return null;

                source = mGameObject.AddComponent<AudioSource>();
                source.clip = clip;
                mSoundSources.Add(path, source);
            }

            // loop is set again on each call, so a path first played looping and later played
            // without looping ends up not looping.
            source.loop = loop;
            source.Play();
            return source;
        }

        /// <summary>
        /// 音效开关，关闭时停止正在播放的音效
        /// </summary>
        public void SetSoundEnable(bool enable)
        {
            mSoundEnable = enable;
            if (enable)
                return;

            // Sources are only stopped and stay cached; switching sounds back on does not resume
            // them.
            foreach (AudioSource source in mSoundSources.Values)
                source.Stop();
        }
        #endregion
    }
}

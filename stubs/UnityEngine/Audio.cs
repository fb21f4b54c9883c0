// Stand-in for Unity's audio (no Unity here): AudioSource keeps its clip and play state; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private bool mPlaying;
        private int mStartFrame;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        // 占位剪辑没有长度: 不循环的声音在播放的那一帧之后就结束了
        public bool isPlaying
        {
            get { return mPlaying && clip != null && (loop || Time.frameCount == mStartFrame); }
        }

        public void Play()
        {
            mPlaying = true;
            mStartFrame = Time.frameCount;
        }

        public void Stop()
        {
            mPlaying = false;
        }
    }
}

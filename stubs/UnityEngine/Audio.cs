// Stand-ins for UnityEngine.AudioClip and AudioSource: no sound is made; a source keeps its clip,
// volume and loop flag, and its play time runs with the frames (unscaled, as audio ignores
// timeScale) over the clip's length, stopping at the end unless it loops.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Placeholder art: a named clip of the given length in seconds.
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public sealed class AudioSource : Behaviour, IFrameWork
    {
        AudioClip audioClip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        bool playing;
        bool paused;
        bool awakeDone;
        float playTime;

        // A new clip stops the source and starts from 0.
        public AudioClip clip
        {
            get { return audioClip; }
            set
            {
                if ((object)value != (object)audioClip)
                {
                    playing = false;
                    paused = false;
                    playTime = 0f;
                }
                audioClip = value;
            }
        }

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        public float time
        {
            get { return playTime; }
            set { playTime = value; }
        }

        public void Play()
        {
            awakeDone = true;
            if (clip == null)
            {
                return;
            }
            playing = true;
            paused = false;
            if (playTime >= clip.length)
            {
                playTime = 0f;
            }
        }

        public void Stop()
        {
            awakeDone = true;
            playing = false;
            paused = false;
            playTime = 0f;
        }

        public void Pause()
        {
            if (playing)
            {
                paused = true;
            }
        }

        public void UnPause()
        {
            paused = false;
        }

        void IFrameWork.FrameWork()
        {
            if (!awakeDone)
            {
                awakeDone = true;
                if (playOnAwake)
                {
                    Play();
                }
            }
            if (!isPlaying || clip == null)
            {
                return;
            }
            playTime += Time.unscaledDeltaTime;
            if (playTime >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    playTime %= clip.length;
                }
                else
                {
                    playing = false;
                    playTime = 0f;
                }
            }
        }
    }
}

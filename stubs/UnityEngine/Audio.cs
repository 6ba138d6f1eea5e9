// Stand-in for the Unity engine: AudioSource; nothing is heard, each play is printed as "audio: <object> plays <clip>".
namespace UnityEngine
{
    /// <summary>
    /// AudioSource that advances a play position by unscaled time times pitch against the clip's
    /// length, looping or stopping at the end, and prints each play instead of making sound.
    /// </summary>
    public class AudioSource : Behaviour
    {
        float playTime;
        bool playing, paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get { return playing && !paused; } }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            playTime = 0f;
            Host.Print("audio: " + name + " plays " + clip.name);
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) Host.Print("audio: " + name + " plays " + clip.name);
        }
        public void Stop() { playing = paused = false; playTime = 0f; }

        internal override void EngineEnable() { if (playOnAwake && !playing) Play(); }
        internal override void EngineDisable() { Stop(); }

        internal override void EngineUpdate()
        {
            if (!playing || paused || clip == null) return;
            playTime += Time.unscaledDeltaTime * pitch;
            if (playTime < clip.length) return;
            if (loop && clip.length > 0) playTime %= clip.length;
            else Stop();
        }
    }
}

// Stand-in for Unity's engine: sound. There is no speaker: what would be heard is written as a line.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept; length, channels, frequency and stream are ignored, whereas
            // Unity allocates the clip's sample data.
            return new AudioClip { name = name };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float _volume = 1;

        public bool isPlaying { get; private set; }

        public float volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                if (isPlaying)
                    Console.WriteLine("Music: {0} now at volume {1:F2}", clip.name, value);
            }
        }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("Music: {0}{1} at volume {2:F2}", clip.name, loop ? " (looping)" : string.Empty, volume);
        }

        public void PlayOneShot(AudioClip sound, float volumeScale)
        {
            Console.WriteLine("Sound: {0} at volume {1:F2}", sound.name, volume * volumeScale);
        }
    }
}

/*
 * Plays sound through two AudioSource objects created on first use, one for one-shot effects and
 * one for looping music. Volumes are stored as Volume values and converted by Level; setting the
 * music volume applies it at once, while the effect volume only takes effect on the next
 * PlayEffect. Every call makes a new one-sample, one-channel, 44100 Hz clip named after the effect
 * or track.
 */
using System;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Plays effects and music at the profile's volumes, a quarter of full volume a step. The clips
    /// are blank placeholders named after what they stand for.
    /// </summary>
    public static class AudioPlayer
    {
        static AudioSource _effects;
        static AudioSource _music;
        static Volume _volumeEffects;
        static Volume _volumeMusic;

        public static Volume VolumeEffects
        {
            set { _volumeEffects = value; }
        }

        public static Volume VolumeMusic
        {
            set
            {
                _volumeMusic = value;
                Music.volume = Level(value);
            }
        }

        public static void PlayEffect(AudioEffect effect)
        {
            Effects.PlayOneShot(Clip(effect.ToString()), Level(_volumeEffects));
        }

        public static void PlayMusic()
        {
            var tracks = Enum.GetValues(typeof(AudioTrack));
            var music = Music;
            // Picks a random AudioTrack value: Next(n) returns 0 to n-1.
            music.clip = Clip(tracks.GetValue(new CryptoRandom().Next(tracks.Length)).ToString());
            music.loop = true;
            music.volume = Level(_volumeMusic);
            music.Play();
        }

        static float Level(Volume volume)
        {
            // A Volume whose integer value is 2 gives 0.5, and 4 gives 1.0.
            return 0.25f * (int)volume;
        }

        static AudioClip Clip(string name)
        {
            return AudioClip.Create(name, 1, 1, 44100, false);
        }

        static AudioSource Effects
        {
            // Unity's overloaded null check means a destroyed source is created again.
            get { return _effects != null ? _effects : (_effects = new GameObject("Effects").AddComponent<AudioSource>()); }
        }

        static AudioSource Music
        {
            get { return _music != null ? _music : (_music = new GameObject("Music").AddComponent<AudioSource>()); }
        }
    }
}

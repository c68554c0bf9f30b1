/*
 * Plays clips on named channels, each backed by one AudioSource that the manager adds to its own
 * object, which getInstance makes on first use. addSound ties a clip to a channel; the SoundClip
 * it returns calls back into the manager on Play, which records the new play as that channel's
 * current one. Each frame Update compares the recorded channels with their sources to raise
 * SoundComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.DataManager;

namespace EduUtils.Sound
{
    /// <summary>
    /// Plays the games' sounds, one AudioSource a channel: a play on a channel cuts what it played.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance;

        /// <summary>
        /// One AudioSource per channel name, made on the first addSound with that name and kept for
        /// the manager's life.
        /// </summary>
        private readonly Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();
        /// <summary>
        /// The latest play per channel; an entry stays until Update sees its source stopped or
        /// StopAll clears it.
        /// </summary>
        private readonly Dictionary<string, AudibleSound> playing = new Dictionary<string, AudibleSound>();

        /// <summary>
        /// Drops the manager and its sounds.
        /// </summary>
        public static void reset()
        {
            if (instance != null)
            {
                Destroy(instance.gameObject);
            }
            // Destroy takes effect at the end of the frame, but instance is cleared at once, so
            // the next getInstance makes a new manager.
            instance = null;
        }

        public static SoundManager getInstance()
        {
            if (instance == null)
            {
                instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            }
            return instance;
        }

        public SoundClip addSound(AudioClip clip, string channel)
        {
            if (!sources.ContainsKey(channel))
            {
                sources[channel] = gameObject.AddComponent<AudioSource>();
            }
            return new SoundClip(this, clip, channel);
        }

        public SoundClip addSound(AudioClip clip, CHANNELS channel)
        {
            // The enum goes through ToString, so CHANNELS.VOICE and the string "VOICE" share one
            // AudioSource.
            return addSound(clip, channel.ToString());
        }

        public List<SoundClip> addSounds(AudioClip[] clips, string channel)
        {
            return clips.Select(clip => addSound(clip, channel)).ToList();
        }

        public List<SoundClip> addSounds(AudioClip[] clips, CHANNELS channel)
        {
            return addSounds(clips, channel.ToString());
        }

        public bool IsPlaying(SoundClip clip)
        {
            AudibleSound sound;
            // SoundClip defines no equality, so this compares references: two SoundClips made from
            // one AudioClip are told apart, and a play cut by a newer one on its channel reports
            // false.
            return playing.TryGetValue(clip.channel, out sound) && sound.clip == clip && sources[clip.channel].isPlaying;
        }

        public void StopAll()
        {
            foreach (AudioSource source in sources.Values)
            {
                source.Stop();
            }
            playing.Clear();
        }

        internal AudibleSound Play(SoundClip clip)
        {
            // addSound creates the source before it hands out the SoundClip, so this lookup finds
            // it.
            AudioSource source = sources[clip.channel];
            source.clip = clip.clip;
            source.Play();
            // Replacing the entry means the cut play's AudibleSound never completes.
            return playing[clip.channel] = new AudibleSound(clip);
        }

        /// <summary>
        /// A play that reached its end, and was neither stopped nor cut, tells so once.
        /// </summary>
        private void Update()
        {
            // ToList copies the keys because the loop removes entries from the dictionary.
            foreach (string channel in playing.Keys.ToList())
            {
                if (!sources[channel].isPlaying)
                {
                    AudibleSound sound = playing[channel];
                    // Removing before Complete lets a handler start a new play on the same channel
                    // without that new entry being removed here.
                    playing.Remove(channel);
                    sound.Complete();
                }
            }
        }
    }

    /// <summary>
    /// A clip added to a channel of the SoundManager.
    /// </summary>
    public class SoundClip
    {
        internal readonly AudioClip clip;
        internal readonly string channel;
        private readonly SoundManager manager;

        internal SoundClip(SoundManager manager, AudioClip clip, string channel)
        {
            this.manager = manager;
            this.clip = clip;
            this.channel = channel;
        }

        public AudibleSound Play()
        {
            return manager.Play(this);
        }
    }

    /// <summary>
    /// One play of a SoundClip.
    /// </summary>
    public class AudibleSound
    {
        internal readonly SoundClip clip;

        public event Action<AudibleSound> SoundComplete;

        internal AudibleSound(SoundClip clip)
        {
            this.clip = clip;
        }

        internal void Complete()
        {
            if (SoundComplete != null)
            {
                SoundComplete(this);
            }
        }
    }
}

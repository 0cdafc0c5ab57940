using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// The game's sounds: effects registered by name, played while IsPlaySounds is on, and the background song,
    /// played (looping) while IsPlayMusic is on. A name that was never registered plays nothing.
    /// </summary>
    public class AudioManager
    {
        private static readonly AudioManager current = new AudioManager();

        private readonly Dictionary<string, SoundEffect> soundEffects = new Dictionary<string, SoundEffect>();

        private readonly Dictionary<string, SoundEffectInstance> loopedEffects = new Dictionary<string, SoundEffectInstance>();

        private AudioManager()
        {
            IsPlaySounds = true;
            IsPlayMusic = true;
        }

        public static AudioManager Current
        {
            get { return current; }
        }

        public bool IsPlaySounds { get; set; }

        public bool IsPlayMusic { get; set; }

        public Song BackgroundSong { get; set; }

        /// <summary>
        /// Registers the effect under the name, in place of the one registered before (a looping one stops).
        /// </summary>
        public void AddSoundEffect(string name, SoundEffect soundEffect)
        {
            SoundEffectInstance instance;
            if (loopedEffects.TryGetValue(name, out instance))
            {
                instance.Dispose();
                loopedEffects.Remove(name);
            }
            soundEffects[name] = soundEffect;
        }

        public void PlaySoundEffect(string name)
        {
            PlaySoundEffect(name, false);
        }

        /// <summary>
        /// Plays the effect once, or with loop over and over until StopSoundEffect(name).
        /// </summary>
        public void PlaySoundEffect(string name, bool loop)
        {
            SoundEffect soundEffect;
            if (!IsPlaySounds || !soundEffects.TryGetValue(name, out soundEffect))
            {
                return;
            }
            if (!loop)
            {
                soundEffect.Play();
                return;
            }
            SoundEffectInstance instance;
            if (!loopedEffects.TryGetValue(name, out instance))
            {
                instance = soundEffect.CreateInstance();
                instance.IsLooped = true;
                loopedEffects[name] = instance;
            }
            instance.Play();
        }

        /// <summary>
        /// Plays the effect once as SoundEffect.Play(volume, pitch, pan) does; the pitch is kept within -1..1
        /// (the roundies' rising pitch goes a little beyond).
        /// </summary>
        public void PlaySoundEffect(string name, float volume, float pitch, float pan)
        {
            SoundEffect soundEffect;
            if (IsPlaySounds && soundEffects.TryGetValue(name, out soundEffect))
            {
                soundEffect.Play(volume, MathHelper.Clamp(pitch, -1f, 1f), pan);
            }
        }

        public void StopSoundEffect(string name)
        {
            SoundEffectInstance instance;
            if (loopedEffects.TryGetValue(name, out instance))
            {
                instance.Stop();
            }
        }

        /// <summary>
        /// A button's sound: the effect of that name.
        /// </summary>
        public void PlayMusic(string name)
        {
            PlaySoundEffect(name);
        }

        /// <summary>
        /// Starts the background song over and over, or goes on with it where it was paused.
        /// </summary>
        public void PlayBackgroundSong()
        {
            if (!IsPlayMusic)
            {
                return;
            }
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }
            else if (MediaPlayer.State == MediaState.Stopped)
            {
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Play(BackgroundSong);
            }
        }

        public void PauseMusic()
        {
            MediaPlayer.Pause();
        }
    }
}

/*
 * Registers each scene's sound manager in a static list and lets callers play a Sound by scene. A
 * request resolves the Sound to a stored clip and finds or creates an AudioSource on that scene's
 * manager. It then picks full or zero volume from the player's music or effects preference and
 * hands all of this to one private PlaySound that configures and starts the source. Effect sources
 * are reused when idle, while music sources are reused by clip, so replaying the same music takes
 * over its earlier source. The static settings methods walk every registered manager to stop
 * effects, or to pause and resume music, when preferences change.
 */
namespace ObvaRix.Mars.Scenes.SharedElements.Sounds
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JetBrains.Annotations;
    using Navigation;
    using Settings.Player.PlayerPreferencesBehaviours;
    using Storage;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using Util;
    using Random = UnityEngine.Random;

    public class SoundsManagerBehaviour : PlayerPreferencesReflectorBehaviour
    {
        /// <summary>
        /// Filled in Awake and emptied in OnDestroy. Every static lookup below searches it in
        /// registration order, so when two managers share a scene the first one registered is used.
        /// </summary>
        private static readonly List<SoundsManagerBehaviour> SoundsManagerBehaviours = new List<SoundsManagerBehaviour>();

        [Serializable]
        private class SrorageAudio
        {
            [UsedImplicitly]
            public AudioClip Clip;
            [UsedImplicitly]
            public Sound Sound;
            [Range(0, 1)]
            public float DefaultVolume = 1f;
        }

        /// <summary>
        /// Sources are added here by GetFreeSource on audioSourcesGameObject; OnDestroy stops only
        /// the effect sources.
        /// </summary>
        private readonly List<AudioSource> audioSourcesEffects = new List<AudioSource>();

        private readonly List<AudioSource> audioSourcesMusic = new List<AudioSource>();

        [SerializeField]
        private WxScene scene;

        [SerializeField]
        private GameObject audioSourcesGameObject;

        [Header("Storage For Scene"), SerializeField]
        private SrorageAudio[] audioClips;

        private void Awake()
        {
            if (!SoundsManagerBehaviours.Contains(this))
            {
                SoundsManagerBehaviours.Add(this);
            }
        }

        private void OnDestroy()
        {
            if (SoundsManagerBehaviours.Contains(this))
            {
                SoundsManagerBehaviours.Remove(this);
            }

            foreach (var audioSource in audioSourcesEffects)
            {
                if (audioSource != null)
                {
                    audioSource.Stop();
                }
            }

            audioSourcesEffects.Clear();
        }

        /// <summary>
        /// Disabling stops effects that are playing; enabling restarts nothing, so only later play
        /// calls get a non-zero volume again.
        /// </summary>
        public static void SettingsEffectsUpdate(bool effects)
        {
            foreach (var sounds in SoundsManagerBehaviours)
            {
                foreach (var audioSource in sounds.audioSourcesEffects)
                {
                    if (audioSource.isPlaying && !effects)
                    {
                        audioSource.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Enabling calls Play on every music source and sets its volume to 1 regardless of the
        /// clip's DefaultVolume; disabling pauses only sources that are playing.
        /// </summary>
        public static void SettingsSoundUpdate(bool sound)
        {
            foreach (var sounds in SoundsManagerBehaviours)
            {
                foreach (var audioSource in sounds.audioSourcesMusic)
                {
                    if (sound)
                    {
                        audioSource.Play();
                        audioSource.volume = 1f;
                    }
                    else
                    {
                        if (audioSource.isPlaying)
                        {
                            audioSource.Pause();
                        }
                    }
                }
            }
        }

        [UsedImplicitly]
        public void PlayButtonClick()
        {
            PlaySound(scene, Sound.ButtonClick);
        }

        /// <summary>
        /// Skips the request when any clip registered for this Sound is playing on any manager, in
        /// any scene.
        /// </summary>
        public static void PlaySoundNotDuplicate(WxScene scene, Sound sound, bool isMusic = false, bool loop = false, float distance = 0)
        {
            if (!IsPlaying(sound))
            {
                var srorageAudio = GetAudioClip(sound, scene);
                var audioSource = GetFreeSource(scene, isMusic, srorageAudio);
                var volume = GetVolume(isMusic);
                PlaySound(srorageAudio, audioSource, loop, volume, distance);
            }
        }

        public static AudioSource PlaySound(WxScene scene, Sound sound, bool isMusic = false, bool loop = false, float distance = 0)
        {
            var srorageAudio = GetAudioClip(sound, scene);
            var audioSource = GetFreeSource(scene, isMusic, srorageAudio);

            var volume = GetVolume(isMusic);
            PlaySound(srorageAudio, audioSource, loop, volume, distance);
            return audioSource;
        }

        /// <summary>
        /// Plays on a source supplied by the caller. With no scene, the clip is looked up in every
        /// manager; isMusic picks which preference sets the volume.
        /// </summary>
        public static void PlaySound(Sound sound, AudioSource soundSource, WxScene? scene = null, bool isMusic = false, float distance = 0)
        {
            if (soundSource == null)
            {
                WxLogger.Warn($"Can not play sound {sound} audio source is null");
                return;
            }

            var storage = GetAudioClip(sound, scene);
            if (storage == null)
            {
                return;
            }

            var volume = GetVolume(isMusic);
            PlaySound(storage, soundSource, isMusic, volume, distance);
        }

        public static void PlaySound(AudioSource audioSource, AudioClip clip, bool isMusic = false, float distance = 0)
        {
            if (audioSource == null)
            {
                WxLogger.Warn($"Can not play sound audio source is null");
                return;
            }

            if (clip == null)
            {
                return;
            }

            // Wraps a raw clip in a temporary, unregistered entry with DefaultVolume 1, so it gets
            // the same volume and distance setup as registered sounds.
            var storage = new SrorageAudio { DefaultVolume = 1f, Clip = clip, Sound = Sound.None };
            var volume = GetVolume(isMusic);
            PlaySound(storage, audioSource, isMusic, volume, distance);
        }

        public static void PlayOneRandomSound(AudioSource soundSource, WxScene? scene = null, bool isMusic = false, params Sound[] sounds)
        {
            var sound = GetRandomItem(sounds);
            PlaySound(sound, soundSource, scene, isMusic);
        }

        public static void PlayOneRandomSound(WxScene scene, bool isMusic = false, params Sound[] sounds)
        {
            var sound = GetRandomItem(sounds);
            PlaySound(scene, sound, isMusic);
        }

        /// <summary>
        /// Collects the clips registered for the given Sounds across all managers and returns true
        /// if any effect or music source of any manager is playing one of them; a Sound with no
        /// registered clip never counts as playing.
        /// </summary>
        public static bool IsPlaying(params Sound[] sounds)
        {
            var clips = GetAudioSources(sounds);
            var result = SoundsManagerBehaviours
                .SelectMany(x => x.audioSourcesEffects.Concat(x.audioSourcesMusic))
                .Any(x => x.isPlaying && clips.Contains(x.clip));

            return result;
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
        /// Length - 1; at least one item is needed.
        /// </summary>
        public static T GetRandomItem<T>(params T[] items)
        {
            return items[Random.Range(0, items.Length)];
        }

        /// <summary>
        /// Starts one of the four Geiger clips in the Hive scene only when none of them is already
        /// playing, so repeated calls do not stack.
        /// </summary>
        public static void TryPlayGeiger()
        {
            if (!IsPlaying(Sound.GeigerClip1, Sound.GeigerClip2, Sound.GeigerClip3, Sound.GeigerClip4))
            {
                PlayOneRandomSound(WxScene.Hive, false,
                    Sound.GeigerClip1, Sound.GeigerClip2, Sound.GeigerClip3, Sound.GeigerClip4);
            }
        }

        private static AudioClip[] GetAudioSources(Sound[] sounds)
        {
            return SoundsManagerBehaviours
                .SelectMany(x => x.audioClips)
                .Where(x => sounds.Contains(x.Sound))
                .Select(x => x.Clip)
                .ToArray();
        }

        /// <summary>
        /// Preferences switch sound on or off rather than setting a level, so the result is always
        /// 1 or 0.
        /// </summary>
        private static float GetVolume(bool isMusic)
        {
            float volume;
            if (isMusic)
            {
                volume = PrefsStorage.Instance.SoundEnabled ? 1f : 0f;
            }
            else
            {
                volume = PrefsStorage.Instance.EffectsEnabled ? 1f : 0f;
            }

            return volume;
        }

        private static SrorageAudio GetAudioClip(Sound sound, WxScene? scene = null)
        {
            SrorageAudio result = null;
            // Without a scene, the first entry for the Sound in any manager is returned. With a
            // scene, only the first manager of that scene is searched, even if another manager of
            // the same scene has the clip.
            if (!scene.HasValue)
            {
                result = SoundsManagerBehaviours
                    .SelectMany(x => x.audioClips)
                    .FirstOrDefault(x => x.Sound == sound);
            }
            else
            {
                var selectedScene = SoundsManagerBehaviours
                    .FirstOrDefault(x => x.scene == scene.Value);

                if (selectedScene != null)
                {
                    result = selectedScene.audioClips
                        .FirstOrDefault(x => x.Sound == sound);
                }
            }

            if (result == null)
            {
                // Builds the scene list for the warning: SelectMany over each "scene, " string
                // yields its characters, which are joined back into one string.
                var storageScenes = new string(SoundsManagerBehaviours
                    .SelectMany(x => string.Concat(x.scene, ", "))
                    .ToArray());

                WxLogger.Warn($"Do not found audio {sound}, scene '{scene}', storages:{{ {storageScenes} }}");
            }

            return result;
        }

        private static AudioSource GetFreeSource(WxScene scene, bool isMusic, SrorageAudio srorageAudio)
        {
            AudioSource result = null;
            // Returns null, with a warning, when no manager exists for the scene; the private
            // PlaySound then does nothing.
            var volumeManager = SoundsManagerBehaviours.FirstOrDefault(x => x.scene == scene);
            if (volumeManager != null)
            {
                result = volumeManager.GetFreeSource(isMusic, srorageAudio != null ? srorageAudio.Clip : null);
            }
            else
            {
                WxLogger.Warn($"Do not found audio manager for Scene {scene}");
            }

            return result;
        }

        private static void PlaySound(SrorageAudio storageAudio, AudioSource soundSource, bool loop, float volume, float distance)
        {
            if (storageAudio == null)
            {
                return;
            }

            if (soundSource == null)
            {
                return;
            }

            soundSource.clip = storageAudio.Clip;
            soundSource.loop = loop;
            // A zero distance means none was given, so maxDistance falls back to 20.
            soundSource.maxDistance = RichNumber.IsZeroFloat(distance) ? 20 : distance;
            // Clamps the product to 0..1. Example: DefaultVolume 0.5 with effects enabled gives
            // 0.5; with effects disabled it gives 0.
            soundSource.volume = Mathf.Max(
                Mathf.Min(storageAudio.DefaultVolume * volume, 1),
                0);

            // A zero preference volume stops a playing source instead of starting it, so disabled
            // sounds are not left playing at zero volume.
            if (!RichNumber.IsZeroFloat(volume))
            {
                soundSource.Play();
            }
            else
            {
                if (soundSource.isPlaying)
                {
                    soundSource.Stop();
                }
            }
        }

        private AudioSource GetFreeSource(bool isMusic, AudioClip audioClip)
        {
            if (audioSourcesGameObject == null)
            {
                WxLogger.Warn($"SoundsManager audioSourcesGameObject is null '{scene}'");
            }

            // For music, looks for a source already holding this clip, so the same music keeps one
            // source; for effects, takes any idle source.
            var items = isMusic ? audioSourcesMusic : audioSourcesEffects;
            var result = isMusic
                ? items.FirstOrDefault(x => x != null && x.clip == audioClip)
                : items.FirstOrDefault(x => x != null && !x.isPlaying);

            // When nothing can be reused, a new AudioSource is added to audioSourcesGameObject and
            // kept in the list. If that object is missing, null is returned and the caller plays
            // nothing.
            if (result == null && audioSourcesGameObject != null)
            {
                result = audioSourcesGameObject.AddComponent<AudioSource>();
                items.Add(result);
            }

            return result;
        }
    }

    /// <summary>
    /// Plays its serialized sound in its scene whenever the toggle's value changes, unless that
    /// sound is already playing.
    /// </summary>
    public class ToggleSoundBehaviour : MonoBehaviour
    {
        [SerializeField]
        private WxScene scene;

        [SerializeField]
        private Sound sound;

        [SerializeField]
        private Toggle toggle;

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, which fills toggle
        /// from the same GameObject.
        /// </summary>
        private void Reset()
        {
            toggle = GetComponent<Toggle>();
        }

        private void Awake()
        {
            // AddTo(this) disposes the subscription when this component is destroyed.
            toggle.OnValueChangedAsObservable().Subscribe(_ =>
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(scene, sound);
            }).AddTo(this);
        }
    }
}

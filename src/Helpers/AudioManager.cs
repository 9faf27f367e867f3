/*
 * Plays and controls game audio through four AudioSources (effects, music, ambience and UI), using
 * the volumes and on/off flags of an injected SoundSettings. Construct stores the injected
 * DataManager, SoundSettings and StateManager and applies the stored volumes. Start then loads the
 * AudioClips in the resources sound folder and may start music and ambience. Each frame, Update
 * pauses or resumes sources to follow the paused or in-game state, and the public Play methods
 * route clips through PlayAudioClip, either directly or after a delay coroutine. FadeSource runs
 * fade coroutines that share fadeVolume: a fade-out records the starting volume and a later
 * fade-in climbs back to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
#pragma warning disable 0649 // Serializable field is not assigned
#pragma warning disable 0219 // Local Variable not used
#pragma warning disable 0169 // Field not used

namespace RalroLix.Helpers
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Construct overwrites this with the injected settings, so the default instance only
        /// matters if injection never runs.
        /// </summary>
        [HideInInspector] public SoundSettings soundSettings = new SoundSettings();
        public AudioSource effectSource;
        public AudioSource musicSource;
        public AudioSource ambientSource;
        public AudioSource uiSource;
        /// <summary>
        /// Filled by Start from the sound folder and null until then; PlayEffectClipFromResources
        /// searches it by clip name.
        /// </summary>
        private List < AudioClip > resourceSounds;
        private DataManager dataManager;
        private StateManager stateManager;
        /// <summary>
        /// Volume a source had when its most recent fade-out began. It is shared by all sources, so
        /// a fade-out on any source overwrites it, and a fade-in with no earlier fade-out finds 0
        /// and ends at once.
        /// </summary>
        private float fadeVolume;
        
        
        [Inject]
        public void Construct ( DataManager dataManager, SoundSettings soundSettings, StateManager stateManager)
        {
            this.dataManager = dataManager;
            this. soundSettings = soundSettings;
            this.stateManager = stateManager;
            // Must follow the assignments above, since InitVolumes reads soundSettings.
            InitVolumes();
        }

        void Start ()
        {
            if ( resourceSounds == null )
            {
                // The folder path comes from DataManager, so Construct must have run before this;
                // LoadAll gathers every AudioClip under that Resources folder.
                resourceSounds = Resources . LoadAll < AudioClip > ( dataManager . ReturnFolderPath (PathFolderType.sounds)).ToList();

                // Start Music and Ambience.
                if ( soundSettings . autoStartMusic ) 
                    PlayMusicAndAmbience ();
            }
        }

        private void InitVolumes ()
        {
            SetVolume (musicSource, soundSettings.musicVolume);
            SetVolume(effectSource, soundSettings.effectsVolume);
            SetVolume(ambientSource, soundSettings.ambientVolume);
            SetVolume(uiSource, soundSettings.uiVolume);
        }
        
        void Update ()
        {
            // Without an injected StateManager the sources are left as they are.
            if ( stateManager == null ) return;

            // While paused, only sources that are currently playing get paused. Ambience is
            // governed by the effects flag, not the music flag.
            if ( stateManager . Paused())
            {
                if (soundSettings. effectsOn  )
                {
                    if ( effectSource . isPlaying)
                        effectSource.Pause();
                    
                    if ( ambientSource . isPlaying)
                        ambientSource . Pause ();
                }
                
                if (soundSettings. musicOn && musicSource . isPlaying) 
                     musicSource . Pause ();
               
            }
            else if (stateManager . InGame())
            {
                // Ambience resumes under the effects flag, matching the pause branch.
                if (soundSettings. effectsOn  )
                {
                    if ( !effectSource . isPlaying)
                        effectSource.UnPause ( );
                    
                    if ( !ambientSource . isPlaying)
                        ambientSource . UnPause ( );
                }
                
                // The clip check skips music when no clip has been assigned yet.
                if (soundSettings. musicOn && musicSource . clip != null && !musicSource . isPlaying)
                    musicSource . UnPause ();
               
            }
        }
        
        /// <summary>
        /// Picks a clip, restarts music and ambience from the beginning, then pauses the music
        /// again if music is switched off, so the clip stays loaded for a later unpause.
        /// </summary>
        public void SelectAndStartMusic ( bool randomClip, int index = 0 )
        {
            // Example: randomClip false and index 2 gives musicClips[2], or null if there are
            // fewer than three clips. Index 0 uses First(), which throws on an empty list, as does
            // the random pick.
            musicSource . clip = randomClip ? soundSettings . ReturnRandomMusicClip () : index == 0 ? soundSettings . musicClips . First () : soundSettings . ReturnMusicClipByIndex ( index );
            PlayMusicAndAmbience ();
            PauseMusic ( !soundSettings . musicOn );
        }
        
        /// <summary>
        /// Stop followed by time 0 makes each source restart from the start instead of continuing;
        /// missing or disabled sources are skipped.
        /// </summary>
        public void PlayMusicAndAmbience ()
        {
            if ( musicSource != null && musicSource.enabled )
            {
                musicSource . Stop ();
                musicSource . time = 0;
                musicSource . Play ();
            }

            if ( ambientSource != null && ambientSource.enabled)
            {
                ambientSource . Stop ();
                ambientSource . time = 0;
                ambientSource . Play ();
            }
        }

        /// <summary>
        /// An argument of true pauses and false resumes; nothing happens without a music source.
        /// </summary>
        public void PauseMusic ( bool enable )
        {
            if ( musicSource == null ) return;

            if ( enable )
            {
                musicSource . Pause ();
            }
            else
            {
                musicSource . UnPause ();
            }
        }
        
        public void PauseAmbience ( bool enable )
        {
            // Ambience is left alone while effects are off, matching Update.
            if (!soundSettings.effectsOn || ambientSource == null ) return;

            if ( enable )
            {
               ambientSource . Pause ();
            }
            else
            {
                ambientSource . UnPause ();
            }
        }
        
        /// <summary>
        /// Finds a clip by exact name among those Start loaded, so it relies on Start having run; a
        /// name that matches nothing only logs a warning.
        /// </summary>
        public void PlayEffectClipFromResources (float delay, string fileName)
        {
            if ( effectSource != null && effectSource.enabled && soundSettings.effectsOn)
            {
                AudioClip clip = resourceSounds.FirstOrDefault(s => s.name == fileName);
                if (clip != null)
                {
                    // Delays of 0.001 s or less play at once; longer ones wait in a coroutine,
                    // e.g. 0.5 waits half a second.
                    if (delay > 0.001f)
                        StartCoroutine(PlayAudioClipDelayedSeq(delay, clip, effectSource));
                    else
                        PlayAudioClip(clip, effectSource);
                }
                else
                    Debug.LogWarning("Resource sound " + fileName + " not exists");
            }
        }

        
        /// <summary>
        /// Plays the first ClipSet whose description equals the given text. By default it first
        /// restores the effects volume, undoing any level a fade left on the source.
        /// </summary>
        public void PlayEffectClip ( float delay, string description, bool resetVolume = true)
        {
            if ( effectSource != null && effectSource.enabled && soundSettings.effectsOn)
            {
                // effectClips holds ClipSets, so null here means no description matched.
                var clipSet = soundSettings.ReturnEffectClip(description) as ClipSet;
                if (clipSet != null)
                {
                    if (resetVolume)
                        SetVolume(effectSource, soundSettings.effectsVolume);
                    
                    
                    if (delay > 0.001f)
                        StartCoroutine(PlayAudioClipDelayedSeq(delay, clipSet.clip, effectSource));
                    else
                        PlayAudioClip(clipSet.clip, effectSource);
                }
                else
                    Debug.LogWarning("AudioClip " + description + " missing from SoundSettings");
            }
        }

        /// <summary>
        /// Gated only by the effects flag; the null and enabled checks on uiSource and the clip
        /// happen in PlayAudioClip.
        /// </summary>
        public void PlayUIClip(AudioClip audioClip, bool resetVolume= false)
        {
            if (soundSettings.effectsOn)
            {
                if (resetVolume)
                    SetVolume(uiSource, soundSettings.uiVolume);
                
                PlayAudioClip ( audioClip, uiSource);
            }
        }
        
        public void PlayEffectImmediately ( AudioClip clip, bool resetVolume = false)
        {
            if ( effectSource != null && clip != null && effectSource.enabled && soundSettings.effectsOn)
            {
                if (resetVolume)
                    SetVolume(effectSource, soundSettings.effectsVolume);
                
                PlayAudioClip (clip, effectSource);
            }
        }

        /// <summary>
        /// Always goes through the coroutine, unlike the effect methods that play very short delays
        /// at once.
        /// </summary>
        public void PlayEffectDelayed ( float delay, AudioClip clip)
        {
            if ( effectSource != null && clip != null && effectSource.enabled && soundSettings.effectsOn)
            {
                StartCoroutine(PlayAudioClipDelayedSeq(delay, clip, effectSource));
            }
        }
        
        /// <summary>
        /// Effect settings are not rechecked after the wait; only PlayAudioClip's source and clip
        /// checks apply.
        /// </summary>
        IEnumerator PlayAudioClipDelayedSeq(float delay, AudioClip clip, AudioSource audioSource)
        {
            yield return new WaitForSeconds(delay);
            PlayAudioClip(clip, audioSource);
        }

        /// <summary>
        /// PlayOneShot lets several clips overlap on one source without changing its assigned clip.
        /// </summary>
        void PlayAudioClip ( AudioClip clip, AudioSource audioSource)
        {
            if ( audioSource != null && clip != null && audioSource.enabled)
                audioSource.PlayOneShot ( clip );
        }

        /// <summary>
        /// Turns on the source's GameObject if needed, then starts one coroutine. fade picks the
        /// direction, and audioControl picks the stop, pause, play or unpause that goes with it.
        /// </summary>
        public void FadeSource( float delay, float step, AudioSource source, Fade fade, AudioControl audioControl)
        {
            if (source == null) return;
                
            if ( !source . gameObject . activeSelf)
                source . gameObject . SetActive ( true );

            StartCoroutine( fade == Fade.Out ? FadeOutAudio(delay, step, source, audioControl) : FadeInAudio(delay, step, source, audioControl));
        }
        
        IEnumerator FadeOutAudio( float delay, float step, AudioSource source, AudioControl audioControl)
        {
            yield return new WaitForSeconds(delay);

            // The source may have been destroyed during the delay.
            if (source == null) yield break;
            
            fadeVolume = source . volume;
            
            // Aiming below zero lets the Lerp pass 0 in a finite number of frames instead of only
            // nearing it.
            while (source . volume > 0f)
            {
                // Example: step 2 at 0.02 s per frame gives t = 0.04, so volume 1 becomes 1 +
                // (−1.1 × 0.04) = 0.956. While the game is paused the volume is held but the loop
                // keeps yielding.
                if ( stateManager != null && !stateManager.Paused() && source != null)
                    source.volume = Mathf.Lerp(source.volume, -0.1f, Time.deltaTime * step);
                
                yield return null;
            }

            // After silence is reached the source is stopped or paused as requested; other
            // AudioControl values leave it running at zero volume.
            if ( audioControl == AudioControl.Stop)
                source . Stop ( );
            else if ( audioControl == AudioControl.Pause)
                source . Pause ();
        }

        IEnumerator FadeInAudio( float delay, float step, AudioSource source, AudioControl audioControl)
        {
            yield return new WaitForSeconds(delay);

            if (source == null) yield break;
            
            // Playback starts before the volume rises.
            if ( audioControl == AudioControl.Play)
                source . Play ();
            else if ( audioControl == AudioControl.Unpause)
                source . UnPause ();
            
            // Aims at fadeVolume + 0.1 for the same reason as the fade-out, so the loop ends,
            // possibly slightly above the stored level. If fadeVolume is 0 the loop never runs.
            while ( source.volume < fadeVolume)
            {
                if ( stateManager != null && !stateManager.Paused() && source != null)
                    source.volume = Mathf.Lerp(source.volume, fadeVolume + 0.1f, Time.deltaTime * step);

                yield return null;
            }
        }
        
        public void SetVolume(AudioSource source, float volume)
        {
            if(source != null)
                source.volume = volume;
        }
    }

    [System.Serializable]
    public class SoundSettings
    {
        public bool autoStartMusic;
        public bool effectsOn = true;
        public bool musicOn = true;

        [Range(0f, 1f)] public float effectsVolume = 1f;
        [Range(0f, 1f)] public float uiVolume = 1f;
        [Range(0f, 1f)] public float musicVolume = 1f;
        [Range(0f, 1f)] public float ambientVolume = 1f;
        
        public List<ClipSet> effectClips = new List<ClipSet>();
        public List<AudioClip> musicClips = new List<AudioClip>();
        
        /// <summary>
        /// Exact description match that returns the first hit or null; it is typed as Info, so
        /// callers cast back to ClipSet.
        /// </summary>
        public Info ReturnEffectClip ( string description )
        {
            return effectClips . FirstOrDefault ( set => set.description == description);
        }

        /// <summary>
        /// Substring match that returns every ClipSet whose description contains the text, in list
        /// order; an empty text matches all.
        /// </summary>
        public List < ClipSet > ReturnEffectClipsContains ( string description)
        {
            return effectClips . Where ( set => set.description . Contains ( description)).ToList();
        }
        
        /// <summary>
        /// The integer Random.Range excludes its upper bound, so any index from 0 to Count−1 can
        /// come up; on an empty list index 0 is out of range.
        /// </summary>
        public AudioClip ReturnRandomMusicClip ()
        {
            return musicClips [ UnityEngine.Random . Range ( 0, musicClips . Count )];
        }
        
        public AudioClip ReturnMusicClipByIndex (int index = 0)
        {
            // An index at or past Count gives null rather than throwing.
            return index < musicClips .Count ? musicClips [ index] : null;
        }
    }

    /// <summary>
    /// Adds a clip to the Info fields; its description is the key that SoundSettings lookups match.
    /// </summary>
    [Serializable]
    public class ClipSet : Info
    {
        public AudioClip clip;
    }
}

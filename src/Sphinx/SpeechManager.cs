/*
 * Plays a scripted dialogue. Init resets the counters. StartSequence then runs the configured
 * SequenceSet as a coroutine that advances one step per defaultStepDelay and raises
 * "TreasureSpeechCompleted" through SceneStateManager at the end. Each step shows only the
 * characters it names and gives each shown character its next localized line. A separate counter
 * per character means each character's SpeechSet lines are used in order across steps. A step can
 * also spawn particle prefabs under particlePoint and play its audio clip, optionally repeating it
 * until the next step starts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RalroLix.Helpers;
using Zenject;

namespace RalroLix.Sphinx
{
    public class SpeechManager : MonoBehaviour
    {
        public Transform particlePoint;
        private GameObject activeParticle;
        public Settings settings = new Settings();
        /// <summary>
        /// Index of the next SequenceStep, shared by AdvanceSequence and the repeat check in
        /// PlaySfxSeq.
        /// </summary>
        private int speechCounter = 0;
        /// <summary>
        /// Next SpeechStep index for each character description; filled by Init and read by key in
        /// PlaySequenceStep.
        /// </summary>
        private Dictionary<string, int> stepCounters = new Dictionary<string, int>();
        private Localization localization;
        private SceneStateManager sceneStateManager;
        private AudioManager audioManager;

        [Inject]
        public void Construct
            (Localization localization,
            SceneStateManager sceneStateManager,
            AudioManager audioManager
            )
        {
            this.localization = localization;
            this.sceneStateManager = sceneStateManager;
            this.audioManager = audioManager;
        }

        #region Settings

        /// <summary>
        /// Each lookup returns the first entry with a matching description, or null when none
        /// matches.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public string selectedSequence;
            public List<CharacterSet> characterSets = new List<CharacterSet>();
            public List<SpeechSet> speechSets = new List<SpeechSet>();
            public List<SequenceSet> sequenceSets = new List<SequenceSet>();

            public CharacterSet ReturnCharacterSet(string description)
            {
                return characterSets.FirstOrDefault(item => item.description == description);
            }


            public SpeechSet ReturnSpeechSet(string description)
            {
                return speechSets.FirstOrDefault(item => item.description == description);
            }

            public SequenceSet ReturnSequenceSet(string description)
            {
                return sequenceSets.FirstOrDefault(item => item.description == description);
            }

        }

        [System.Serializable]
        public class CharacterSet
        {
            public string description;
            public GameObject characterParent;
            public TextMeshProUGUI speechBubble;
        }

        [System.Serializable]
        public class SpeechSet
        {
            public string description;
            public List<SpeechStep> speechSteps = new List<SpeechStep>();
        }

        [System.Serializable]
        public class SpeechStep
        {
            public string localizationKey;
        }

        [System.Serializable]
        public class SequenceSet
        {
            public string description;
            public float defaultStepDelay;
            public List<SequenceStep> sequenceSteps = new List<SequenceStep>();
        }

        [System.Serializable]
        public class SequenceStep
        {
            public AudioClip audioClip;
            public bool repeatAudio;
            /// <summary>
            /// Descriptions of the characters who speak in this step; characters not listed are
            /// hidden.
            /// </summary>
            public List<string> speechs = new List<string>();
            public List<GameObject> particles = new List<GameObject>();
        }

        #endregion

        public void Init()
        {
            speechCounter = 0;
            stepCounters.Clear();
            // Character descriptions must be unique, because Dictionary.Add throws on a repeated
            // key.
            foreach (var item in settings.characterSets)
            {
                stepCounters.Add(item.description, 0);
            }
        }

        public void StartSequence()
        {
            // Runs with a zero start delay.
            StartCoroutine(SpeechSeq(0, settings.ReturnSequenceSet(settings.selectedSequence)));
        }

        IEnumerator SpeechSeq(float startDelay, SequenceSet sequenceSet)
        {

            yield return new WaitForSeconds(startDelay);

            // Example: 3 steps with defaultStepDelay 2 show at 0, 2 and 4 seconds and report
            // completion at 6, because the delay also follows the last step.
            for (int i = 0; i < sequenceSet.sequenceSteps.Count; i++)
            {
                AdvanceSequence(sequenceSet);
                yield return new WaitForSeconds(sequenceSet.defaultStepDelay);
            }

            SequenceCompleted();
        }

        public void AdvanceSequence(SequenceSet sequenceSet)
        {
            // The guard stops extra calls past the last step from indexing out of range; the
            // post-increment reads the current step and then moves to the next one.
            if (speechCounter < sequenceSet.sequenceSteps.Count)
            {
                PlaySequenceStep(sequenceSet.sequenceSteps[speechCounter++]);
            }
        }

        private void PlaySequenceStep(SequenceStep sequenceStep)
        {
            foreach (var item in settings.characterSets)
            {
                // Every character set is visited, so characters missing from this step are
                // switched off.
                bool activeCharacter = sequenceStep.speechs.Contains(item.description);
                EnableCharacter(item, activeCharacter);
                if (activeCharacter)
                {
                    string currDescription = item.description;
                    SpeechSet speechSet = settings.ReturnSpeechSet(currDescription);
                    // Once a character's lines run out, the character stays visible and its bubble
                    // keeps its last text.
                    if (stepCounters[currDescription] < speechSet.speechSteps.Count)
                    {
                        item.speechBubble.UpdateText(localization.Txt(speechSet.speechSteps[stepCounters[currDescription]++].localizationKey));
                    }
                }
            }

            // Particles and audio play once per step, however many characters it names.
            if (sequenceStep.particles.Any())
            {
                foreach (var particlePrefab in sequenceStep.particles)
                {
                    PlayParticle(particlePrefab);
                }
            }

            if (sequenceStep.audioClip != null)
            {
                // speechCounter has already been incremented for this step, so the coroutine
                // receives the value that the next AdvanceSequence will change.
                StartCoroutine(PlaySfxSeq(sequenceStep, speechCounter));
            }
        }

        private void EnableCharacter(CharacterSet characterSet, bool enable)
        {
            characterSet.characterParent.SetActive(enable);
        }

        private void PlayParticle(GameObject particlePrefab)
        {
            if (particlePrefab != null)
            {
                // Only the latest instance is kept in activeParticle, and that is the one
                // RemoveParticle destroys.
                activeParticle = Instantiate(particlePrefab, particlePoint);
            }
        }

        IEnumerator PlaySfxSeq(SequenceStep sequenceStep, int startSpeechCounter)
        {
            // Plays at least once; it repeats only while the object is active, repeatAudio is set
            // and no later step has advanced speechCounter.
            do
            {
                PlaySfx(sequenceStep);
                // Waits 20 to 40 percent of the clip length between plays; for a 2-second clip,
                // that is 0.4 to 0.8 seconds.
                yield return new WaitForSeconds(sequenceStep.audioClip.length * Random.Range(0.2f, 0.4f));
            } while (gameObject.activeInHierarchy && sequenceStep.repeatAudio && speechCounter == startSpeechCounter);
        }

        private void PlaySfx(SequenceStep sequenceStep)
        {
            if (sequenceStep != null && sequenceStep.audioClip != null)
            {
                audioManager.PlayEffectImmediately(sequenceStep.audioClip, true);
            }
        }

        private void SequenceCompleted()
        {
            // This is the event name that SceneStateCollection.PlayerEvents handles by showing its
            // exit button.
            sceneStateManager.PlayerEvents("TreasureSpeechCompleted");
        }

        private void OnDisable()
        {
            // Removes the spawned particle when the object is disabled.
            RemoveParticle();
        }

        private void RemoveParticle()
        {
            if (activeParticle != null)
            {
                Destroy(activeParticle);
            }
        }


    }
}

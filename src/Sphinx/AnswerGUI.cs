/*
 * Fills a fixed set of answer buttons with one question's answers in random order and fades them
 * in one after another. It turns a player's pick into a call to the play manager, a flashing
 * feedback on the item and, for a correct pick, a particle aimed at the timer. It also carries out
 * lifelines handed in by description: hiding some wrong answers, or choosing an answer for the
 * play manager's info panel. Answer items call back into SelectAnswer and AnswerFeedbackCompleted.
 * Correctness lives on each item and the lifeline helpers read it, so UpdateAnswers must run
 * before any lifeline for that question.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;
using UniRx;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class AnswerGUI : MonoBehaviour
    {
        public PlayManager playManager;
        /// <summary>
        /// Produces the particle objects launched from a correct answer; it is set only through
        /// Construct.
        /// </summary>
        private ParticleTarget.Factory particleTargetFactory;
        /// <summary>
        /// Buttons in display order. UpdateAnswers needs exactly one answer per entry, null entries
        /// included, and RemoveAnswer shrinks this list.
        /// </summary>
        public List<AnswerItem> answerItems = new List<AnswerItem>();

        /// <summary>
        /// Replaced wholesale by the injected instance when Construct runs, so values typed into
        /// this field in the Inspector do not survive injection.
        /// </summary>
        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public bool startingNumbers;
            public string startingNumberSeparator;
            public float sequentialShowStartDelay;
            public float sequentialShowInterDelay;
            public float showHideFadeDuration;
            public GameObject timerParticlePrefab;
            public AnswerFeedbackSettings answerFeedbackSettings = new AnswerFeedbackSettings();
        }

        [System.Serializable]
        public class AnswerFeedbackSettings
        {
            public float startDelay;
            public int flashTimes;
            public float flashInterval;
            public float endDelay;
            public Sprite answerButtonSpriteIdle;
            public Sprite answerButtonSpriteCorrect;
            public Sprite answerButtonSpriteWrong;
            public List<GameState> activeGameStates;

            /// <summary>
            /// Defaults are six flashes 0.2 s apart, then 0.5 s before completion, with feedback
            /// active only in GameState.inGame; startDelay stays 0.
            /// </summary>
            public AnswerFeedbackSettings()
            {
                this.flashTimes = 6;
                this.flashInterval = 0.2f;
                this.endDelay = 0.5f;
                this.activeGameStates = new List<GameState>() { GameState.inGame };
            }
        }

        [Inject]
        public void Construct(Settings settings, PlayManager playManager, ParticleTarget.Factory particleTargetFactory)
        {
            this.settings = settings;
            this.particleTargetFactory = particleTargetFactory;

            // An Inspector-assigned play manager wins over the injected one, while settings are
            // always overwritten.
            if (this.playManager == null)
            {
                this.playManager = playManager;
            }
        }

        public void UpdateAnswers(List<AnswerData> answers)
        {
            ResetAnswerItems();

            // A count mismatch only logs a warning, and the items keep the idle sprite from
            // ResetAnswerItems.
            if (answerItems.Count == answers.Count)
            {
                int increment = 0;
                int randomIndex = 0;
                string answerText = string.Empty;
                string finalStr = string.Empty;

                foreach (var item in answerItems)
                {
                    if (item != null)
                    {
                        // Picks without replacement. Each pick removes the chosen answer from the
                        // caller's own list, so four answers go from 4 to 0 and the list passed in
                        // is empty afterwards.
                        randomIndex = Random.Range(0, answers.Count);
                        answerText = answers[randomIndex].answerText;
                        // With startingNumbers on and separator ". ", items read "1. …", "2. …".
                        // The counter advances only for non-null items, so the numbering has no
                        // gaps.
                        finalStr = (settings.startingNumbers ? ((++increment).ToString() + settings.startingNumberSeparator) : string.Empty) + answerText;
                        item.UpdateAnswer(finalStr, answers[randomIndex].isCorrect);

                        answers.RemoveAt(randomIndex);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Answers count mismatch");
            }
        }

        public void ResetAnswerItems()
        {
            foreach (var item in answerItems)
            {
                if (item != null)
                {
                    item.ResetAnswer();
                }
            }
        }

        public void ShowAnswerItems(bool enable)
        {
            // Runs on UniRx's dispatcher object rather than on this component, so the sequence is
            // not tied to this GameObject being active.
            MainThreadDispatcher.StartCoroutine(ShowAnswerItemsSeq(enable));
        }

        IEnumerator ShowAnswerItemsSeq(bool enable)
        {
            // The start delay applies once. The inter delay follows every non-null item, including
            // the last one, so the coroutine ends one inter delay after the final Show.
            yield return new WaitForSeconds(settings.sequentialShowStartDelay);

            foreach (var item in answerItems)
            {
                if (item != null)
                {
                    item.Show(enable, settings.showHideFadeDuration);

                    yield return new WaitForSeconds(settings.sequentialShowInterDelay);
                }
            }
        }

        public void DeActivateAnswerItems()
        {
            foreach (var item in answerItems)
            {
                if (item != null)
                {
                    item.DeActivate();
                }
            }
        }

        public void SetInteraction(bool enable)
        {
            foreach (var item in answerItems)
            {
                if (item != null)
                {
                    item.SetInteraction(enable);
                }
            }
        }

        public void SelectAnswer(AnswerItem answerItem)
        {
            // The play manager learns of the choice first, and then the item starts its flash
            // sequence, whose end comes back through AnswerFeedbackCompleted.
            playManager.SelectAnswer(answerItem);

            answerItem.AnswerFeedback(settings.answerFeedbackSettings);

            if (answerItem.isCorrect)
            {
                PlayTimerParticle(answerItem.transform);
            }
        }

        void PlayTimerParticle(Transform origin)
        {
            // The new particle is placed on the chosen answer and given the play manager's timer
            // target; its motion is left to ParticleTarget.
            ParticleTarget particleTarget = particleTargetFactory.Create();

            particleTarget.transform.position = origin.position;
            particleTarget.target = playManager.timerParticleTarget;
        }

        public void AnswerFeedbackCompleted(AnswerItem answerItem)
        {
            playManager.AnswerFeedbackCompleted(answerItem);
        }

        public void HideAnswer(AnswerItem answerItem)
        {
            // Only items this list still holds are hidden. The item stays in the list and
            // deactivates after its fade.
            if (this.answerItems.Contains(answerItem) && answerItem != null)
            {
                answerItem.Show(false);
            }
        }

        public void RemoveAnswer(AnswerItem answerItem)
        {
            if (this.answerItems.Contains(answerItem) && answerItem != null)
            {
                answerItem.Show(false);
                // Unlike HideAnswer, the item leaves the list, so later UpdateAnswers calls expect
                // one answer fewer.
                this.answerItems.Remove(answerItem);
            }
        }

        public void ApplyHelperOption(HelperGUI helperGUI, HelperOption helperOption)
        {
            if (settings.debugOn)
            {
                Debug.Log("Apply HelperOption: " + helperOption.settings.description);
            }

            // Dispatch is by exact description string, and a mismatch only logs a warning. The two
            // hiding lifelines close the helper panel at once, chorus and friend share one path,
            // and image goes to the play manager.
            switch (helperOption.settings.description)
            {
                case "one-third":

                    HideWrongAnswers(1);
                    playManager.HideHelperPanel();

                    break;

                case "fifty-fifty":

                    HideWrongAnswers(2);
                    playManager.HideHelperPanel();

                    break;

                case "chorus":

                    GetFriendHelp(helperGUI, helperOption);

                    break;

                case "friend":

                    GetFriendHelp(helperGUI, helperOption);

                    break;

                case "image":

                    playManager.ShowHelperPanelImage(helperGUI, helperOption);

                    break;

                default:

                    Debug.LogWarning("Unknown HelperOption: " + helperOption.settings.description);
                    break;
            }
        }

        void HideWrongAnswers(int count)
        {
            List<AnswerItem> enabledWrongAnswerItems = ReturnAllWrongEnabledAnswerItems();
            List<AnswerItem> randomAnswerItems = new List<AnswerItem>();
            AnswerItem randomAnswerItem;

            // The bound keeps at least one wrong answer on screen. With 3 enabled wrong answers,
            // count 2 hides 2; with 2, fifty-fifty hides only 1; with 1, nothing is hidden.
            for (int i = 0; i < Mathf.Min(count, enabledWrongAnswerItems.Count - 1); i++)
            {
                do
                {
                    // Draws again until it gets an item not yet picked; the bound above leaves
                    // enough distinct candidates.
                    randomAnswerItem = enabledWrongAnswerItems.RandomOption();
                }
                while (randomAnswerItems.Contains(randomAnswerItem));

                randomAnswerItems.Add(randomAnswerItem);
            }

            foreach (var item in randomAnswerItems)
            {
                this.HideAnswer(item);
            }
        }

        AnswerItem ReturnCorrectAnswerItem()
        {
            // Searches every item, active or not, and gives null if none is marked correct.
            return answerItems.FirstOrDefault(item => item.isCorrect);
        }

        List<AnswerItem> ReturnAllWrongEnabledAnswerItems()
        {
            // activeSelf excludes items already deactivated after a hide, so a second lifeline
            // chooses among the answers still shown.
            return answerItems.Where(item => !item.isCorrect && item.gameObject.activeSelf).ToList();
        }

        AnswerItem ReturnRandomWrongAnswerItem()
        {
            return ReturnAllWrongEnabledAnswerItems().RandomOption();
        }

        void GetFriendHelp(HelperGUI helperGUI, HelperOption helperOption)
        {
            // Both draws always run. The lookups need variables named firstCorrect and
            // secondCorrect on the option, or reading .value throws.
            bool firstAttempt = Tools.RandomBoolPercentage(helperOption.settings.ReturnHelperOptionVariableFloat("firstCorrect").value, settings.debugOn);
            bool secondAttempt = Tools.RandomBoolPercentage(helperOption.settings.ReturnHelperOptionVariableFloat("secondCorrect").value, settings.debugOn);

            // The result is correct when either draw succeeds, so the second draw matters only
            // when the first fails; for example, false then true still yields the correct answer.
            bool qualifiesResult = firstAttempt ? true : !firstAttempt && secondAttempt;

            AnswerItem answerItem = qualifiesResult ? ReturnCorrectAnswerItem() : ReturnRandomWrongAnswerItem();

            playManager.ShowHelperPanelInformation(helperGUI, helperOption, answerItem);
        }
    }
}

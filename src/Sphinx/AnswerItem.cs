/*
 * One answer button: it holds its text and whether it is correct, fades itself in and out, and
 * forwards a click to AnswerGUI, which starts a flash of the correct or wrong sprite through
 * AnimHelper. The end of that flash comes back to FlashSecondSpriteCompleted, named as a string,
 * and is relayed to AnswerGUI. Missing references are filled in at Start from the item's children
 * and the scene.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class AnswerItem : MonoBehaviour
    {
        public Button answerButton;
        public TextMeshProUGUI answerTxt;
        public AnswerGUI answerGUI;

        [HideInInspector]
        public bool isCorrect;

        AnimHelper animHelper;

        [Inject]
        public void Construct(AnswerGUI answerGUI, AnimHelper animHelper)
        {
            // An Inspector-assigned AnswerGUI is kept. If both this one and the injected one are
            // missing, CheckReferences later searches the scene.
            if (this.answerGUI == null)
            {
                this.answerGUI = answerGUI;
            }

            this.animHelper = animHelper;
        }

        void Start()
        {
            CheckReferences();
        }

        public void ResetAnswer()
        {
            if (answerButton != null)
            {
                // Restores the idle sprite so that feedback from the previous question does not
                // carry over.
                answerButton.image.UpdateSprite(answerGUI.settings.answerFeedbackSettings.answerButtonSpriteIdle);
            }
        }

        /// <summary>
        /// Showing activates the object before the fade so the fade is visible, and cancels a
        /// deactivation still pending from an earlier hide. Hiding fades first and deactivates
        /// after fadeDuration, so with zero duration the deactivation is still deferred to a
        /// scheduled call.
        /// </summary>
        public void Show(bool enable, float fadeDuration = 0)
        {
            if (enable)
            {
                CancelInvoke("DeActivate");
                gameObject.SetActive(enable);

                if (answerButton != null)
                {
                    answerButton.image.CrossFadeAlphaFixed(1, fadeDuration, true);
                }

                if (answerTxt != null)
                {
                    answerTxt.CrossFadeAlphaFixed(1, fadeDuration, true);
                }
            }
            else
            {
                if (answerButton != null)
                {
                    answerButton.image.CrossFadeAlphaFixed(0, fadeDuration, true);
                }

                if (answerTxt != null)
                {
                    answerTxt.CrossFadeAlphaFixed(0, fadeDuration, true);
                }

                // Invoke and CancelInvoke find DeActivate by its name string, so renaming that
                // method silently breaks both calls.
                Invoke("DeActivate", fadeDuration);
            }
        }

        /// <summary>
        /// AnswerGUI.DeActivateAnswerItems also calls this directly, which skips the fade.
        /// </summary>
        public void DeActivate()
        {
            gameObject.SetActive(false);
        }

        public void SetInteraction(bool enable)
        {
            if (answerButton != null)
            {
                answerButton.interactable = enable;
            }
        }

        public void UpdateAnswer(string txt, bool isCorrect)
        {
            // Text and correctness always change together, so an item never shows one answer while
            // holding another answer's flag.
            answerTxt.UpdateText(txt);
            this.isCorrect = isCorrect;
        }

        public void SelectAnswer()
        {
            if (answerGUI.settings.debugOn)
            {
                Debug.Log("Answer: " + answerTxt.text + ", " + (isCorrect ? "Correct" : "Wrong"));
            }

            answerGUI.SelectAnswer(this);
        }

        public void AnswerFeedback(AnswerGUI.AnswerFeedbackSettings answerFeedbackSettings)
        {
            // The feedback settings come from AnswerGUI. The callback is given as a string, so it
            // must match FlashSecondSpriteCompleted exactly.
            animHelper.FlashSecondSprite
                (answerButton.image,
                isCorrect ? answerFeedbackSettings.answerButtonSpriteCorrect : answerFeedbackSettings.answerButtonSpriteWrong,
                answerFeedbackSettings.startDelay,
                answerFeedbackSettings.flashTimes,
                answerFeedbackSettings.flashInterval,
                answerFeedbackSettings.endDelay,
                answerFeedbackSettings.activeGameStates,
                gameObject, "FlashSecondSpriteCompleted");
        }

        public void FlashSecondSpriteCompleted(bool result)
        {
            // The result flag is ignored, and every completion is relayed.
            answerGUI.AnswerFeedbackCompleted(this);
        }

        public override string ToString()
        {
            return answerTxt.text;
        }

        void CheckReferences()
        {
            // Each search runs only for a missing reference, and it takes the first matching child
            // or scene object.
            if (answerButton == null)
            {
                answerButton = this.GetComponentInChildren<Button>();
            }

            if (answerTxt == null)
            {
                answerTxt = this.GetComponentInChildren<TextMeshProUGUI>();
            }

            if (this.answerGUI == null)
            {
                answerGUI = GameObject.FindObjectOfType<AnswerGUI>();
            }
        }
    }
}

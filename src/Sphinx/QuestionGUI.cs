/*
 * Shows quiz questions on an animated scroll. ShowNextQuestion sets the question text when opening
 * or hides it when closing, then starts the ScrollGUI animation and plays the page sound. On
 * opening, the text appears only in ScrollToggled, the callback name passed to ScrollGUI.Toggle,
 * once the scroll reports it is open. The question therefore becomes visible after the opening
 * animation.
 */
using UnityEngine;
using TMPro;
using Zenject;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class QuestionGUI : MonoBehaviour 
    {
        [System.Serializable]
        public class Settings 
        {	
			public bool debugOn = false;
		}

        public TextMeshProUGUI questionTxt;
        public ScrollGUI scrollGUI;

        public Settings settings  = new Settings();

        AudioManager audioManager;

        [Inject]
        public void Construct(Settings settings, AudioManager audioManager)
        {
            // The injected Settings replaces the instance created on the field, so debugOn comes
            // from the container binding.
            this.settings = settings;
            this.audioManager = audioManager;
        } 

        public void ShowNextQuestion(bool openScroll, string txt = null, int questionNumber = 0)
        {
            if (openScroll)
            {
                UpdateQuestionText(txt, questionNumber);
            }
            else 
            {
                ShowQuestionText(false);
            }

            ToggleScroll(openScroll);          
            // The page sound plays on both opening and closing.
            audioManager.PlayEffectClip(0, "page", true);
        }

        public void ToggleScrollImmediate(bool enable)
        {
            if (scrollGUI != null)
            {
                scrollGUI.ToggleImmediate(enable);
            }

            // Unlike ToggleScroll, shows or hides the text at once instead of waiting for the open
            // callback.
            ShowQuestionText(enable);
        }

        public void ToggleScroll(bool enable)
        {
            if (scrollGUI != null)
            {
                // Uses the scroll's own startDelay and names ScrollToggled as the method to call
                // back.
                scrollGUI.Toggle(scrollGUI.settings.startDelay, enable, "ScrollToggled");                
            }
        }

        // callback from the animation event of the scroll animation
        public void ScrollToggled(bool isOpen)
        {
            if (settings.debugOn)
            {
                Debug.Log("Scroll IsOpen: " + isOpen);
            }

            if (isOpen)
            {
                ShowQuestionText(true);
            }           
        }

        public void ShowQuestionText(bool enable)
        {
            // questionTxt must be assigned, because it is not null-checked the way scrollGUI is.
            questionTxt.enabled = enable;
        }

        public void UpdateQuestionText(string txt, int questionNumber)
        {
            if (settings.debugOn)
            {
                Debug.Log("Question: " + questionNumber + ". " + txt);
            }

            Tools.UpdateText(questionTxt, txt);
        }
    }
}

/*
 * Fills the end-of-level results screen from a Report and a GameSession. It sets a localized
 * title, the correct and wrong answer counts, extra keyed lines and star toggles. It also applies
 * a ResultSet, picked by outcome, that supplies sprites, a particle prefab and a sound.
 * UpdateStandardResults decides the outcome once: a win with perfectLevel maps to the
 * finishPerfect title and completedPerfect set, a plain win maps to finish and completed, and
 * anything else to tryAgain and incomplete. Lines and sets are found by their description strings.
 * On disable, the extra lines are hidden and the spawned particle is destroyed, and the sound loop
 * ends once the object is inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    // Result GUI used after the outcome is ascertained
    public class ResultsGUI : MonoBehaviour 
    {
        // used for displaying the results, images, sound and particle effects for each different type
        [Serializable]
        public class ResultSet
        {
            public string description;
            public Sprite background;
            public Sprite foreground;
            public GameObject particle;
            public AudioClip audioClip;
            public bool repeatAudio;
        }

		public TextMeshProUGUI title;
		public TextMeshProUGUI subTitle;
		public Image background;
		public Image foreground;
		public Transform particlePoint;

        // lines that represent the scores and the report
		public List<ResultLine> resultLines = new List<ResultLine>();
		public Transform resultLinesParent;

        // extra lines can be modular
         public List<ResultLine> extraLines = new List<ResultLine>();

        public List<Toggle> starToggles;
        // possible result sets
        public List<ResultSet> resultSets = new List<ResultSet>();
        /// <summary>
        /// Set by UpdateStandardResults before the title and the result set are chosen, and both of
        /// those read it.
        /// </summary>
        bool win;
		GameObject activeParticle;

        Localization localization;
        AudioManager audioManager;

        [Inject]
        public void Construct(Localization localization, AudioManager audioManager)
        {
            this.localization = localization;
            this.audioManager = audioManager;

            // Runs at injection so the line list is filled before any update call.
            Init();
        }

        private void Init()
        {
            // collect the result lines from the parent when none are assigned
            if (resultLines == null || (resultLines != null && !resultLines.Any()))
            {
                // Used when the inspector list is null or empty: the Tools helper gathers the
                // ResultLine components under resultLinesParent.
                resultLines = Tools.ReturnChildListMonoBehaviour<ResultLine>(resultLinesParent);
            }
        }

		public void UpdateStandardResults(Report report, GameSession gameSession) 
		{
			// Compares the condition string with the enum name. Any other value, including one
			// that differs only in case, counts as not winning.
			win = report.completeCondition == CompleteCondition.win.ToString();
			UpdateTextsAndStandardValues(report, gameSession);            
			ResultSet resultSet = SelectResultSet(gameSession);

			if (resultSet != null)
			{
				UpdateResultImages(resultSet);
				PlayParticle(resultSet);
                // Runs the sound as a coroutine so a repeating clip can keep playing while the
                // screen stays up.
                StartCoroutine(PlaySfxSeq(resultSet));										
			}
		}

		private void UpdateTextsAndStandardValues(Report report, GameSession gameSession)
		{            
			// Nested ternary: win with perfectLevel gives finishPerfect, win alone gives finish,
			// and otherwise tryAgain. The chosen key is then localized.
			UpdateText(title, localization.Txt(win ? gameSession.perfectLevel ? "finishPerfect" : "finish" : "tryAgain"));    
            // ReturnLine gives null for an unknown key and these calls are not guarded, so lines
            // described correctAnswers and wrongAnswers must exist.
            ReturnLine("correctAnswers").UpdateLineValue(report.correct.ToString());
            ReturnLine("wrongAnswers").UpdateLineValue(report.wrong.ToString());
        }

        public void UpdateExtraResultLineValue(string Key, int Value)
        {
            var line = ReturnLine(Key);
            if (line != null)
            {
                line.UpdateLineValue(Value.ToString());
                // Shows the line after setting it, because DisableExtraResults or OnDisable may
                // have hidden it.
                line.Show(true);
            }
        }

        public void UpdateExtraResultLineLabel(string Key, string txt)
        {
            var line = ReturnLine(Key);
            if (line != null)
            {
                line.UpdateLabel(txt);
                line.Show(true);
            }
        }        

        public void DisableExtraResults()
        {
            foreach (ResultLine resultLine in extraLines)
            {
                if (resultLine != null)
                {
                    resultLine.Show(false);
                }
            }
        }

        public void DisableExtraResultLine(string Key)
        {
            var line = ReturnLine(Key);
            if (line != null)
            {                
                line.Show(false);
            }
        }

        /// <summary>
        /// A null list is ignored. Keys with no matching line are skipped by
        /// UpdateExtraResultLineValue.
        /// </summary>
        public void UpdateExtraResults(List<KeyValuePair<string, int>> extraResultList = null)
        {            
            if (extraResultList != null)
            {
                foreach (KeyValuePair<string, int> keyVal in extraResultList)
                {
                    UpdateExtraResultLineValue(keyVal.Key, keyVal.Value);
                }
            }
        }

		public void EnableExtraResults(bool enable)
		{
			foreach (ResultLine resultLine in extraLines)
			{
				if (resultLine != null)
				{
                    resultLine.Show(enable);
				}
			}
		}

        // used for enabling the text of the default line, not extra lines
        public void ShowLineTexts(bool enable)
        {
            foreach (ResultLine resultLine in resultLines)
            {
                if (resultLine != null)
                {
                    resultLine.Show(enable);
                }
            }
        }

		private void UpdateText(TextMeshProUGUI textMesh, string txt)
		{
			if (textMesh != null)
			{
				textMesh.text = txt;
			}
		}

		private void UpdateResultImages(ResultSet resultSet)
		{
			if(resultSet != null)
            {
                background.sprite = resultSet.background;
                foreground.sprite = resultSet.foreground;
            }
        }

        public void UpdateScore(float value)
        {
            for (int t = 0; t < starToggles.Count; t++)
            {
                // Star t is on when value is greater than t. For example, 2.5 turns on toggles 0,
                // 1 and 2, while 2 turns on only 0 and 1. Zero or a negative value turns every
                // star off.
                starToggles[t].isOn = value == 0 ? false : value > t;
            }
            Canvas.ForceUpdateCanvases();
        }

        private void PlayParticle(ResultSet resultSet)
        {
            if (resultSet != null)
            {
                if (resultSet.particle != null)
                {
                    // Parented to particlePoint and kept in activeParticle so that OnDisable can
                    // destroy it.
                    activeParticle = Instantiate(resultSet.particle, particlePoint);
                }
            }
        }

        private IEnumerator PlaySfxSeq(ResultSet resultSet)
        {
            do
            {
                // Each pass plays the clip, then waits a random 20 to 40 percent of its length, so
                // 0.6 to 1.2 seconds for a 3 second clip, and no wait without a clip. The loop
                // repeats only while repeatAudio is set and the object is active, so a
                // non-repeating set plays once.
                PlaySfx(resultSet);
                // time to pause before each playing if repeat active
                yield return new WaitForSeconds((resultSet.audioClip != null ? resultSet.audioClip.length : 0f) * UnityEngine.Random.Range(0.2f, 0.4f));
            }
            while (gameObject.activeInHierarchy && resultSet.repeatAudio);
        }

        private void PlaySfx(ResultSet resultSet)
        {
            if (resultSet != null)
            {
                if (resultSet.audioClip != null)
                {
                    audioManager.PlayEffectImmediately(resultSet.audioClip, true);
                }
            }
        }

		/// <summary>
		/// Resets the screen so that the next time it shows, it starts without extra lines or the
		/// previous particle.
		/// </summary>
		void OnDisable()
		{
			EnableExtraResults(false);
			RemoveParticle();
		}
        
        private void RemoveParticle()
        {
            if (activeParticle != null)
            {
                Destroy(activeParticle);
            }
        }

        private ResultLine ReturnLine(string description)
        {
            // Returns the first matching line or null. Only resultLines is searched, so an extra
            // line must also be in that list to be updated or hidden by key.
            return resultLines.FirstOrDefault(item => item.description == description);
        }

        private ResultSet SelectResultSet(GameSession gameSession)
        {
            // Uses the same win and perfect split as the title. If no set has the chosen
            // description, the result is null and UpdateStandardResults then skips the images,
            // particle and sound.
            return ReturnResultSet(win ? gameSession.perfectLevel ? "completedPerfect" : "completed" : "incomplete");
        }

        private ResultSet ReturnResultSet(string description)
        {
            return resultSets.FirstOrDefault(item => item.description == description);
        }             
    }
}

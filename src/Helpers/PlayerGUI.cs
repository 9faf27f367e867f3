/*
 * Writes the player's score, coins and gems into three text fields, each through a null-safe
 * update, and logs the three values first when the injected settings turn debugging on.
 */
using System;
using TMPro;
using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Shows the player's score, coins and gems.
    /// </summary>
    public class PlayerGUI : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
        }

        public TextMeshProUGUI scoreTxt;
        public TextMeshProUGUI coinsTxt;
        public TextMeshProUGUI gemsTxt;

        public Settings settings = new Settings();

        /// <summary>
        /// Zenject calls this on injection, replacing the inline default settings with the bound
        /// ones.
        /// </summary>
        [Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;
        }

        public void UpdateScoresValues(int score, int coins, int gems)
        {
            if (settings.debugOn)
            {
                Debug.Log("Score: " + score + ", coins: " + coins + ", gems: " + gems);
            }

            Tools.UpdateText(scoreTxt, score.ToString());
            Tools.UpdateText(coinsTxt, coins.ToString());
            Tools.UpdateText(gemsTxt, gems.ToString());
        }
    }
}

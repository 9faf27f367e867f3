/*
 * Serializable per-level save record; a new record starts locked with status incomplete.
 */
using System;
using UnityEngine;

namespace RalroLix.Sphinx
{
    [Serializable]
    public class LevelSavedData
    {
        public int levelId;
        public string completedDifficulty;
        public bool locked = true;
        public string status = "incomplete";

        public LevelSavedData()
        {
            
        }

        /// <summary>
        /// Parameter order is status before locked, which differs from the field order.
        /// </summary>
        public LevelSavedData(int levelId, string status, bool locked, string completedDifficulty)
        {
            this.levelId = levelId;
            this.locked = locked;
            this.status = status;
            this.completedDifficulty = completedDifficulty;
        }
    }
}

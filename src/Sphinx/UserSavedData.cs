using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroLix.Sphinx
{
    /// <summary>
    /// A profile's saved progress: its coins and one entry per level, sorted by levelId.
    /// </summary>
    [Serializable]
    public class UserSavedData
    {
        public int userIndex;
        public string userName;
        public int coins;
        public List<LevelSavedData> levels = new List<LevelSavedData>();

        public UserSavedData()
        {

        }

        /// <summary>
        /// Levels 1..totalLevels start incomplete; every lockLevelsEvery-th level (the bonus level
        /// closing each unit) starts locked. With 6 and 3, levels 3 and 6 are locked.
        /// </summary>
        public UserSavedData(int userIndex, string userName, int totalLevels, int lockLevelsEvery)
        {
            this.userIndex = userIndex;
            this.userName = userName;

            for (int levelId = 1; levelId <= totalLevels; levelId++)
            {
                levels.Add(new LevelSavedData(levelId, LevelStatus.incomplete.ToString(), levelId % lockLevelsEvery == 0, null));
            }
        }

        public LevelSavedData ReturnLevelById(int levelId)
        {
            return levels.FirstOrDefault(item => item.levelId == levelId);
        }

        /// <summary>
        /// True when exactly one level is still incomplete, so completing it completes the
        /// collection.
        /// </summary>
        public bool LastLevelForCompletion()
        {
            return levels.Count(item => item.status == LevelStatus.incomplete.ToString()) == 1;
        }
    }
}

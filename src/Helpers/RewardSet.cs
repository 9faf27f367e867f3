using System;

namespace RalroLix.Helpers
{
    /// <summary>
    /// A named reward; misc carries a free value such as the seconds of a timer bonus.
    /// </summary>
    [Serializable]
    public class RewardSet : ToStringSerializedJson
    {
        public string description;
        public int score;
        public int coins;
        public int gems;
        public string misc;
    }
}

namespace RalroLix.Sphinx
{
    /// <summary>
    /// The order must match the state list of SceneStateManager, which is indexed with these values.
    /// </summary>
    public enum SceneStates
    {
        none = -1,
        init,
        login,
        intro,
        levelSelection,
        play,
        options,
        results,
        collection
    }

    /// <summary>
    /// Ordered low to high: a saved status only rises.
    /// </summary>
    public enum LevelStatus
    {
        incomplete,
        completed,
        completedPerfect
    }

    /// <summary>
    /// Ordered low to high; the names are the difficulty set descriptions.
    /// </summary>
    public enum LevelDifficulty
    {
        easy,
        medium,
        hard
    }

    public enum LevelType
    {
        standard,
        bonus
    }

    public enum CompleteCondition
    {
        win,
        lose
    }

    public enum Stats
    {
        perfectBonusCoins,
        helpPenaltyCoins,
        difficultyCoins
    }

    public enum UnlockPanelMode
    {
        ok,
        confirm
    }

    public enum AlbumItemState
    {
        empty,
        filled
    }

    public enum PageSide
    {
        none,
        left,
        right
    }

    /// <summary>
    /// The names are the character animator's triggers.
    /// </summary>
    public enum CharEmote
    {
        talk,
        yes,
        no,
        wings
    }

    public enum SaveFileType
    {
        settings,
        userList,
        userData
    }
}

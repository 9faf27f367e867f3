/*
 * Enums for game state, state transitions, collectible and reward kinds, color state and setup
 * steps. AnimHelper checks GameState values before each flash.
 */
namespace RalroLix.Helpers
{
    public enum GameState
    {
        intro,
        menu,
        inGame,
        paused,
        results
    }

    public enum StateFlow
    {
        enter,
        exit
    }

    public enum CollectibleType
    {
        Time
    }

    public enum RewardType
    {
        score,
        coins,
        gems
    }

    public enum ColorState
    {
        gray,
        colored
    }

    public enum FlowStep
    {
        Construct,
        Awake,
        OnEnable
    }
}

namespace RalroLix.Helpers
{
    /// <summary>
    /// Holds the current game state, which audio and animations check before they run.
    /// </summary>
    public class StateManager
    {
        public GameState gameState;

        public void SwitchState(GameState gameState)
        {
            this.gameState = gameState;
        }

        public bool Paused()
        {
            return gameState == GameState.paused;
        }

        public bool InGame()
        {
            return gameState == GameState.inGame;
        }
    }
}

/*
 * A first start in an empty data folder shows the login panel with a Default team button.
 */
using Xunit;

namespace Sphinx.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheLoginPanelWithTheDefaultTeam()
        {
            Player player = new Player();

            Assert.Contains("loginPanel", player.screen);
            Assert.Contains("Default \"Default\" [button]", player.screen);
        }
    }
}

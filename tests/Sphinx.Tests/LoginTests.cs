/*
 * Covers the login screen: the volumes stored in settings.json, adding, choosing and logging in
 * teams kept in userList.json, the intro help and exit panels, and the checks on new team names.
 * Tests that depend on stored files write into player.dataPath and then call Restart, which
 * returns the player that has read the new files. One test plays through a level, restarts, and
 * checks that the level selection screen and the team's saved file are exactly the same as before.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using RalroLix.Helpers;
using RalroLix.Sphinx;
using Xunit;

namespace Sphinx.Tests
{
    public class LoginTests
    {
        [Fact]
        public void FirstStartSavesTheVolumesAndALaterStartAppliesTheSavedOnes()
        {
            Player player = new Player();
            JObject saved = JObject.Parse(player.SavedFile("settings.json"));
            // A first start writes the default volumes, 0.6 for music and 0.8 for effects.
            Assert.Equal(0.6f, (float)saved["settingsFloat"]["music-volume"]);
            Assert.Equal(0.8f, (float)saved["settingsFloat"]["sfx-volume"]);

            saved["settingsFloat"]["music-volume"] = 0.25f;
            saved["settingsFloat"]["sfx-volume"] = 0.35f;
            // Overwrites the file on disk so that the Restart below starts from the edited
            // volumes.
            File.WriteAllText(Path.Combine(player.dataPath, "settings.json"), saved.ToString());
            player = player.Restart();

            AudioManager audioManager = player.Get<AudioManager>();
            // The saved volumes are already on the audio sources before any click.
            Assert.Equal(0.25f, audioManager.musicSource.volume);
            Assert.Equal(0.35f, audioManager.effectSource.volume);
            string screen = player.Do("click loginButton", "click optionsButton");
            // Sliders show their value in angle brackets on the screen.
            Assert.Contains("musicSlider <0.25>", screen);
            Assert.Contains("sfxSlider <0.35>", screen);
        }

        [Fact]
        public void AddedTeamBecomesActiveAndTheChosenTeamLogsIn()
        {
            Player player = new Player();

            string screen = player.Do("click addTeamButton", "type newTeamInputField Lions", "click addTeamNameButton");
            Assert.Contains("selectedTeamTxt \"Lions\"", screen);
            Assert.Contains("Lions \"Lions\" [button]", screen);
            // The new team is added after Default, so its active index is 1.
            Assert.Equal(1, (int)JObject.Parse(player.SavedFile("userList.json"))["activeUserIndex"]);

            // Team buttons are addressed through the teamList path.
            screen = player.Do("click teamList/Default", "click loginButton");
            Assert.Contains("teamNameTxt \"Default\"", screen);

            screen = player.Do("click logoutButton");
            Assert.Contains("loginPanel", screen);
            // Logging out returns to the login panel and does not leave the intro panel behind.
            Assert.DoesNotContain("introPanel", screen);
        }

        [Fact]
        public void IntroHelpOpensAndClosesAndExitQuitsOnlyOnYes()
        {
            Player player = new Player();
            player.Do("click loginButton");

            Assert.Contains("closeHelpButton", player.Do("click helpButton"));
            Assert.DoesNotContain("helpPanel", player.Do("click closeHelpButton"));

            Assert.Contains("confirmExitGamePanel", player.Do("click exitButton"));
            string screen = player.Do("click noButton");
            Assert.DoesNotContain("confirmExitGamePanel", screen);
            Assert.Contains("playButton [button]", screen);
            // The no button only closes the panel; the game stays running.
            Assert.False(player.game.Quit);

            player.Do("click exitButton", "click yesButton");
            Assert.True(player.game.Quit);
        }

        [Fact]
        public void QuitAndStartAgainKeepsTeamsCoinsStatusesDifficultiesAndUnlocks()
        {
            Player player = new Player();
            player.Do("click addTeamButton", "type newTeamInputField Owls", "click addTeamNameButton", "click loginButton", "click playButton");
            // Level1 on hard and level2 on easy give two different status images, so both kinds of
            // status are checked after the restart.
            PlayLevel(player, "level1", "hardButton");
            PlayLevel(player, "level2", "easyButton");
            // The unlock panel is addressed here without the unit1 prefix.
            string before = player.Do("click level3", "click unlockPanel/yesButton");
            string saved = player.SavedFile("Owls");
            Assert.Contains("statusImage (completed-hard)", before);
            Assert.Contains("statusImage (completed-easy)", before);
            // The unlock is checked in the active team's data as well as on screen.
            Assert.False(player.Get<LoginManager>().activeUserData.ReturnLevelById(3).locked);

            player = player.Restart();

            Assert.Contains("selectedTeamTxt \"Owls\"", player.screen);
            Assert.Contains("Default \"Default\" [button]", player.screen);
            // The whole level selection text after restart and login must equal the text from
            // before, covering coins, statuses and locks at once.
            Assert.Equal(before, player.Do("click loginButton", "click playButton"));
            // Restarting and logging in again leaves the team's saved file byte for byte the same.
            Assert.Equal(saved, player.SavedFile("Owls"));
        }

        [Fact]
        public void AnEmptyStoredTeamNameShiftsNeitherTheSelectionNorTheSavedTeam()
        {
            Player player = new Player();
            // The stored list begins with an empty name, and index 1 points at Default.
            File.WriteAllText(Path.Combine(player.dataPath, "userList.json"), "{ \"users\": [ \"\", \"Default\", \"Lions\" ], \"activeUserIndex\": 1 }");
            player = player.Restart();
            // The empty entry does not move the selection: index 1 still shows Default.
            Assert.Contains("selectedTeamTxt \"Default\"", player.screen);

            player.Do("click teamList/Lions", "click loginButton");
            // Choosing Lions saves index 2, which is its position in the stored list with the
            // empty entry counted.
            Assert.Equal(2, (int)JObject.Parse(player.SavedFile("userList.json"))["activeUserIndex"]);
        }

        [Fact]
        public void NewTeamNameMustBeLongerThanTheMinimumOnceTrimmed()
        {
            Player player = new Player();
            int minLength = player.Get<SceneStateLogin.Settings>().newTeamNameMinLength;
            player.Do("click addTeamButton");

            // With minimum n, n letters leave the button disabled, so a name must be longer than
            // the minimum.
            Assert.Contains("addTeamNameButton [button, disabled]", player.Do("type newTeamInputField " + new string('a', minLength)));
            // The tab is trimmed away, leaving n letters, and the button stays disabled.
            Assert.Contains("addTeamNameButton [button, disabled]", player.Do("type newTeamInputField \t" + new string('a', minLength)));
            // n + 1 letters are enough to enable the button.
            Assert.Contains("addTeamNameButton [button]", player.Do("type newTeamInputField " + new string('a', minLength + 1)));
        }

        [Fact]
        public void ExistingTeamNameIsRefused()
        {
            Player player = new Player();

            string screen = player.Do("click addTeamButton", "type newTeamInputField Default", "click addTeamNameButton");

            // A refused duplicate clears the input field, and the saved list still holds only one
            // user.
            Assert.Contains("newTeamInputField [input: ]", screen);
            Assert.Single(JObject.Parse(player.SavedFile("userList.json"))["users"]);
        }

        /// <summary>
        /// From level selection: plays the level at that difficulty with every answer right and
        /// returns to level selection.
        /// </summary>
        private static void PlayLevel(Player player, string level, string difficulty)
        {
            player.Do("click " + level, "click " + difficulty, "wait 1");
            // The loop runs for the question count in the game settings rather than a fixed five.
            for (int question = 0; question < player.Get<GameManager.Settings>().totalQuestions; question++)
            {
                player.Do("click " + player.Answer(true), "wait 4");
            }
            // These waits cover the end of the level, the results panel and the change back to
            // level selection.
            player.Do("wait 3", "click okButton", "wait 3", "click backButton");
        }
    }
}

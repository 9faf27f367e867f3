/*
 * Checks the end of a level in two ways: some tests play it through the console player's commands,
 * and others fill the GameManager's report and session directly in Results and switch the scene to
 * the results state. Each test then reads up to three outputs: the screen text, the JSON report
 * the game writes to standard error (captured by Logged), and the team's saved file "Default"
 * (read by AssertSaved). AllButLevel1Completed writes that file and restarts, so album and
 * treasure tests begin with only the first level left. Every Player gets its own data folder, so
 * tests share no saves.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalroLix.Helpers;
using RalroLix.Sphinx;
using Xunit;

namespace Sphinx.Tests
{
    public class ResultsTests
    {
        /// <summary>
        /// Hard level, four right and one wrong: 4 x 10 - 5 = 35 coins, +20% rounded up = +7.
        /// </summary>
        [Fact]
        public void ResultsShowTheLevelsCoinsSaveThemAndLeadBackToLevelSelection()
        {
            Player player = new Player();
            Localization localization = player.Get<Localization>();
            player.Do("click loginButton", "click playButton", "click level1", "click hardButton", "wait 2");
            string log = Logged(() =>
            {
                // Answer is called again for each question, because the button that holds the
                // correct answer is read from the screen at that moment.
                foreach (bool correct in new[] { true, false, true, true, true })
                {
                    player.Do("click " + player.Answer(correct), "wait 5");
                }
            });
            // player.screen holds the screen after the last command run inside Logged.
            string screen = player.screen;

            Assert.Contains("title \"" + localization.Txt("finish") + "\"", screen);
            // The expected text spans lines with their indentation, so it also checks the order of
            // the result rows and that the difficulty label sits under difficultyCoins. The 35
            // collected coins plus 7 for hard give the 42 earned.
            Assert.Contains("correctAnswers \"4\"\n      wrongAnswers \"1\"\n      coinsCollected \"35\"\n      difficultyCoins \"7\"\n        label \"" + localization.Txt("hard-difficulty-report") + "\"\n      coinsEarned \"42\"", screen);
            // The report is the one line after the first "Report:\n" in the captured log; taking
            // [0] of the next split drops everything logged after it.
            JObject report = JObject.Parse(log.Split("Report:\n")[1].Split('\n')[0]);
            Assert.Equal("win", (string)report["report"]["completeCondition"]);
            Assert.Equal(42, (int)report["report"]["coins"]);
            // Level 1 is saved as completed on hard, and the team's coins are the 42 earned.
            AssertSaved(player, 42, "completed", "hard");

            // OK leads to the first background's screen, which has back and collection buttons,
            // and back from there returns to level selection.
            screen = player.Do("click resultsPanel/okButton", "wait 5");
            Assert.Contains("titleTxt \"" + localization.Txt("background-1-title") + "\"", screen);
            Assert.Contains("\n  backButton [button]\n  collectionButton [button]", screen);
            Assert.Contains("levelSelectionPanel", player.Do("click Background/backButton"));

            // Replays level 1 on hard without answering; after 64 s the results title reads
            // tryAgain.
            screen = player.Do("click level1", "click hardButton", "wait 64");
            Assert.Contains("title \"" + localization.Txt("tryAgain") + "\"", screen);
            // The failed replay leaves the saved coins, status and difficulty as the win left
            // them, and after OK the coin counter still shows 42.
            AssertSaved(player, 42, "completed", "hard");
            Assert.Contains("coinsTxt \"42\"", player.Do("click resultsPanel/okButton"));
        }

        /// <summary>
        /// Hard level, one right, then a wrong answer with 7 s left: the -5 s penalty runs the time
        /// out while the wrong answer's feedback plays. 10 - 5 = 5 coins, +20% rounded up = +1.
        /// </summary>
        [Fact]
        public void TimeRunningOutDuringAnswerFeedbackEndsTheLevelOnce()
        {
            Player player = new Player();
            player.Do("click loginButton", "click playButton", "click level1", "click hardButton", "wait 2");
            player.Do("click " + player.Answer(true), "wait 5");
            // The remaining time is taken in milliseconds and the wait leaves 7 s. With 30000 ms
            // left, it waits (30000 - 7000) / 1000f = 23 s, and the float division keeps fractions
            // of a second.
            player.Do("wait " + (player.Get<Timer>().ReturnRemainingTime() - 7000) / 1000f);
            // The log is captured across the wrong answer and the 8 s after it, so that the
            // reports can be counted.
            string log = Logged(() => player.Do("click " + player.Answer(false), "wait 8"));
            string screen = player.screen;

            // Splitting gives one piece more than there are "Report:\n" markers, so after Skip(1)
            // Single checks that the level was reported exactly once.
            Assert.Single(log.Split("Report:\n").Skip(1));
            Assert.Contains("coinsCollected \"5\"\n      difficultyCoins \"1\"", screen);
            Assert.Contains("coinsEarned \"6\"", screen);
            // A timed-out level is saved as incomplete with no completed difficulty, and its 6
            // coins still reach the team.
            AssertSaved(player, 6, "incomplete", null);
        }

        [Fact]
        public void AlbumFillsWithCompletedLevelsAndTheLastOneOpensTheTreasure()
        {
            Player player = new Player();
            Localization localization = player.Get<Localization>();
            // A fresh save opens the album on page 1 of 2, whose slots ask for levels 1-2 and a
            // bonus, with no treasure button; page 2 holds the second bonus.
            string screen = player.Do("click loginButton", "click playButton", "click collectionButton", "wait 1");
            Assert.Contains("pageTxt \"1 " + localization.Txt("of") + " 2\"", screen);
            Assert.Contains("slotTxt \"" + string.Format(localization.Txt("complete-levels"), 1, "1-2") + "\"", screen);
            Assert.Contains("slotTxt \"" + string.Format(localization.Txt("complete-bonus"), 1, "") + "\"", screen);
            Assert.DoesNotContain("showTreasureButton", screen);
            screen = player.Do("click nextPageButton", "wait 2");
            Assert.Contains("pageTxt \"2 " + localization.Txt("of") + " 2\"", screen);
            Assert.Contains(string.Format(localization.Txt("complete-bonus"), 2, ""), screen);
            Assert.Contains("pageTxt \"1 ", player.Do("click prevPageButton", "wait 2"));

            // AllButLevel1Completed returns a restarted Player, so the old one is replaced and the
            // game now runs on the written save.
            player = AllButLevel1Completed(player);
            screen = player.Do("click loginButton", "click playButton", "click collectionButton", "wait 1");
            // Splitting into n pieces means n - 1 matches, so three pictures show while level 1 is
            // still open.
            Assert.Equal(3, screen.Split("picture [button]").Length - 1);
            Assert.DoesNotContain("showTreasureButton", screen);

            // A medium win on level 1 with five right answers completes the last open level.
            player.Do("click collectionPanel/backButton", "click level1", "click mediumButton", "wait 2");
            for (int i = 0; i < 5; i++)
            {
                player.Do("click " + player.Answer(true), "wait 5");
            }
            screen = player.Do("click resultsPanel/okButton", "wait 5", "click Background/backButton");
            // Back from the background after that win shows the sphinx's speech, and the exit
            // button only appears after a 10 s wait; after exit, the album shows four pictures.
            Assert.Contains("speechBubble \"" + localization.Txt("speech-sphinx-1") + "\"", screen);
            Assert.DoesNotContain("exitTreasureButton", screen);
            screen = player.Do("wait 10", "click exitTreasureButton");
            Assert.Equal(4, screen.Split("picture [button]").Length - 1);
            // The first album picture reopens the first background. Once the collection is
            // complete, the album offers showTreasureButton, and its treasure panel again holds
            // back the exit button until 10 s pass.
            screen = player.Do("click albumItem1/picture", "wait 5");
            Assert.Contains("titleTxt \"" + localization.Txt("background-1-title") + "\"", screen);
            Assert.Contains("showTreasureButton", player.Do("click Background/backButton"));
            screen = player.Do("click showTreasureButton");
            Assert.Contains("treasurePanel", screen);
            Assert.DoesNotContain("exitTreasureButton", screen);
            Assert.Contains("exitTreasureButton", player.Do("wait 10"));
        }

        [Fact]
        public void OnlyAWinOnTheLastIncompleteLevelOpensTheTreasure()
        {
            // Every level but the first is completed and the login steps are done, so a result on
            // level 1 decides whether the collection completes.
            Player player = AllButLevel1Completed(new Player());
            player.Do("click loginButton", "click playButton");
            BackgroundManager backgroundManager = player.Get<BackgroundManager>();

            // A loss on the last open level leaves completedCollectionForFirstTime false, and the
            // win that follows sets it.
            Results(player, "lose", false, false, "medium", 0);
            Assert.False(backgroundManager.completedCollectionForFirstTime);
            Results(player, "win", false, false, "medium", 0);
            Assert.True(backgroundManager.completedCollectionForFirstTime);
        }

        /// <summary>
        /// Writes the team's saved file, in the game's own format (UserSavedData as SaveUtillity
        /// writes it), with every level but the first completed, and starts again.
        /// </summary>
        static Player AllButLevel1Completed(Player player)
        {
            UserSavedData saved = new UserSavedData(0, "Default", 6, 3);
            // Skip(1) leaves the first level as the constructor made it and marks every later
            // level completed and unlocked.
            saved.levels.Skip(1).ToList().ForEach(level => { level.status = "completed"; level.locked = false; });
            // "Default" is the same file name that SavedFile and AssertSaved read from the data
            // folder.
            File.WriteAllText(Path.Combine(player.dataPath, "Default"), JsonConvert.SerializeObject(saved, Formatting.Indented));
            // Restart starts a new game on the same folder, which loads this file; callers must
            // use the returned Player.
            return player.Restart();
        }

        /// <summary>
        /// The end-of-level arithmetic on the coins a standard level collected: perfect adds
        /// perfectLevelBonus (20); help takes half the collected coins, worked out before the
        /// difficulty change; easy -20% and hard +20% are rounded up; the total never goes below 0.
        /// </summary>
        [Theory]
        [InlineData(true, false, "medium", 50, 70)]
        [InlineData(false, true, "easy", 13, 4)]
        [InlineData(false, false, "hard", 13, 16)]
        [InlineData(false, false, "medium", -10, 0)]
        public void EndOfLevelCoins(bool perfect, bool help, string difficulty, int coins, int earned)
        {
            Player player = new Player();
            player.Do("click loginButton", "click playButton");

            // Traces for the rows: 50 + 20 for perfect = 70; help brings 13 to 6, then easy takes
            // 20% of 6 = 1.2, rounded up to 2, giving 4; hard adds 20% of 13 = 2.6, rounded up to
            // 3, giving 16; -10 is held at 0.
            string screen = Results(player, "win", perfect, help, difficulty, coins);

            Assert.Contains("coinsEarned \"" + earned + "\"", screen);
            // The earned amount also lands in the active user's coins, which equal it because the
            // save is fresh.
            Assert.Equal(earned, player.Get<LoginManager>().activeUserData.coins);
        }

        [Fact]
        public void LevelStatusAndDifficultyOnlyRise()
        {
            Player player = new Player();
            player.Do("click loginButton", "click playButton");

            // All four results are on the same level. A later loss on hard, or a win on a lower
            // difficulty, leaves status and difficulty unchanged. The perfect medium win raises
            // both and adds the 20 perfect coins to the team's total.
            Results(player, "win", false, false, "easy", 0);
            AssertSaved(player, 0, "completed", "easy");
            Results(player, "lose", false, false, "hard", 0);
            AssertSaved(player, 0, "completed", "easy");
            Results(player, "win", true, false, "medium", 0);
            AssertSaved(player, 20, "completedPerfect", "medium");
            Results(player, "win", false, false, "easy", 0);
            AssertSaved(player, 20, "completedPerfect", "medium");
        }

        /// <summary>
        /// Ends level 1 as a standard level with the given session, as play hands it to the results.
        /// </summary>
        static string Results(Player player, string condition, bool perfect, bool help, string difficulty, int coins)
        {
            GameManager gameManager = player.Get<GameManager>();
            // ResetValues runs first so that nothing from earlier play or an earlier call stays in
            // the report or session before the fields below are set.
            gameManager.ResetValues();
            gameManager.report.lessonId = 1;
            gameManager.gameSession.levelType = LevelType.standard;
            // The session gets the difficulty set that settings return for the name, while the
            // report keeps the name itself.
            gameManager.gameSession.difficultySet = gameManager.settings.ReturnDifficultySet(difficulty);
            gameManager.report.completedDifficulty = difficulty;
            gameManager.gameSession.perfectLevel = perfect;
            gameManager.gameSession.useTimeHelp = help;
            gameManager.report.coins = coins;
            gameManager.report.completeCondition = condition;
            // Switching to the results state does the end-of-level work, including the save that
            // AssertSaved reads, and "show" then returns the screen.
            player.Get<SceneStateManager>().ChangeState(SceneStates.results);
            return player.Do("show");
        }

        /// <summary>
        /// What the game logs (to standard error) while play runs.
        /// </summary>
        static string Logged(Action play)
        {
            TextWriter stderr = Console.Error;
            StringWriter log = new StringWriter();
            // Only Console.Error is swapped. The finally puts the old writer back even when play
            // throws, so a failing assertion leaves no later output captured.
            Console.SetError(log);
            try
            {
                play();
            }
            finally
            {
                Console.SetError(stderr);
            }
            return log.ToString();
        }

        static void AssertSaved(Player player, int coins, string status, string difficulty)
        {
            JObject saved = JObject.Parse(player.SavedFile("Default"));
            Assert.Equal(coins, (int)saved["coins"]);
            // levels[0] is level 1, and a null difficulty expects no completed difficulty to be
            // stored.
            Assert.Equal(status, (string)saved["levels"][0]["status"]);
            Assert.Equal(difficulty, (string)saved["levels"][0]["completedDifficulty"]);
        }
    }
}

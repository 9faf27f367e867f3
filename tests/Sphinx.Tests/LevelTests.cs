/*
 * Exercises the level selection screen and the levels behind it by driving a Player with text
 * commands and asserting on the screen text that Player.Do returns. Standard levels begin with a
 * difficulty choice, and a bonus level first needs its unit's levels played, then enough coins,
 * then a yes on the unlock panel. PlayLevel and PlayAnswers step a level through its five
 * questions with fixed waits between answers. Count counts marker text on the screen, such as the
 * lock images that show how many levels are still locked.
 */
using System.Linq;
using System.Text.RegularExpressions;
using RalroLix.Helpers;
using RalroLix.Sphinx;
using Xunit;

namespace Sphinx.Tests
{
    public class LevelTests
    {
        [Fact]
        public void LevelSelectionShowsTheTeamAndEveryUnitAndLevel()
        {
            Player player = new Player();

            string screen = player.Do("click loginButton", "click playButton");

            Assert.Contains("teamNameTxt \"Default\"", screen);
            Assert.Contains("coinsTxt \"0\"", screen);
            Assert.Contains("unitTxt \"Unit 2\"", screen);
            Assert.Contains("lessonTxt \"Lessons 7-8\"", screen);
            Assert.Contains("challengeTxt \"Challenge 2\"", screen);
            // Two lockImage entries remain on a fresh team, so only the challenge levels start
            // locked.
            Assert.Equal(2, Count(screen, "lockImage (lock)"));
            Assert.Contains("introPanel", player.Do("click levelSelectionPanel/backButton"));
            Assert.Contains("collectionPanel", player.Do("click playButton", "click levelSelectionPanel/collectionButton"));
        }

        /// <summary>
        /// The coins are earned by playing levels, none are set by hand.
        /// </summary>
        [Fact]
        public void LockedBonusLevelAsksForItsUnitsLevelsThenCoinsThenConfirmation()
        {
            Player player = new Player();
            // Message texts are looked up through Localization, so the asserts follow the
            // translated wording rather than fixed strings.
            Localization localization = player.Get<Localization>();
            player.Do("click loginButton", "click playButton");

            // Level1 is played with every answer wrong, so it counts as played on easy but earns
            // no coins toward the unlock.
            PlayLevel(player, "level1", false);
            Assert.Contains("statusImage (completed-easy)", player.screen);
            // Level2 has not been played yet, so the unlock panel first asks for the unit's
            // standard levels before it mentions coins.
            Assert.Contains(localization.Txt("unlock-standard"), player.Do("click level3"));
            // While the unlock panel is open, level1 has no active button, so the panel has to be
            // closed with okButton before the next level can be played.
            Assert.StartsWith("no active button", player.Do("click level1"));
            player.Do("click unit1/unlockPanel/okButton");
            PlayLevel(player, "level2", false);
            // With both levels played, the panel moves on to asking for coins, because the wrong
            // answers earned too few.
            Assert.Contains(localization.Txt("unlock-coins"), player.Do("click level3"));
            player.Do("click unit1/unlockPanel/okButton");
            PlayLevel(player, "level1", true);

            // After level1 is replayed with all answers right, there are enough coins and the
            // panel asks for confirmation, naming the price of 50.
            Assert.Contains("Unlock the challenge of unit 1 for 50 coins?", player.Do("click level3"));
            string screen = player.Do("click unit1/unlockPanel/noButton");
            // Answering no leaves both locks and all 56 coins untouched.
            Assert.Equal(2, Count(screen, "lockImage (lock)"));
            Assert.Contains("coinsTxt \"56\"", screen);
            screen = player.Do("click level3", "click unit1/unlockPanel/yesButton");
            Assert.Equal(1, Count(screen, "lockImage (lock)"));
            // Answering yes spends the price: 56 - 50 leaves 6, and one lock is gone.
            Assert.Contains("coinsTxt \"6\"", screen);
            // The regex requires "locked": false after the levelId 3 entry and before that entry's
            // closing brace, so another level's flag cannot satisfy it.
            Assert.Matches("\"levelId\": 3,[^}]*\"locked\": false", player.SavedFile("Default"));
            Assert.Contains("\"coins\": 6,", player.SavedFile("Default"));
        }

        [Fact]
        public void StandardLevelPlaysItsQuestionsWithTheChosenTimeToAWin()
        {
            Player player = new Player();
            ContentManager content = player.Get<ContentManager>();
            string screen = player.Do("click loginButton", "click playButton", "click level1");

            Assert.Contains("easyButton \"Easy: 120 seconds, -20% bonus\"", screen);
            Assert.Contains("mediumButton \"Medium: 90 seconds, no bonus\"", screen);
            Assert.Contains("hardButton \"Hard: 60 seconds, +20% bonus\"", screen);
            screen = player.Do("click difficultySelectionPanel/closeButton");
            Assert.DoesNotContain("difficultySelectionPanel", screen);
            Assert.Contains("levelSelectionPanel", screen);
            // The hard button starts the level with a 60-second timer.
            Assert.Contains("timerValue \"60\"", player.Do("click level1", "click hardButton"));

            // Stays false only if every question shows its answers in the same order as the
            // content data, so one reordered question is enough to pass.
            bool shuffled = false;
            for (int number = 1; number <= 5; number++)
            {
                // The first question appears after a 2-second wait, and each later one 5 seconds
                // after the previous answer.
                screen = player.Do(number == 1 ? "wait 2" : "wait 5");
                Assert.Contains("questionNumberTxt \"" + number + "/5\"", screen);
                string question = Regex.Match(screen, "questionTxt \"(.*)\"").Groups[1].Value;
                // Picks out the four answer button labels, dropping each one's "1. "-style number
                // prefix.
                string[] shown = Regex.Matches(screen, "answer\\d \"\\d\\. (.*)\" \\[button").Select(match => match.Groups[1].Value).ToArray();
                Assert.Equal(4, shown.Length);
                // Finds the question in the first level's data by its shown text and compares the
                // shown answer order with the stored order.
                shuffled |= !shown.SequenceEqual(content.levelDatas[0].questions.First(q => q.questionText == question).answers.Select(a => a.answerText));
                player.Do("click " + player.Answer(true));
            }
            Assert.True(shuffled);
            // The upper bound is the starting 60000 ms plus 5000 for each of the four answers
            // before the last, which stops the timer, less at least 1 ms that play used up.
            Assert.InRange(player.Get<Timer>().ReturnRemainingTime(), 1, 60000 + 4 * 5000 - 1);

            Assert.Contains("title \"" + player.Get<Localization>().Txt("finishPerfect") + "\"", player.Do("wait 5"));
            Assert.Equal("win", player.Get<GameManager>().report.completeCondition);
        }

        /// <summary>
        /// Medium level: a correct answer adds correctTimerBonus (+5 s) and correctCoinBonus (+10),
        /// a wrong one wrongTimerPenalty (-5 s) and wrongCoinsPenalty (-5); the last answer stops
        /// the timer instead.
        /// </summary>
        [Fact]
        public void EachAnswerAdjustsTimerAndCoinsExceptTheLastStopsTheTimer()
        {
            Player player = new Player();
            Timer timer = player.Get<Timer>();
            GameManager gameManager = player.Get<GameManager>();
            player.Do("click loginButton", "click playButton", "click level1", "click mediumButton", "wait 2");

            int before = timer.ReturnRemainingTime();
            // The first right answer on medium shows 10 level coins.
            Assert.Contains("levelCoinsValueTxt \"10\"", player.Do("click " + player.Answer(true)));
            // Remaining time is compared in milliseconds, so the +5 s bonus is 5000.
            Assert.Equal(before + 5000, timer.ReturnRemainingTime());
            player.Do("wait 5");
            before = timer.ReturnRemainingTime();
            player.Do("click " + player.Answer(false));
            Assert.Equal(before - 5000, timer.ReturnRemainingTime());
            // Coins after one right and one wrong answer: 10 - 5 = 5.
            Assert.Equal(5, gameManager.report.coins);

            // Answers questions 3 and 4 correctly, and the trailing wait brings up question 5.
            PlayAnswers(player, true, 2);
            before = timer.ReturnRemainingTime();
            player.Do("click " + player.Answer(true), "wait 1");
            // Time is unchanged even after a further second, which shows that the last answer
            // stopped the timer.
            Assert.Equal(before, timer.ReturnRemainingTime());
        }

        [Fact]
        public void TimeRunningOutEndsTheLevelAsALoss()
        {
            Player player = new Player();

            // The 64-second wait runs past the hard timer's 60 seconds plus the lead-in before the
            // first question.
            string screen = player.Do("click loginButton", "click playButton", "click level1", "click hardButton", "wait 64");

            Assert.Contains("title \"" + player.Get<Localization>().Txt("tryAgain") + "\"", screen);
            Assert.Equal("lose", player.Get<GameManager>().report.completeCondition);
        }

        /// <summary>
        /// The challenge is unlocked with coins earned in its unit's two levels.
        /// </summary>
        [Fact]
        public void BonusLevelPlaysWithoutDifficultyOrCoinsPerAnswer()
        {
            Player player = new Player();
            player.Do("click loginButton", "click playButton");
            // Playing both unit levels with all answers right earns the coins that the yes on the
            // unlock panel spends.
            PlayLevel(player, "level1", true);
            PlayLevel(player, "level2", true);
            player.Do("click level3", "click unit1/unlockPanel/yesButton");

            string screen = player.Do("click level3");
            Assert.DoesNotContain("difficultySelectionPanel", screen);
            Assert.Contains("lessonTitleTxt \"Bonus\"", screen);
            // The bonus level skips the difficulty panel and starts its own 90-second timer.
            Assert.Contains("timerValue \"90\"", screen);
            player.Do("wait 2");
            screen = player.Do("click " + player.Answer(true));
            Assert.DoesNotContain("levelCoins", screen);
            // A right answer earns nothing here, and no level coin counter is on screen.
            Assert.Equal(0, player.Get<GameManager>().report.coins);

            // Four more answers finish the five questions.
            PlayAnswers(player, true, 4);
            player.Do("click resultsPanel/okButton", "wait 5");
            // A bonus level's status image carries no difficulty suffix, unlike completed-easy.
            Assert.Contains("statusImage (completed)", player.Do("click Background/backButton"));
        }

        /// <summary>
        /// Plays a standard level of five questions on easy answering all right or all wrong, and goes back to level selection from the level's picture.
        /// </summary>
        static void PlayLevel(Player player, string level, bool correct)
        {
            // The 2-second wait lets the first question appear before it is answered.
            player.Do("click " + level, "click easyButton", "wait 2");
            player.Do("click " + player.Answer(correct));
            PlayAnswers(player, correct, 4);
            player.Do("click resultsPanel/okButton", "wait 5", "click Background/backButton");
        }

        /// <summary>
        /// Answers count questions, waiting 5 seconds before each so the next question is showing,
        /// then waits once more so the screen after the last answer settles; the caller is expected
        /// to have answered the current question already.
        /// </summary>
        static void PlayAnswers(Player player, bool correct, int count)
        {
            for (int i = 0; i < count; i++)
            {
                player.Do("wait 5");
                player.Do("click " + player.Answer(correct));
            }
            player.Do("wait 5");
        }

        /// <summary>
        /// Regex.Escape makes the text match literally, so the parentheses in "lockImage (lock)"
        /// count as characters rather than a group; overlapping matches are not counted.
        /// </summary>
        static int Count(string screen, string text) => Regex.Matches(screen, Regex.Escape(text)).Count;
    }
}

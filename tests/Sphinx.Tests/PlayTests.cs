/*
 * Tests the lifelines, the options panel, the pause it causes, and leaving a level mid-play.
 * StartLevel opens a level at the chosen difficulty and waits for the first question. ShownAnswers
 * counts the answer items active in the scene, which is how hidden answers are detected. Panel
 * reads a lifeline group's confirm panel. A used lifeline clears gameSession.perfectLevel and has
 * no effect until yes is clicked on its confirm panel.
 */
using System.Linq;
using RalroLix.Helpers;
using RalroLix.Sphinx;
using Xunit;

namespace Sphinx.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// The 2-second wait leaves the first question showing when the player is returned.
        /// </summary>
        static Player StartLevel(string level = "level1", string difficulty = "mediumButton")
        {
            Player player = new Player();
            player.Do("click loginButton", "click playButton", "click " + level, "click " + difficulty, "wait 2");
            return player;
        }

        /// <summary>
        /// Only answer items whose game object is active count, so answers hidden by a lifeline are
        /// left out.
        /// </summary>
        static AnswerItem[] ShownAnswers() =>
            UnityEngine.Object.FindObjectOfType<AnswerGUI>().answerItems.Where(item => item.gameObject.activeSelf).ToArray();

        /// <summary>
        /// Reads a lifeline group's confirm panel directly, so its message text can be compared
        /// with the screen.
        /// </summary>
        static ConfirmPanel Panel(Player player, string group) =>
            player.Get<HelperManager>().ReturnHelperGUI(group).confirmPanel;

        [Fact]
        public void LifelineIsUsedOnceALevelAndTakesThePerfectBonus()
        {
            Player player = StartLevel();

            // The one-third lifeline belongs to the athena group, so it is confirmed on athena's
            // panel.
            player.Do("click one-third", "click athena/confirmPanel/yesButton");
            Assert.Equal(3, ShownAnswers().Length);
            player.Do("click " + player.Answer(true), "wait 4");
            Assert.Contains("questionNumberTxt \"2/5\"", player.screen);
            // On the next question the used lifeline is gone while 50:50 is still available.
            Assert.DoesNotContain("one-third", player.screen);
            Assert.Contains("fifty-fifty \"50:50\" [button]", player.screen);

            for (int i = 0; i < 4; i++)
            {
                player.Do("click " + player.Answer(true), "wait 4");
            }
            string results = player.Do("wait 3");

            Assert.Contains("resultsPanel", results);
            Assert.Contains("correctAnswers \"5\"", results);
            // Five right answers after using a lifeline earn no perfect bonus.
            Assert.DoesNotContain("perfectBonusCoins", results);
        }

        [Fact]
        public void ConfirmationNoCancelsTheLifeline()
        {
            Player player = StartLevel();

            string screen = player.Do("click fifty-fifty", "click athena/confirmPanel/noButton");

            Assert.DoesNotContain("confirmPanel", screen);
            Assert.Equal(4, ShownAnswers().Length);
            Assert.Contains("fifty-fifty \"50:50\" [button]", screen);
            // Answering no keeps the level perfect, since the lifeline was never used.
            Assert.True(player.Get<GameManager>().gameSession.perfectLevel);

            player.Do("click fifty-fifty", "click athena/confirmPanel/yesButton");
            Assert.Equal(2, ShownAnswers().Length);
        }

        [Theory]
        [InlineData("one-third", 3)]
        [InlineData("fifty-fifty", 2)]
        public void HidingLifelinesKeepTheCorrectAnswer(string lifeline, int shown)
        {
            Player player = StartLevel();

            string screen = player.Do("click " + lifeline, "click athena/confirmPanel/yesButton");

            Assert.Equal(shown, ShownAnswers().Length);
            // Exactly one of the remaining answers is the correct one.
            Assert.Single(ShownAnswers(), item => item.isCorrect);
            Assert.DoesNotContain("confirmPanel", screen);
            Assert.False(player.Get<GameManager>().gameSession.perfectLevel);
        }

        [Theory]
        [InlineData("chorus")]
        [InlineData("friend")]
        public void ChorusAndFriendNameAnAnswer(string lifeline)
        {
            Player player = StartLevel();

            string screen = player.Do("click " + lifeline, "click athena/confirmPanel/yesButton");

            string message = Panel(player, "athena").messageTxt.text;
            // The message must contain the text of one of the answers on screen.
            Assert.Contains(ShownAnswers(), item => message.Contains(item.answerTxt.text));
            Assert.Contains("messageTxt \"" + message + "\"", screen);
            // After use the panel shows only the message, without yes or no buttons.
            Assert.DoesNotContain("yesButton", screen);
            Assert.False(player.Get<GameManager>().gameSession.perfectLevel);
        }

        [Fact]
        public void ImageLifelineShowsTheQuestionsPictureOnlyWhereItHasOne()
        {
            // Questions come in random order: leave and start again until the first has no picture.
            Player player = StartLevel();
            ContentManager contentManager = player.Get<ContentManager>();
            // Leaves and restarts the level at most 40 times, looking for a first question without
            // a picture.
            for (int tries = 0; tries < 40 && !string.IsNullOrEmpty(contentManager.selectedItem.helperImage); tries++)
            {
                player.Do("click optionsButton", "click exitLevelButton", "click yesButton", "click level1", "click mediumButton", "wait 2");
            }

            // At most four of level 1's six questions have no picture, so one of its five has one.
            while (string.IsNullOrEmpty(contentManager.selectedItem.helperImage))
            {
                // The image lifeline's button is absent while the current question has no picture.
                Assert.DoesNotContain("image \"", player.screen);
                player.Do("click " + player.Answer(true), "wait 4");
            }

            Assert.Contains("image \"", player.screen);
            string screen = player.Do("click image", "click athena/confirmPanel/yesButton");

            // The image shown is the current question's helperImage.
            Assert.Contains("infoImage (" + contentManager.selectedItem.helperImage + ")", screen);
            Assert.False(player.Get<GameManager>().gameSession.perfectLevel);
        }

        [Fact]
        public void DionysusAddsAQuarterOfTheDefaultTime()
        {
            Player player = StartLevel(difficulty: "hardButton");
            Timer timer = player.Get<Timer>();
            int before = timer.ReturnRemainingTime();

            string screen = player.Do("click dionysus", "click dionysus/confirmPanel/yesButton");

            // 22000 ms is not a quarter of the hard level's 60000 ms, so the quarter is taken of a
            // default time other than the hard level's 60 s.
            Assert.Equal(before + 22000, timer.ReturnRemainingTime());
            Assert.DoesNotContain("confirmPanel", screen);
            Assert.True(player.Get<GameManager>().gameSession.useTimeHelp);
            Assert.False(player.Get<GameManager>().gameSession.perfectLevel);
        }

        [Fact]
        public void UsedLifelinesComeBackInTheNextLevel()
        {
            Player player = StartLevel();
            player.Do("click one-third", "click athena/confirmPanel/yesButton");

            string screen = player.Do("click optionsButton", "click exitLevelButton", "click yesButton", "click level2", "click mediumButton", "wait 2");

            // Lifelines used in level1 are all available again in level2, and the new level starts
            // out perfect.
            Assert.Contains("one-third \"Remove one\" [button]", screen);
            Assert.Contains("fifty-fifty \"50:50\" [button]", screen);
            Assert.True(player.Get<GameManager>().gameSession.perfectLevel);
        }

        [Fact]
        public void OptionsOpenedWhileTheQuestionScrollsInLeaveItsTextShownAfterResume()
        {
            Player player = new Player();
            // After only 0.1 s the question text is still appearing, so it is not yet on screen.
            player.Do("click loginButton", "click playButton", "click level1", "click mediumButton", "wait 0.1");
            string question = player.Get<ContentManager>().selectedItem.questionText;
            Assert.DoesNotContain("questionTxt", player.screen);

            // Opening options mid-scroll must not leave the question text missing once play
            // resumes.
            string screen = player.Do("click optionsButton", "click resumeButton", "wait 1");

            Assert.Contains("questionTxt \"" + question + "\"", screen);
        }

        [Fact]
        public void OptionsDuringPlayChangeTheSoundAndExitTheLevel()
        {
            Player player = StartLevel();
            string question = player.Get<ContentManager>().selectedItem.questionText;
            int time = player.Get<Timer>().ReturnRemainingTime();
            SoundSettings sound = player.Get<SoundSettings>();

            // Sound settings change while the level is paused in the options panel, and the
            // 2-second wait runs during that pause.
            player.Do("click optionsButton", "click musicToggle", "click sfxToggle", "slide musicSlider 0.3", "slide sfxSlider 0.4", "wait 2");
            Assert.False(sound.musicOn);
            Assert.False(sound.effectsOn);
            Assert.Equal(0.3f, player.Get<AudioManager>().musicSource.volume);
            Assert.Equal(0.4f, player.Get<AudioManager>().effectSource.volume);

            string screen = player.Do("click resumeButton");
            Assert.Contains("questionTxt \"" + question + "\"", screen);
            // The remaining time matches the value from before the options were opened, so the
            // timer did not run during the pause.
            Assert.Equal(time, player.Get<Timer>().ReturnRemainingTime());

            screen = player.Do("click optionsButton", "click exitLevelButton", "click noButton");
            // No on the exit confirmation returns to the options panel.
            Assert.Contains("optionsPanel", screen);
            Assert.DoesNotContain("confirmExitLevelPanel", screen);

            screen = player.Do("click exitLevelButton", "click yesButton");
            Assert.Contains("levelSelectionPanel", screen);
            Assert.DoesNotContain("playPanel", screen);
            string settings = player.SavedFile("settings.json");
            // Volumes changed during play are written to settings.json.
            Assert.Contains("\"music-volume\": 0.3", settings);
            Assert.Contains("\"sfx-volume\": 0.4", settings);
        }
    }
}

/*
 * Checks single rules of the game apart from full play: reward clamping in GameManager, question
 * picking in ContentManager, text fallback in Localization, path building in DataManager and
 * loading a missing save in SaveUtillity. Most tests start a Player only to get its injected
 * objects and then call their methods directly. The DataManager tests build one themselves and
 * pass their settings through Construct.
 */
using System.Linq;
using RalroLix.Helpers;
using RalroLix.Sphinx;
using Xunit;

namespace Sphinx.Tests
{
    public class RulesTests
    {
        [Fact]
        public void RewardsClampTheRunningTotalOfCoinsAndGems()
        {
            GameManager gameManager = new Player().Get<GameManager>();
            gameManager.ResetValues();

            // score 7 plays no part in the checked totals: 9990 + 20 = 10010 is held at 9999, and
            // 5 - 10 = -5 is held at 0.
            gameManager.AddRewardSet(new RewardSet { score = 7, coins = 9990, gems = 5 });
            gameManager.AddRewardSet(new RewardSet { coins = 20, gems = -10 });
            Assert.Equal((9999, 0), (gameManager.report.coins, gameManager.report.gems));

            // AddReward clamps as well: 9999 - 10000 = -1 gives 0 coins, and gems rise from the
            // clamped 0 to 3.
            gameManager.AddReward(RewardType.coins, -10000);
            gameManager.AddReward(RewardType.gems, 3);
            Assert.Equal((0, 3), (gameManager.report.coins, gameManager.report.gems));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SequentialPicksFollowTheFileThenStopOrRecycle(bool recycleItems)
        {
            ContentManager contentManager = new Player().Get<ContentManager>();
            contentManager.settings.recycleItems = recycleItems;
            // As the picks show, level 1 has six questions with ids 1 to 6 in file order.
            contentManager.LoadLevel(1);

            int[] picked = Enumerable.Range(0, 6).Select(i =>
            {
                // IsLastItem becomes true only after the sixth pick.
                Assert.False(contentManager.IsLastItem());
                return contentManager.SelectNextItem().questionId;
            }).ToArray();

            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, picked);
            Assert.True(contentManager.IsLastItem());
            QuestionData next = contentManager.SelectNextItem();
            // With recycling, the seventh pick starts again at question 1 and the counter restarts
            // at 1; without it, the pick is null and the counter stays at 6.
            if (recycleItems)
            {
                Assert.Equal(1, next.questionId);
                Assert.Equal(1, contentManager.questionCounter);
            }
            else
            {
                Assert.Null(next);
                Assert.Equal(6, contentManager.questionCounter);
            }
        }

        [Fact]
        public void RandomPicksTakeEachQuestionOnce()
        {
            ContentManager contentManager = new Player().Get<ContentManager>();
            contentManager.settings.randomItemOrder = true;
            contentManager.LoadLevel(1);

            int[] picked = Enumerable.Range(0, 6).Select(i => contentManager.SelectNextItem().questionId).ToArray();

            // Sorting the picks checks that six random picks cover ids 1 to 6 with each taken
            // once; afterwards the index reads 0, the counter 6, and a further pick is null.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, picked.OrderBy(id => id));
            Assert.True(contentManager.IsLastItem());
            Assert.Equal((0, 6), (contentManager.curQuestionIndex, contentManager.questionCounter));
            Assert.Null(contentManager.SelectNextItem());
        }

        [Fact]
        public void ChoosingALevelKeepsARandomSubListOfDistinctQuestions()
        {
            Player player = new Player();
            player.Do("click loginButton", "click playButton", "click level1");
            ContentManager contentManager = player.Get<ContentManager>();

            // Choosing level 1 from the menu loads it: its list holds settings.totalQuestions
            // distinct ids between 1 and 6, and remainingItems holds the same questions in the
            // same order.
            int[] ids = contentManager.levelData.questions.Select(question => question.questionId).ToArray();
            Assert.Equal(player.Get<GameManager>().settings.totalQuestions, ids.Length);
            Assert.Equal(ids.Length, ids.Distinct().Count());
            Assert.All(ids, id => Assert.InRange(id, 1, 6));
            Assert.Equal(contentManager.levelData.questions, contentManager.remainingItems);
        }

        [Theory]
        [InlineData("el", "a", "alpha")]
        [InlineData("el", "b", "B")]
        [InlineData("fr", "a", "A")]
        [InlineData("el", "c", "")]
        public void MissingTextsComeFromTheDefaultLanguage(string language, string key, string expected)
        {
            Localization localization = new Player().Get<Localization>();
            localization.SelectLanguage(language);
            // In the inline locale, "el" has only "a", while "en" has "a" and "b". A key missing
            // in the chosen language comes from "en", a language absent from the JSON uses "en"
            // throughout, and a key found in neither gives "".
            localization.LoadLocaleFromJson("{\"en\":{\"a\":\"A\",\"b\":\"B\"},\"el\":{\"a\":\"alpha\"}}");

            Assert.Equal(expected, localization.Txt(key));
        }

        [Fact]
        public void PathsUseDefaultsForEmptySettings()
        {
            DataManager dataManager = new DataManager();
            // Only the project folder, language and localeFilenameLanguage are set, so the default
            // folder names and "/" apply. The language joins only the locale file name, with "-",
            // because contentFilenameLanguage stays false.
            dataManager.Construct(new DataManager.Settings { resourcesProjectFolder = "Game", language = "fr", localeFilenameLanguage = true });

            Assert.Equal("Game/Sounds/Speech/", dataManager.ReturnFolderPath(PathFolderType.speech));
            Assert.Equal("Game/Texts/Content/", dataManager.ReturnFolderPath(PathFolderType.content));
            // An unknown folder type gives just the project folder, and an unknown file type gives
            // "".
            Assert.Equal("Game/", dataManager.ReturnFolderPath((PathFolderType)99));
            Assert.Equal("Game/Texts/Locale/locale-fr", dataManager.ReturnFilePath(PathFileType.locale));
            Assert.Equal("Game/Texts/Content/content", dataManager.ReturnFilePath(PathFileType.content));
            Assert.Equal("Game/Texts/gameInfo", dataManager.ReturnFilePath(PathFileType.gameInfo));
            Assert.Equal("", dataManager.ReturnFilePath((PathFileType)99));
        }

        [Fact]
        public void PathsUseTheSettings()
        {
            DataManager dataManager = new DataManager();
            // Speech nests under the sounds folder, locale and content sit under the texts folder,
            // and gameInfo sits directly in texts. Here the language joins only the content file
            // name, with "_".
            dataManager.Construct(new DataManager.Settings
            {
                resourcesProjectFolder = "Game", language = "el", fileNameSeparator = "_", folderSeparator = "|",
                textsFolder = "T", imagesFolder = "I", soundsFolder = "S", speechFolder = "V", localeFolder = "L", contentFolder = "C",
                localeFile = "loc", contentFile = "q", contentFilenameLanguage = true, gameInfoFile = "info"
            });

            Assert.Equal("Game|I|", dataManager.ReturnFolderPath(PathFolderType.images));
            Assert.Equal("Game|S|V|", dataManager.ReturnFolderPath(PathFolderType.speech));
            Assert.Equal("Game|T|L|", dataManager.ReturnFolderPath(PathFolderType.locale));
            Assert.Equal("Game|T|L|loc", dataManager.ReturnFilePath(PathFileType.locale));
            Assert.Equal("Game|T|C|q_el", dataManager.ReturnFilePath(PathFileType.content));
            Assert.Equal("Game|T|info", dataManager.ReturnFilePath(PathFileType.gameInfo));
        }

        [Fact]
        public void AMissingSaveFileLoadsAsNull()
        {
            Player player = new Player();
            // The SaveUtillity is built from the game's injected settings, so it reads this
            // Player's fresh data folder, where no user data file exists; the user list load still
            // returns an object.
            SaveUtillity saveUtillity = new SaveUtillity(player.Get<SaveUtillity.Settings>());

            Assert.Null(saveUtillity.Load<UserSavedData>(SaveFileType.userData, false));
            Assert.NotNull(saveUtillity.Load<LoginManager.UserListData>(SaveFileType.userList, false));
        }
    }
}

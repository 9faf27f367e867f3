/*
 * Builds, in code, the object tree of the game scene under a ProjectContext and a SceneContext and
 * returns the SceneContext, which is not yet run. Build makes the contexts, then hidden prefabs, a
 * Managers object, the background, and one panel tree per menu state under Menu, writing prefab
 * references into the settings objects it was given. Child finds a direct child by name before it
 * makes a new one, so builders that name the same panel or button share it. Button wires its
 * listener only when it makes the button, so the first builder to name a shared button decides its
 * listener. Bind gives each component a ZenjectBinding for the container, and menu buttons reach
 * MenuEvents through one static field set early in Build.
 */
using System;
using RalroLix.Client;
using RalroLix.Helpers;
using RalroLix.Sphinx;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Level = RalroLix.Sphinx.Level;

namespace RalroLix.Start
{
    /// <summary>
    /// Builds in code what the Unity scene holds: the objects the game finds, binds or wires, named
    /// as the scene-state settings name them, with their inspector values, a ZenjectBinding for each
    /// component no installer binds, and the listeners the scene wires to its controls.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// Set by Build before any menu button is wired. The listeners read this field when
        /// clicked, not when wired, so buttons from every Build call go to the MenuEvents made by
        /// the latest one.
        /// </summary>
        static MenuEvents menuEvents;

        /// <summary>
        /// The settings installers passed in are changed in place: their prefab fields are filled
        /// below. The same installer objects are handed to the SceneContext, so what they install
        /// sees those references.
        /// </summary>
        public static SceneContext Build(GameSettingsInstaller gameSettingsInstaller, SceneStateSettingsInstaller sceneStateSettingsInstaller)
        {
            HelpersSettings helpers = gameSettingsInstaller.helpersSettings;
            GameSettings game = gameSettingsInstaller.gameSettings;
            SceneStateSettingsInstaller states = sceneStateSettingsInstaller;

            GameObject projectObject = new GameObject("ProjectContext");
            // ProjectInstaller is its own component on the ProjectContext object. Zenject runs a
            // MonoInstaller only when it is in a context's Installers list, so it is added there
            // as well.
            projectObject.AddComponent<ProjectContext>().Installers.Add(projectObject.AddComponent<ProjectInstaller>());

            GameObject contextObject = new GameObject("SceneContext");
            SceneContext sceneContext = contextObject.AddComponent<SceneContext>();
            // Both settings installers go in as given. Their settings objects are the ones this
            // method writes prefab fields into.
            sceneContext.ScriptableObjectInstallers.Add(gameSettingsInstaller);
            sceneContext.ScriptableObjectInstallers.Add(sceneStateSettingsInstaller);
            sceneContext.Installers.Add(contextObject.AddComponent<GameInstaller>());
            sceneContext.Installers.Add(contextObject.AddComponent<SceneStateInstaller>());

            // Prefabs sit under an inactive root, so they are never awakened.
            Transform prefabs = Child(null, "Prefabs", false).transform;
            // Add leaves the prefab object itself active, and only its parent root is inactive.
            // Copies instantiated under an active parent therefore start active.
            helpers.fxManagerSettings.fxPrefab = Add<FxItem>(prefabs, "fx").gameObject;
            helpers.popupManagerSettings.popUpPrefab = Add<CollectiblePopUp>(prefabs, "popUp").gameObject;
            // The popup's text sits on the prefab object itself, not on a child.
            helpers.popupManagerSettings.popUpPrefab.AddComponent<TextMeshProUGUI>();
            game.answerGUISettings.timerParticlePrefab = Add<ParticleTarget>(prefabs, "timerParticle").gameObject;

            GameObject managers = Child(null, "Managers");
            AudioManager audioManager = Bind(managers.AddComponent<AudioManager>());
            // Four separate AudioSources on the one Managers object, one per field, so effects,
            // music, ambience and UI can play at once.
            audioManager.effectSource = managers.AddComponent<AudioSource>();
            audioManager.musicSource = managers.AddComponent<AudioSource>();
            audioManager.ambientSource = managers.AddComponent<AudioSource>();
            audioManager.uiSource = managers.AddComponent<AudioSource>();
            Bind(managers.AddComponent<GameSavedSettings>());
            Bind(managers.AddComponent<Timer>());
            Bind(managers.AddComponent<AnimHelper>());
            Bind(managers.AddComponent<FxManager>());
            // Stored before the Build* calls below, which wire menu buttons to this field.
            menuEvents = Bind(managers.AddComponent<MenuEvents>());

            BuildBackground(helpers, game, states.sceneStateCollectionSettings.mainPanel);

            // MenuManager sits on Menu itself, and each state panel made by Panel is a direct
            // child of Menu.
            Transform menu = Bind(Child(null, "Menu").AddComponent<MenuManager>()).transform;
            // Play is built first. Panels and buttons that two states name alike are shared, and a
            // shared button keeps the listener of whichever of these calls wires it first.
            BuildPlay(menu, states.sceneStatePlaySettings);
            BuildLogin(menu, states.sceneStateLoginSettings);
            BuildIntro(menu, states.sceneStateIntroSettings);
            BuildLevelSelection(menu, states.sceneStateLevelSelectionSettings, game);
            BuildOptions(menu, states.sceneStateOptionsSettings);
            BuildResults(menu, states.sceneStateResultsSettings);
            BuildCollection(menu, states.sceneStateCollectionSettings);

            return sceneContext;
        }

        /// <summary>
        /// Gives the background fixed timings, a hidden picture with title and scrolling
        /// description, hidden back and collection buttons, and one BackgroundItem per level.
        /// </summary>
        static void BuildBackground(HelpersSettings helpers, GameSettings game, string collectionPanel)
        {
            BackgroundManager background = Bind(Child(null, "Background").AddComponent<BackgroundManager>());
            Transform root = background.transform;
            // The whole Settings object is replaced, so any member not set here keeps the value of
            // the Settings type's own field initializers.
            background.settings = new BackgroundManager.Settings
            {
                materialPropertyName = "_GrayAmount",
                ingameColorAlpha = 0.3f,
                fadeBackgroundDelay = 0.2f,
                fadeColorStepValue = 0.1f,
                fadeColorStepDelay = 0.05f,
                fadeColorEndDelay = 0.2f,
                showDescriptionOnWin = true,
                fadeDescriptionDuration = 0.5f,
                ButtonShowDelay = 0.2f,
                startingMaterial = new Material { name = "grayscale" },
                collectionPanel = collectionPanel
            };
            // The title and description are drawn on the picture, so they hide with it.
            background.backgroundImage = Add<Image>(root, "backgroundImage", false);
            Transform picture = background.backgroundImage.transform;
            background.titleTxt = Text(picture, "titleTxt", false);
            // The background's scroll is given no callback target, unlike the question scroll in
            // BuildPlay, which passes its own GUI object.
            background.scrollGUI = Scroll(picture, "descriptionScroll", null);
            // The description text goes under the scroll's content object, not under the scroll
            // itself.
            background.descriptionTxt = Text(background.scrollGUI.content.transform, "descriptionTxt", false);
            background.backButton = Button(root, "backButton", background.BackButtonClicked).gameObject;
            background.collectionButton = Button(root, "collectionButton", background.CollectionButtonClicked).gameObject;
            // Button creates these active, because Child defaults to active, so they are hidden
            // only after their listeners are wired.
            background.backButton.SetActive(false);
            background.collectionButton.SetActive(false);

            // This DataManager is made by hand outside the container, only to get the images
            // folder path, so Construct is called directly with the data settings before
            // ReturnFolderPath is used.
            DataManager dataManager = new DataManager();
            dataManager.Construct(helpers.dataSettings);
            // Ids run from 1 to totalLevels inclusive, and a total of 0 adds nothing. For example,
            // totalLevels 3 gives the keys background-1-title through background-3-title and the
            // sprites background-1 to background-3 from the images folder.
            for (int id = 1; id <= game.contentManagerSettings.totalLevels; id++)
            {
                background.backgroundItems.Add(new BackgroundItem
                {
                    id = id,
                    titleKey = "background-" + id + "-title",
                    descriptionKey = "background-" + id + "-description",
                    sprite = Tools.LoadResourceSprite(dataManager.ReturnFolderPath(PathFolderType.images) + "background-" + id),
                    fxItem = "sparkles"
                });
            }
        }

        static void BuildLogin(Transform menu, SceneStateLogin.Settings login)
        {
            Transform mainPanel = Panel(menu, login.mainPanel);
            CustomDropdownList teamList = Add<CustomDropdownList>(mainPanel, login.loginDropDownList);
            // The selected-team label is a child of the dropdown object.
            teamList.selectedLabel = Text(teamList.transform, "selectedTeamTxt");
            MenuButtons(mainPanel, login.loginButton, login.addTeamButton, login.exitButton);

            Transform addTeamPanel = Panel(menu, login.addTeamPanel);
            // The listener drops the typed text and passes only the field's name to MenuEvents.
            Add<TMP_InputField>(addTeamPanel, login.newTeamInputField).onValueChanged.AddListener(text => menuEvents.InputFieldValueChanged(login.newTeamInputField));
            MenuButtons(addTeamPanel, login.addTeamNameButton, login.backButton);

            // The intro state may name this same confirm panel; see BuildIntro.
            MenuButtons(Panel(menu, login.confirmExitGamePanel), login.yesButton, login.noButton);
        }

        static void BuildIntro(Transform menu, SceneStateIntro.Settings intro)
        {
            Transform mainPanel = Panel(menu, intro.mainPanel);
            // The team name text is left as a named object only; no reference to it is kept here.
            Text(mainPanel, intro.teamNameTxt);
            MenuButtons(mainPanel, intro.playButton, intro.optionsButton, intro.helpButton, intro.logoutButton, intro.exitButton);
            MenuButtons(Panel(menu, intro.helpPanel), intro.closeHelpButton);
            // Login and intro may name the same exit panel: Child finds it instead of making another.
            MenuButtons(Panel(menu, intro.confirmExitGamePanel), intro.yesButton, intro.noButton);
        }

        static void BuildLevelSelection(Transform menu, SceneStateLevelSelection.Settings levelSelection, GameSettings game)
        {
            Transform mainPanel = Panel(menu, levelSelection.mainPanel);
            Text(mainPanel, levelSelection.teamNameTxt);
            Text(mainPanel, levelSelection.coinsTxt);
            MenuButtons(mainPanel, levelSelection.backButton, levelSelection.collectionButton);

            // LevelManager finds its units and levels below its rows, in hierarchy order.
            LevelManager levelManager = Bind(Add<LevelManager>(mainPanel, "levels"));
            // The LevelManager's own transform is its only row, so the unit objects made below it
            // are that row's children.
            levelManager.rows.Add(levelManager.transform);
            // Drawn above the levels and the menu buttons and below the units' unlock panels (under
            // holders named after their units), so while a panel shows only its own buttons answer.
            levelManager.interactionBlocker = Add<Image>(mainPanel, "interactionBlocker", false).gameObject;
            // The number of units is totalLevels / lockLevelsEvery in integer division, so
            // leftover levels get no unit. For example, 30 levels with every 8 gives 3 units,
            // levels 1 to 24. A lockLevelsEvery of 0 throws DivideByZeroException here.
            int unitSize = game.contentManagerSettings.lockLevelsEvery;
            for (int unitId = 1; unitId <= game.contentManagerSettings.totalLevels / unitSize; unitId++)
            {
                Unit unit = Add<Unit>(levelManager.transform, "unit" + unitId);
                unit.unitId = unitId;
                unit.enable = true;
                unit.unitTxt = Text(unit.transform, "unitTxt");
                for (int i = 1; i <= unitSize; i++)
                {
                    Level level = null;
                    // Button numbers run on across units: unit 2 with unitSize 5 names level6 to
                    // level10. The lambda captures the variable level, which is still null when
                    // the lambda is made, so a click calls the Level assigned on the next line.
                    Button button = Button(unit.transform, "level" + ((unitId - 1) * unitSize + i), () => level.LevelButtonClicked());
                    level = button.gameObject.AddComponent<Level>();
                    level.lessonButton = button;
                    level.unit = unit;
                    level.lessonTxt = Text(level.transform, "lessonTxt");
                    level.challengeTxt = Text(level.transform, "challengeTxt");
                    // The scene's icons; a standard level swaps the status sprite for its difficulty's.
                    level.statusImage = Add<Image>(level.transform, "statusImage", false);
                    level.statusImage.sprite = new Sprite { name = "completed" };
                    level.lockImage = Add<Image>(level.transform, "lockImage", false);
                    level.lockImage.sprite = new Sprite { name = "lock" };
                    // The cost label shows the unlockLevelCoins setting and starts hidden.
                    TextMeshProUGUI unlockCoins = Text(level.transform, "unlockCoins", false);
                    unlockCoins.text = game.levelManagerSettings.unlockLevelCoins.ToString();
                    level.unlockCoins = unlockCoins.gameObject;
                    unit.levels.Add(level);
                }

                // Each unlock panel goes under its own holder on mainPanel, named like the unit
                // (unit1, unit2, ...). Every unit uses the same confirmPanel name, so the distinct
                // holders are what keep Child from handing back one shared panel.
                UnlockPanel unlockPanel = Add<UnlockPanel>(Child(mainPanel, unit.name).transform, levelSelection.confirmPanel, false);
                unit.unlockPanel = unlockPanel;
                unlockPanel.unit = unit;
                unlockPanel.messageTxt = Text(unlockPanel.transform, "messageTxt");
                // Yes and No both go to YesNoButtonClicked, told apart by the flag.
                unlockPanel.yesButton = Button(unlockPanel.transform, levelSelection.confirmUnlock, () => unlockPanel.YesNoButtonClicked(true));
                unlockPanel.noButton = Button(unlockPanel.transform, levelSelection.cancelUnlock, () => unlockPanel.YesNoButtonClicked(false));
                unlockPanel.okButton = Button(unlockPanel.transform, "okButton", unlockPanel.OkButtonClicked);
            }

            // Bound with the identifier difficultySelectionPanel, so injection must ask for that
            // id. The panel starts hidden.
            ButtonSelectionPanel difficultyPanel = Bind(Add<ButtonSelectionPanel>(mainPanel, levelSelection.difficultySelectionPanel, false), "difficultySelectionPanel");
            // The captions reach the buttons when the panel is shown; the event names are the ones
            // SceneStateLevelSelection.PlayerEvents handles.
            difficultyPanel.settings.updateTextStep = FlowStep.OnEnable;
            difficultyPanel.settings.playerEventButtonClick = "difficultyButtonClicked";
            difficultyPanel.settings.playerEventCloseButtonClick = "closeDifficultyPanelButtonClicked";
            // The keys are picked by the enum's integer value: 0 takes easyButtonText, 1 medium
            // and 2 hard. Any value outside 0 to 2 throws IndexOutOfRangeException.
            string[] textKeys = { levelSelection.easyButtonText, levelSelection.mediumButtonText, levelSelection.hardButtonText };
            foreach (LevelDifficulty difficulty in Enum.GetValues(typeof(LevelDifficulty)))
            {
                string description = difficulty.ToString();
                // description is a fresh local in each iteration, so each button sends its own
                // enum name. Its object is named that name plus Button.
                Button button = Button(difficultyPanel.transform, description + "Button", () => difficultyPanel.ButtonClicked(description));
                // The caption text sits on the button object itself.
                difficultyPanel.selectionButtons.Add(new SelectionButtonText { textMesh = button.gameObject.AddComponent<TextMeshProUGUI>(), description = description, textKey = textKeys[(int)difficulty] });
            }
            Button(difficultyPanel.transform, "closeButton", difficultyPanel.CloseButtonClicked);
        }

        static void BuildPlay(Transform menu, SceneStatePlay.Settings play)
        {
            Transform playPanel = Panel(menu, play.mainPanel);
            // PlayManager sits on the panel object. The MenuPanel it reads was added there by
            // Panel.
            PlayManager playManager = Bind(playPanel.gameObject.AddComponent<PlayManager>());
            playManager.playPanel = playPanel.GetComponent<MenuPanel>();
            MenuButtons(playPanel, play.optionsButton);

            LevelGUI levelGUI = Bind(Add<LevelGUI>(playPanel, "levelGUI"));
            levelGUI.unitValueTxt = Text(levelGUI.transform, "unitValueTxt");
            levelGUI.lessonTitleTxt = Text(levelGUI.transform, "lessonTitleTxt");
            levelGUI.lessonValueTxt = Text(levelGUI.transform, "lessonValueTxt");
            levelGUI.questionNumberTxt = Text(levelGUI.transform, "questionNumberTxt");
            // The coin value text is a child of levelCoinsParent, so the whole group hides
            // together.
            levelGUI.levelCoinsParent = Child(levelGUI.transform, "levelCoins");
            levelGUI.levelCoinsValueTxt = Text(levelGUI.levelCoinsParent.transform, "levelCoinsValueTxt");

            TimerGUI timerGUI = Bind(Add<TimerGUI>(playPanel, "timerGUI"));
            timerGUI.timerValue = Text(timerGUI.transform, "timerValue");
            playManager.timerParticleTarget = timerGUI.transform;
            // The popup point is bound with the identifier timerPopUpPoint, so injection must ask
            // for that id.
            Bind(Child(timerGUI.transform, play.popUpPoint).AddComponent<RectTransform>(), "timerPopUpPoint");

            PlayerGUI playerGUI = Bind(Add<PlayerGUI>(playPanel, "playerGUI"));
            playerGUI.scoreTxt = Text(playerGUI.transform, "scoreTxt");
            playerGUI.coinsTxt = Text(playerGUI.transform, "coinsTxt");
            playerGUI.gemsTxt = Text(playerGUI.transform, "gemsTxt");

            // The sphinx animator is not bound; only PlayManager holds it.
            playManager.sphinxAnimator = Add<CharacterAnimator>(playPanel, "sphinx");

            QuestionGUI questionGUI = Bind(Add<QuestionGUI>(playPanel, "questionGUI"));
            playManager.questionGUI = questionGUI;
            questionGUI.scrollGUI = Scroll(questionGUI.transform, "questionScroll", questionGUI.gameObject);
            questionGUI.questionTxt = Text(questionGUI.scrollGUI.content.transform, "questionTxt");

            AnswerGUI answerGUI = Bind(Add<AnswerGUI>(playPanel, "answers"));
            answerGUI.playManager = playManager;
            // Four answer buttons, answer1 to answer4. Each lambda captures answerItem while it is
            // still null, so it calls the AnswerItem added on the next line. The answer text sits
            // on the button object.
            for (int i = 1; i <= 4; i++)
            {
                AnswerItem answerItem = null;
                Button button = Button(answerGUI.transform, "answer" + i, () => answerItem.SelectAnswer());
                answerItem = button.gameObject.AddComponent<AnswerItem>();
                answerItem.answerButton = button;
                answerItem.answerTxt = button.gameObject.AddComponent<TextMeshProUGUI>();
                answerItem.answerGUI = answerGUI;
                answerGUI.answerItems.Add(answerItem);
            }

            HelperManager helperManager = Bind(Add<HelperManager>(playPanel, "helpers"));
            // The athena group gets five option buttons. The dionysus group gets a single option
            // that carries the group's own name.
            helperManager.helperGUIs.Add(HelperGroup<AthenaGUI>(helperManager, "athena", "image", "one-third", "fifty-fifty", "chorus", "friend"));
            helperManager.helperGUIs.Add(HelperGroup<DionysusGUI>(helperManager, "dionysus", "dionysus"));

            // Added last, so the blocker is the play panel's last child.
            playManager.interactionBlocker = Add<Image>(playPanel, "interactionBlocker", false);
        }

        /// <summary>
        /// A lifeline group: one button per option (named by its description, which AnswerGUI and
        /// SceneStatePlay switch on) and the group's confirm panel.
        /// </summary>
        static HelperGUI HelperGroup<T>(HelperManager helperManager, string description, params string[] options) where T : HelperGUI
        {
            // The group is a hidden child of the helpers object, named by its description.
            T helperGUI = Add<T>(helperManager.transform, description, false);
            helperGUI.helperManager = helperManager;
            helperGUI.settings.description = description;
            foreach (string option in options)
            {
                HelperOption helperOption = null;
                // Same late capture as the answer buttons: the lambda reads helperOption after the
                // next line sets it.
                Button button = Button(helperGUI.transform, option, () => helperOption.ButtonTriggered());
                helperOption = button.gameObject.AddComponent<HelperOption>();
                helperOption.button = button;
                helperOption.labelTxt = button.gameObject.AddComponent<TextMeshProUGUI>();
                helperOption.parentGUI = helperGUI;
                // Text keys come from the option name: fifty-fifty gets helper-fifty-fifty and
                // helper-fifty-fifty-confirm.
                helperOption.settings = new HelperOption.Settings { description = option, titleTxtKey = "helper-" + option, confirmationTxtKey = "helper-" + option + "-confirm", enable = true, available = true };
                if (option == "chorus" || option == "friend")
                {
                    // chorus gets firstCorrect 70 and friend gets 50. Both get secondCorrect 50
                    // and message keys such as helper-chorus-correct and helper-friend-wrong.
                    helperOption.settings.helperOptionVariableFloats.Add(new HelperOption.HelperOptionVariableFloat { description = "firstCorrect", value = option == "chorus" ? 70f : 50f });
                    helperOption.settings.helperOptionVariableFloats.Add(new HelperOption.HelperOptionVariableFloat { description = "secondCorrect", value = 50f });
                    helperOption.settings.helperOptionVariableTextKeys.Add(new HelperOption.HelperOptionVariableString { description = "correctMessage", value = "helper-" + option + "-correct" });
                    helperOption.settings.helperOptionVariableTextKeys.Add(new HelperOption.HelperOptionVariableString { description = "wrongMessage", value = "helper-" + option + "-wrong" });
                }
                else if (option == "dionysus")
                {
                    // Only the dionysus option carries timeBonusPercent, set to 25.
                    helperOption.settings.helperOptionVariableFloats.Add(new HelperOption.HelperOptionVariableFloat { description = "timeBonusPercent", value = 25f });
                }
                helperGUI.helperOptions.Add(helperOption);
            }

            // One hidden confirm panel per group, as a child of that group.
            ConfirmPanel confirmPanel = Add<ConfirmPanel>(helperGUI.transform, "confirmPanel", false);
            helperGUI.confirmPanel = confirmPanel;
            confirmPanel.helperGUI = helperGUI;
            confirmPanel.messageTxt = Text(confirmPanel.transform, "messageTxt");
            confirmPanel.infoImage = Add<Image>(confirmPanel.transform, "infoImage", false);
            confirmPanel.yesButton = Button(confirmPanel.transform, "yesButton", confirmPanel.YesButtonTriggered);
            confirmPanel.noButton = Button(confirmPanel.transform, "noButton", confirmPanel.NoButtonTriggered);
            // OK only hides the panel through ShowPanel(false).
            confirmPanel.okButton = Button(confirmPanel.transform, "okButton", () => confirmPanel.ShowPanel(false));
            return helperGUI;
        }

        static void BuildOptions(Transform menu, SceneStateOptions.Settings options)
        {
            Transform mainPanel = Panel(menu, options.mainPanel);
            OptionsGUI optionsGUI = Bind(mainPanel.gameObject.AddComponent<OptionsGUI>());
            optionsGUI.musicToggle = Add<Toggle>(mainPanel, options.musicToggle);
            // The toggles' bool argument is dropped, while the sliders pass their value straight
            // through.
            optionsGUI.musicToggle.onValueChanged.AddListener(isOn => optionsGUI.MusicToggleClicked());
            optionsGUI.musicSlider = Add<Slider>(mainPanel, "musicSlider");
            optionsGUI.musicSlider.onValueChanged.AddListener(optionsGUI.MusicSliderValueChanged);
            optionsGUI.sfxToggle = Add<Toggle>(mainPanel, options.sfxToggle);
            optionsGUI.sfxToggle.onValueChanged.AddListener(isOn => optionsGUI.SfxToggleClicked());
            optionsGUI.sfxSlider = Add<Slider>(mainPanel, "sfxSlider");
            optionsGUI.sfxSlider.onValueChanged.AddListener(optionsGUI.SfxSliderValueChanged);
            optionsGUI.versionTxt = Text(mainPanel, options.versionTxt);
            MenuButtons(mainPanel, options.resumeButton, options.exitButton);

            // A separate confirm panel for leaving a level, with its own yes and no buttons.
            MenuButtons(Panel(menu, options.confirmExitLevelPanel), options.yesButton, options.noButton);
        }

        static void BuildResults(Transform menu, SceneStateResults.Settings results)
        {
            Transform mainPanel = Panel(menu, results.mainPanel);
            ResultsGUI resultsGUI = Bind(mainPanel.gameObject.AddComponent<ResultsGUI>());
            resultsGUI.title = Text(mainPanel, "title");
            resultsGUI.resultLinesParent = Child(mainPanel, "resultLines").transform;
            // The first two lines show on every result; the others only when the state fills them.
            foreach (string description in new[] { "correctAnswers", "wrongAnswers", "coinsCollected", Stats.perfectBonusCoins.ToString(), Stats.helpPenaltyCoins.ToString(), Stats.difficultyCoins.ToString(), "coinsEarned" })
            {
                ResultLine resultLine = Add<ResultLine>(resultsGUI.resultLinesParent, description);
                resultLine.description = description;
                // The value text sits on the line object itself, and the label is a child of it.
                resultLine.value = resultLine.gameObject.AddComponent<TextMeshProUGUI>();
                resultLine.label = Text(resultLine.transform, "label");
                resultsGUI.resultLines.Add(resultLine);
                if (resultsGUI.resultLines.Count > 2)
                {
                    resultsGUI.extraLines.Add(resultLine);
                }
            }
            MenuButtons(mainPanel, results.replayButton, results.okButton);
        }

        static void BuildCollection(Transform menu, SceneStateCollection.Settings collection)
        {
            Transform mainPanel = Panel(menu, collection.mainPanel);
            Album album = Bind(Add<Album>(mainPanel, collection.album));
            // Only these three Album settings are set. The rest keep the Settings type's
            // initializers.
            album.settings = new Album.Settings { itemsPerPages = 4, itemShowDelay = 0.1f, itemShowDuration = 0.3f };
            album.pageTxt = Text(album.transform, "pageTxt");
            album.prevPageButton = Button(album.transform, "prevPageButton", album.PrevPageButtonClicked);
            album.nextPageButton = Button(album.transform, "nextPageButton", album.NextPageButtonClicked);
            album.book = Add<Book>(album.transform, "book");
            album.book.OnFlip.AddListener(album.PageFlipped);
            // AutoFlip sits on the book's object and is given the book explicitly.
            album.autoFlip = album.book.gameObject.AddComponent<AutoFlip>();
            album.autoFlip.book = album.book;
            album.itemParent = Child(album.book.transform, "items");
            // Only one set of itemsPerPages slots is built: with 4, that is albumItem1 to
            // albumItem4, made hidden.
            for (int i = 0; i < album.settings.itemsPerPages; i++)
            {
                // A C# for loop shares one i across iterations, so the copy gives each click its
                // own index, 0 to 3, instead of the final 4.
                int index = i;
                AlbumItem albumItem = Add<AlbumItem>(album.itemParent.transform, "albumItem" + (i + 1), false);
                albumItem.slotImage = Add<Image>(albumItem.transform, "slot");
                albumItem.slotText = Text(albumItem.slotImage.transform, "slotTxt");
                // The picture is a button, and its Image becomes contentImage.
                albumItem.contentImage = Button(albumItem.transform, "picture", () => album.AlbumItemClicked(index)).image;
                albumItem.contentText = Text(albumItem.contentImage.transform, "pictureTxt");
                album.albumItems.Add(albumItem);
            }
            MenuButtons(mainPanel, collection.showTreasureButton, collection.backButton);

            Transform treasurePanel = Panel(menu, collection.tresurePanel);
            SpeechManager speechManager = Bind(Add<SpeechManager>(treasurePanel, "speech"));
            speechManager.particlePoint = Child(speechManager.transform, "particlePoint").transform;
            speechManager.settings.selectedSequence = "treasure";
            // A single sequence named treasure, which the line above also makes the selected one.
            SpeechManager.SequenceSet sequence = new SpeechManager.SequenceSet { description = "treasure", defaultStepDelay = 2f };
            speechManager.settings.sequenceSets.Add(sequence);
            // One line each for Athena and Dionysus, between the Sphinx's two.
            foreach (string character in new[] { "sphinx", "athena", "dionysus", "sphinx" })
            {
                // On a null result, a hidden parent, a speech bubble and a speech set are made for
                // the character. If the second sphinx pass gets back the set made on the first, no
                // new objects are made for it.
                SpeechManager.SpeechSet speechSet = speechManager.settings.ReturnSpeechSet(character);
                if (speechSet == null)
                {
                    GameObject characterParent = Child(speechManager.transform, character, false);
                    speechManager.settings.characterSets.Add(new SpeechManager.CharacterSet { description = character, characterParent = characterParent, speechBubble = Text(characterParent.transform, "speechBubble") });
                    speechSet = new SpeechManager.SpeechSet { description = character };
                    speechManager.settings.speechSets.Add(speechSet);
                }
                // The key number is the character's step count plus one, so a second sphinx step
                // becomes speech-sphinx-2 while athena's is speech-athena-1.
                speechSet.speechSteps.Add(new SpeechManager.SpeechStep { localizationKey = "speech-" + character + "-" + (speechSet.speechSteps.Count + 1) });
                // The sequence gets four steps in this order, each naming one character.
                sequence.sequenceSteps.Add(new SpeechManager.SequenceStep { speechs = { character } });
            }
            MenuButtons(treasurePanel, collection.exitTreasureButton);
        }

        static GameObject Child(Transform parent, string name, bool active = true)
        {
            // A plain name in Transform.Find matches direct children only. A found child comes
            // back untouched, with its active state kept, so the active argument applies only to
            // new objects. A null parent always makes a new root object.
            Transform found = parent == null ? null : parent.Find(name);
            if (found != null)
            {
                return found.gameObject;
            }

            GameObject child = new GameObject(name);
            // With worldPositionStays false, the child keeps its local position, rotation and
            // scale as made.
            child.transform.SetParent(parent, false);
            child.SetActive(active);
            return child;
        }

        static T Add<T>(Transform parent, string name, bool active = true) where T : Component
        {
            // On a found child this adds another T beside any already there. Panel and Button
            // check first for that reason.
            return Child(parent, name, active).AddComponent<T>();
        }

        static TextMeshProUGUI Text(Transform parent, string name, bool active = true)
        {
            return Add<TextMeshProUGUI>(parent, name, active);
        }

        static T Bind<T>(T component, string identifier = "") where T : Component
        {
            // Each call adds a new binding holding just this one component. The default identifier
            // is the empty string.
            ZenjectBinding binding = component.gameObject.AddComponent<ZenjectBinding>();
            binding.Components = new Component[] { component };
            binding.Identifier = identifier;
            return component;
        }

        /// <summary>
        /// A panel, inactive until the game opens it.
        /// </summary>
        static Transform Panel(Transform parent, string name)
        {
            // An existing panel keeps its active state and gets no second MenuPanel.
            GameObject panel = Child(parent, name, false);
            if (panel.GetComponent<MenuPanel>() == null)
            {
                panel.AddComponent<MenuPanel>();
            }
            return panel.transform;
        }

        /// <summary>
        /// A button with its image; a button that already exists (a shared panel) keeps its one
        /// listener.
        /// </summary>
        static Button Button(Transform parent, string name, UnityAction onClick)
        {
            GameObject buttonObject = Child(parent, name);
            Button button = buttonObject.GetComponent<Button>();
            if (button == null)
            {
                button = buttonObject.AddComponent<Button>();
                // The new Image is set as the button's image, which it uses as its target graphic.
                button.image = buttonObject.AddComponent<Image>();
                // A button that already exists keeps its first listener, and this onClick is
                // dropped.
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        /// <summary>
        /// Menu buttons send their own name, which the states compare with their settings.
        /// </summary>
        static void MenuButtons(Transform panel, params string[] names)
        {
            foreach (string name in names)
            {
                // A foreach variable is fresh in each iteration, so each button sends its own
                // name.
                Button(panel, name, () => menuEvents.ButtonClicked(name));
            }
        }

        static ScrollGUI Scroll(Transform parent, string name, GameObject callbackTarget)
        {
            ScrollGUI scrollGUI = Add<ScrollGUI>(parent, name);
            // Fixed timings; the content is a hidden Image child named scroll.
            scrollGUI.settings = new ScrollGUI.Settings { startDelay = 0.2f, duration = 0.3f };
            scrollGUI.content = Add<Image>(scrollGUI.transform, "scroll", false).gameObject;
            scrollGUI.callbackTarget = callbackTarget;
            return scrollGUI;
        }
    }
}

/*
 * Runs the collection screen. On entry it opens the main panel and shows the treasure button only
 * when every level of the active user is completed. It also prepares the album. The treasure
 * button swaps the main panel for the treasure panel and starts the SpeechManager sequence; that
 * panel's exit button stays hidden until the sequence reports back through the
 * "TreasureSpeechCompleted" player event. Clicking an album item closes the active panel and fades
 * in that item's background. UI items are looked up once by the names in Settings and cached in
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RalroLix.Helpers;
using System.Linq;
using Zenject;
using System;

namespace RalroLix.Sphinx
{
    public class SceneStateCollection : SceneStateAny
    {
        /// <summary>
        /// Set by the constructor; InitMainPanelItems searches the panel for it only if this is
        /// still null.
        /// </summary>
        private Album album;
        private Button backButton;
        private Transform showTreasureButton;
        private Transform exitTreasureButton;
        private TextMeshProUGUI teamNameTxt;
        private Settings settings;
        private AudioManager audioManager;
        private GameManager gameManager;
        private LoginManager loginManager;
        private ContentManager contentManager;
        private LevelManager levelManager;
        private BackgroundManager backgroundManager;
        private SpeechManager speechManager;

        [Inject]
        public SceneStateCollection(
            Settings settings,
            AudioManager audioManager,
            GameManager gameManager,
            LoginManager loginManager,
            ContentManager contentManager,
            LevelManager levelManager,
            Album album,
            BackgroundManager backgroundManager,
            SpeechManager speechManager
            )
        {
            this.settings = settings;
            this.audioManager = audioManager;
            this.gameManager = gameManager;
            this.loginManager = loginManager;
            this.contentManager = contentManager;
            this.levelManager = levelManager;
            this.album = album;
            this.backgroundManager = backgroundManager;
            this.speechManager = speechManager;
        }

        #region Settings

        /// <summary>
        /// Each string names a panel or item for lookup, and the button names are also the
        /// descriptions ReturnMenuEventMethod compares against.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public string mainPanel;
            public string teamNameTxt;
            public string album;
            public string backButton;
            public string showTreasureButton;
            public string tresurePanel;
            public string exitTreasureButton;
        }

        #endregion

        public override void OnStateEnter()
        {
            stateManager.SwitchState(GameState.menu);
            // Must run before the next lines, because showTreasureButton and exitTreasureButton
            // are resolved only there.
            InitMainPanelItems();
            menuManager.ActivatePanel(settings.mainPanel, true, true);
            // Example: 6 levels with 6 completed shows the button; 5 of 6 hides it.
            showTreasureButton.gameObject.SetActive(AlbumCompleted());
            album.InitAlbum();

            // The flag is cleared right after use, so the treasure panel opens on its own only
            // once per setting of the flag.
            if (backgroundManager.completedCollectionForFirstTime)
            {
                ShowTreasureButtonClicked();
                backgroundManager.completedCollectionForFirstTime = false;
            }

        }

        private void ShowAlbum()
        {
            SetButtonList(new System.Collections.Generic.List<Button> { backButton });
            ActivateButton(backButton, true);
        }

        public void ShowTreasureButtonClicked()
        {
            // The main panel is closed first so only the treasure panel is showing.
            menuManager.ClosePanel(settings.mainPanel);
            menuManager.ActivatePanel(settings.tresurePanel, false, true);
            // Hidden until the speech sequence finishes and TreasureSpeechCompleted turns it back
            // on.
            exitTreasureButton.gameObject.SetActive(false);
            // Init must come before StartSequence: it zeroes the step counter and the
            // per-character counters, so reopening the treasure replays the sequence from its
            // first step.
            speechManager.Init();
            speechManager.StartSequence();
        }

        public void ExitTreasureButtonClicked()
        {
            menuManager.ClosePanel(settings.tresurePanel);
            // Returns to the main panel; the treasure button keeps the visibility OnStateEnter
            // gave it.
            menuManager.ActivatePanel(settings.mainPanel, false, true);
        }

        public void BackButtonClicked()
        {
            ChangeSceneState(SceneStates.levelSelection);
        }

        public override void PlayerEvents(string eventDescription, params object[] values)
        {
            if (settings.debugOn)
            {
                // Logs only the first value, and only when one is present and not null.
                Debug.Log(eventDescription + " "+ (values != null && values.Length > 0 && values[0] != null? values[0].ToString() : string.Empty));
            }

            switch (eventDescription)
            {
                case "AlbumItemClicked":
                    // Expects values[0] to be an AlbumItem; the cast throws for any other type,
                    // and indexing throws when no value is passed.
                    AlbumItemClicked((AlbumItem)values[0]);
                    break;
                case "TreasureSpeechCompleted":
                    // Raised by SpeechManager when its sequence ends.
                    TreasureSpeechCompleted();
                    break;
                default:
                    // Unknown event names are logged as warnings, not thrown.
                    Debug.LogWarning("PlayerEvent: " + eventDescription + " not exist");
                    break;
            }
        }

        private void AlbumItemClicked(AlbumItem albumItem)
        {
            // A null item is ignored.
            if (albumItem != null)
            {
                menuManager.CloseActivePanel();
                // The item's background id selects what BackgroundManager shows before it fades
                // in.
                backgroundManager.ResetBackground(albumItem.backgroundItem.id, false);
                backgroundManager.FadeInBackground();
            }
        }

        private void TreasureSpeechCompleted()
        {
            exitTreasureButton.gameObject.SetActive(true);
        }

        private void BackToCollectionButton()
        {
            backgroundManager.ShowBackground(false);
            menuManager.ActivatePanel(settings.mainPanel, false, false);
        }

        private bool AlbumCompleted()
        {
            // Counts the levels whose status text contains the completed name and compares that
            // with the total; with no levels at all, 0 equals 0 and the album counts as completed.
            return loginManager.activeUserData.levels.Where(Item => Item.status.Contains(LevelStatus.completed.ToString())).Count() 
                == loginManager.activeUserData.levels.Count;
        }

        #region MenuEvents

        private void InitMainPanelItems()
        {
            // Each item is looked up only while its field is null, so the search runs on the first
            // entry and later entries reuse the cached references.
            if (backButton == null)
            {
                backButton = menuManager.ReturnMenuPanelItemComponent<Button>(backButton, settings.mainPanel, settings.backButton);
            }

            if (album == null)
            {
                album = menuManager.ReturnMenuPanelItemComponent<Album>(album, settings.mainPanel, settings.album);
            }

            if (showTreasureButton == null)
            {
                showTreasureButton = menuManager.ReturnMenuPanelItemComponent<Transform>(showTreasureButton, settings.mainPanel, settings.showTreasureButton);
            }

            if (exitTreasureButton == null)
            {
                // The exit button is on the treasure panel, so it is looked up there rather than
                // on the main panel.
                exitTreasureButton = menuManager.ReturnMenuPanelItemComponent<Transform>(exitTreasureButton, settings.tresurePanel, settings.exitTreasureButton);
            }

            // Hidden on every entry, whether or not it was just looked up.
            exitTreasureButton.gameObject.SetActive(false);
        }

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);
            // Resetting the page index makes the album open on its first page next time.
            album.activePageIndex = 0;
            menuManager.DeActivatePanel(settings.mainPanel);
        }

        protected override SceneStateAny.MenuEvent ReturnMenuEventMethod(string description)
        {
            if (settings.debugOn)
            {
                Debug.Log(description + " menu event");
            }

            MenuEvent eventMethod = null;

            // Checked in order: show treasure, exit treasure, back. The first setting equal to the
            // description wins, and no match returns null.
            if (description == settings.showTreasureButton)
            {
                eventMethod = ShowTreasureButtonClicked;
            }
            else if (description == settings.exitTreasureButton)
            {
                eventMethod = ExitTreasureButtonClicked;
            }
            else if (description == settings.backButton)
            {
                eventMethod = BackButtonClicked;
            }

            return eventMethod;
        }

        /// <summary>
        /// The collection state handles no string, index or int events.
        /// </summary>
        protected override SceneStateAny.MenuEventString ReturnMenuEventStringMethod(string description)
        {
            return null;
        }

        protected override SceneStateAny.MenuEvent ReturnMenuEventIndexMethod(int index)
        {
            return null;
        }

        protected override SceneStateAny.MenuEventInt ReturnMenuEventIntMethod(int parameter)
        {
            return null;
        }

        #endregion

    }
}

/*
 * Acts as the startup state: on entry it copies the timer switch, loads saved volume settings or
 * creates and saves defaults, and then moves straight on to the login or intro state. Loading
 * happens before the state change, so the next state already sees the restored volumes. It handles
 * no menu events, and every lookup returns null.
 */
using Zenject;
using RalroLix.Helpers;
using System.Collections.Generic;

namespace RalroLix.Sphinx
{
    public class SceneStateInit : SceneStateAny
    {
        private TimerSettings timerSettings;
        private Timer timer;
        private ContentManager contentManager;
        private SaveUtillity saveUtillity;
        private GameSavedSettings gameSavedSettings;
        private AudioManager audioManager;

        [Inject]
        public void Construct(
            TimerSettings timerSettings,
            Timer timer,
            ContentManager contentManager,
            SaveUtillity saveUtillity,
            GameSavedSettings gameSavedSettings,
            AudioManager audioManager)
        {
            this.timerSettings = timerSettings;
            this.timer = timer;
            this.contentManager = contentManager;
            this.saveUtillity = saveUtillity;
            this.gameSavedSettings = gameSavedSettings;
            this.audioManager = audioManager;
        }


        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // Copies the configured switch onto the shared Timer.
            timer.timerOn = timerSettings.timerOn;
            LoadGameSettings();
            // Chooses login when the login manager is enabled, otherwise the intro state.
            ChangeSceneState(gameSettings.gameManagerSettings.useLoginManager ? SceneStates.login : SceneStates.intro);
        }

        private void LoadGameSettings()
        {
            // Passes whatever Load returns straight in, then checks settingsDictionaries for null
            // to choose between creating defaults and restoring saved values.
            gameSavedSettings.LoadSettingsDictionaries(
                saveUtillity.Load<GameSavedSettings.SettingsDictionaries>(SaveFileType.settings, gameSettings.gameManagerSettings.debugOn)
                );

            if (gameSavedSettings.settingsDictionaries == null)
            {
                // Builds empty float and int dictionaries, seeds the two volumes from the current
                // sound settings and saves them, so the next start takes the restore branch.
                gameSavedSettings.LoadSettingsDictionaries(new GameSavedSettings.SettingsDictionaries(
                    new Dictionary<string, float>(),
                    new Dictionary<string, int>()
                    ));

                // These two keys are the ones the else branch reads back.
                gameSavedSettings.settingsDictionaries.settingsFloat.Add("music-volume", helpersSettings.soundSettings.musicVolume);
                gameSavedSettings.settingsDictionaries.settingsFloat.Add("sfx-volume", helpersSettings.soundSettings.effectsVolume);

                saveUtillity.Save(gameSavedSettings.settingsDictionaries, SaveFileType.settings, gameSettings.gameManagerSettings.debugOn);
            }
            else
            {
                gameSavedSettings.LoadSettingsDictionaries(gameSavedSettings.settingsDictionaries);
                // Saved values first overwrite the sound settings; then the same values are pushed
                // to the music and effect sources, so playback matches at once.
                helpersSettings.soundSettings.musicVolume = gameSavedSettings.ReturnSettingFloat("music-volume");
                helpersSettings.soundSettings.effectsVolume = gameSavedSettings.ReturnSettingFloat("sfx-volume");

                audioManager.SetVolume(audioManager.musicSource, helpersSettings.soundSettings.musicVolume);
                audioManager.SetVolume(audioManager.effectSource, helpersSettings.soundSettings.effectsVolume);
            }          
        }

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);
        }

        /// <summary>
        /// No menu events are handled in this state.
        /// </summary>
        protected override SceneStateAny.MenuEvent ReturnMenuEventMethod(string description)
        {
            return null;
        }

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
    }
}

/*
 * Wires the game scene: it binds helper and manager singletons, binds each nested Settings object
 * to the exact instance held by the injected HelpersSettings and GameSettings, and binds prefab
 * factories. InstallBindings reads both injected settings fields, so they must be filled before it
 * runs; GameSettingsInstaller binds both types.
 */
using System;
using RalroLix.Helpers;
using UnityEngine;
using Zenject;

namespace RalroLix.Sphinx
{
    public class GameInstaller : MonoInstaller<GameInstaller>
    {
        public GameInstaller()
        {
            
        }

        /// <summary>
        /// Both fields are filled by injection and read throughout InstallBindings.
        /// </summary>
        [Inject] GameSettings gameSettings;
        [Inject] HelpersSettings helpersSettings;

        public override void InstallBindings()
        {
            InstallHelpers();
            InstallManagers();
            InstallSettings();
            InstallFactories();
        }

        void InstallHelpers()
        {
            // BindInterfacesAndSelfTo with AsSingle gives one instance that can be resolved under
            // its class and all of its interfaces.
            Container.BindInterfacesAndSelfTo<StateManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DataManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<Localization>().AsSingle();
            Container.BindInterfacesAndSelfTo<GameInfo>().AsSingle();

            // FromInstance binds the object stored in the asset itself, so inspector edits reach
            // every consumer of that Settings type.
            Container.Bind<TimerSettings>().FromInstance(helpersSettings.timerSettings);
            Container.Bind<SoundSettings>().FromInstance(helpersSettings.soundSettings);
            Container.Bind<DataManager.Settings>().FromInstance(helpersSettings.dataSettings);
            Container.Bind<GameInfo.Settings>().FromInstance(helpersSettings.gameInfoSettings);
            Container.Bind<MenuManager.Settings>().FromInstance(helpersSettings.menuSettings);
            Container.Bind<UISelectorInstaller.Settings>().FromInstance(helpersSettings.uISelectorSettings);
            Container.Bind<FxManager.Settings>().FromInstance(helpersSettings.fxManagerSettings);
            Container.Bind<PopUpManager.Settings>().FromInstance(helpersSettings.popupManagerSettings);
            Container.Bind<PlayerGUI.Settings>().FromInstance(helpersSettings.playerGUISettings);

            // Bound after the settings block, though the container resolves dependencies lazily,
            // so the order of these calls does not matter.
            Container.BindInterfacesAndSelfTo<PopUpManager>().AsSingle();
        }

        void InstallManagers()
        {
            Container.BindInterfacesAndSelfTo<ContentManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<GameManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<LoginManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SaveUtillity>().AsSingle();
        }

        void InstallSettings()
        {
            Container.Bind<ContentManager.Settings>().FromInstance(gameSettings.contentManagerSettings);
            Container.Bind<GameManager.Settings>().FromInstance(gameSettings.gameManagerSettings);
            Container.Bind<LoginManager.Settings>().FromInstance(gameSettings.loginManagerSettings);
            Container.Bind<SaveUtillity.Settings>().FromInstance(gameSettings.saveUtilitySettings);
            Container.Bind<PlayManager.Settings>().FromInstance(gameSettings.playManagerSettings);
            Container.Bind<QuestionGUI.Settings>().FromInstance(gameSettings.questionGUISettings);
            Container.Bind<AnswerGUI.Settings>().FromInstance(gameSettings.answerGUISettings);
            Container.Bind<LevelGUI.Settings>().FromInstance(gameSettings.levelGUISettings);
            Container.Bind<HelperManager.Settings>().FromInstance(gameSettings.helperManagerSettings);
            Container.Bind<LevelManager.Settings>().FromInstance(gameSettings.levelManagerSettings);
        }

        /// <summary>
        /// Each factory's Create instantiates a fresh copy of the given prefab and returns that
        /// component. The prefabs come from the fxManager, popupManager and answerGUI settings.
        /// </summary>
        void InstallFactories()
        {
            Container.BindFactory<FxItem, FxItem.Factory>().FromComponentInNewPrefab(helpersSettings.fxManagerSettings.fxPrefab);

            Container
                .BindFactory<CollectiblePopUp, CollectiblePopUp.Factory>()
                .FromComponentInNewPrefab(helpersSettings.popupManagerSettings.popUpPrefab);

            Container
                .BindFactory<ParticleTarget, ParticleTarget.Factory>()
                .FromComponentInNewPrefab(gameSettings.answerGUISettings.timerParticlePrefab);
        }
    }

    /// <summary>
    /// Serializable grouping that lets one installer asset field hold every game-side Settings
    /// object for editing in the inspector.
    /// </summary>
    [Serializable]
    public class GameSettings
    {
        public ContentManager.Settings contentManagerSettings;
        public GameManager.Settings gameManagerSettings;
        public LoginManager.Settings loginManagerSettings;
        public SaveUtillity.Settings saveUtilitySettings;
        public PlayManager.Settings playManagerSettings;
        public QuestionGUI.Settings questionGUISettings;
        public AnswerGUI.Settings answerGUISettings;
        public LevelGUI.Settings levelGUISettings;
        public HelperManager.Settings helperManagerSettings;
        public LevelManager.Settings levelManagerSettings;

        public GameSettings()
        {
            
        }
    }
}

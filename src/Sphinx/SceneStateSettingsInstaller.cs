/*
 * Asset installer holding one Settings object for the scene state manager and one for each state
 * class, edited in the inspector. InstallBindings binds each as an instance of its own Settings
 * type, so the manager and states receive the exact objects stored in this asset. Its field list
 * matches the state bindings in SceneStateInstaller except SceneStateInit, which has no Settings
 * entry here.
 */
using RalroLix.Helpers;
using UnityEngine;
using Zenject;

namespace RalroLix.Sphinx
{
    [CreateAssetMenu(fileName = "SceneStateSettingsInstaller", menuName = "Installers/Sphinx/SceneStateSettingsInstaller")]
    public class SceneStateSettingsInstaller : ScriptableObjectInstaller<SceneStateSettingsInstaller>
    {
        public SceneStateManager.Settings sceneStateManagerSettings;
        public SceneStateLogin.Settings sceneStateLoginSettings;
        public SceneStateIntro.Settings sceneStateIntroSettings;
        public SceneStateLevelSelection.Settings sceneStateLevelSelectionSettings;
        public SceneStatePlay.Settings sceneStatePlaySettings;
        public SceneStateOptions.Settings sceneStateOptionsSettings;
        public SceneStateResults.Settings sceneStateResultsSettings;
        public SceneStateCollection.Settings sceneStateCollectionSettings;

        public override void InstallBindings()
        {
            Container.BindInstance<SceneStateManager.Settings>(sceneStateManagerSettings);
            Container.BindInstance<SceneStateLogin.Settings>(sceneStateLoginSettings);
            Container.BindInstance<SceneStateIntro.Settings>(sceneStateIntroSettings);
            Container.BindInstance<SceneStateLevelSelection.Settings>(sceneStateLevelSelectionSettings);
            Container.BindInstance<SceneStatePlay.Settings>(sceneStatePlaySettings);
            Container.BindInstance<SceneStateOptions.Settings>(sceneStateOptionsSettings);
            Container.BindInstance<SceneStateResults.Settings>(sceneStateResultsSettings);
            Container.BindInstance<SceneStateCollection.Settings>(sceneStateCollectionSettings);
        }
    }
}

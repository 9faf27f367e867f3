/*
 * Binds the scene state manager and each scene state class. Every state is a single shared
 * instance, resolvable only by its concrete type.
 */
using RalroLix.Helpers;
using UnityEngine;
using Zenject;

namespace RalroLix.Sphinx
{
    public class SceneStateInstaller : MonoInstaller
    {
        public SceneStateInstaller()
        {
            
        }

        public override void InstallBindings()
        {
            InstallManager();
            InstallStates();
        }

        void InstallManager()
        {
            // Bound with interfaces as well, so the container can reach the manager through any
            // interface it implements.
            Container.BindInterfacesAndSelfTo<SceneStateManager>().AsSingle();
        }

        void InstallStates()
        {
            Container.Bind<SceneStateInit>().AsSingle();
            Container.Bind<SceneStateIntro>().AsSingle();
            Container.Bind<SceneStateLogin>().AsSingle();
            Container.Bind<SceneStateLevelSelection>().AsSingle();
            Container.Bind<SceneStatePlay>().AsSingle();
            Container.Bind<SceneStateOptions>().AsSingle();
            Container.Bind<SceneStateResults>().AsSingle();
            Container.Bind<SceneStateCollection>().AsSingle();
        }
    }
}

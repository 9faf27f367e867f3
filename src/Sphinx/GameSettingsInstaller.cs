/*
 * Asset installer that binds its two inspector-filled settings containers as instances, which lets
 * GameInstaller receive them through injection.
 */
using RalroLix.Helpers;
using UnityEngine;
using Zenject;

namespace RalroLix.Sphinx
{
    [CreateAssetMenu(fileName = "GameSettingsInstaller", menuName = "Installers/Sphinx/GameSettingsInstaller")]
    public class GameSettingsInstaller : ScriptableObjectInstaller<GameSettingsInstaller>
    {
        public HelpersSettings helpersSettings;
        public GameSettings gameSettings;

        public override void InstallBindings()
        {
            Container.BindInstance<HelpersSettings>(helpersSettings);
            Container.BindInstance<GameSettings>(gameSettings);
        }
    }
}

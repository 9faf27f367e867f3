/*
 * Defines a settings installer asset that can be created from the Installers menu; its
 * InstallBindings adds no bindings to the container.
 */
using RalroLix.Helpers;
using UnityEngine;
using Zenject;

namespace RalroLix.Client
{
    [CreateAssetMenu(fileName = "ProjectSettingsInstaller", menuName = "Installers/ProjectSettingsInstaller")]
    public class ProjectSettingsInstaller : ScriptableObjectInstaller<ProjectSettingsInstaller>
    {
        public override void InstallBindings()
        {
            
        }
    }
}

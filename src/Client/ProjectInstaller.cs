/*
 * Registers ReportManager as one shared instance, resolvable under its own type and every
 * interface it implements.
 */
using RalroLix.Helpers;
using UnityEngine;
using Zenject;

namespace RalroLix.Client
{
    public class ProjectInstaller : MonoInstaller<ProjectInstaller>
    {
        public ProjectInstaller()
        {
            
        }

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<ReportManager>().AsSingle();
        }
    }
}

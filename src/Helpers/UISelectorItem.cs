using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    public class UISelectorItem : MonoBehaviour
    {
        /// <summary>
        /// Create works only once this factory is bound, as UISelectorInstaller.InstallBindings
        /// does.
        /// </summary>
        public class Factory : PlaceholderFactory<UISelectorItem>
        {
        }
    }
}

using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// A running effect, created from the fx prefab by FxManager and named after the effect.
    /// </summary>
    public class FxItem : MonoBehaviour
    {
        public class Factory : PlaceholderFactory<FxItem>
        {
        }
    }
}

using UnityEngine;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Marks a GameObject under the MenuManager as a panel; the panel is addressed by its
    /// GameObject name.
    /// </summary>
    public class MenuPanel : MonoBehaviour
    {
    }
}

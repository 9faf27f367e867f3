using UnityEngine;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Marks an empty child made by PlaceHolderParent.
    /// </summary>
    public class PlaceHolderChild : MonoBehaviour
    {
    }
}

using UnityEngine;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Creates and removes the empty children that keep a dragged item's place in the layout.
    /// </summary>
    public class PlaceHolderParent : MonoBehaviour
    {
        public PlaceHolderChild CreateAndReturnChild()
        {
            GameObject child = new GameObject("placeHolder");
            child.transform.SetParent(transform, false);
            return child.AddComponent<PlaceHolderChild>();
        }

        public void RemoveChild(PlaceHolderChild child)
        {
            Destroy(child.gameObject);
        }
    }
}

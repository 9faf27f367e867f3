using System;
using System.Collections;
using UnityEngine;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Decides what a drop does: the zone keeps the item, which can be dragged on only when the
    /// zone allows it.
    /// </summary>
    public class DropZoneManager : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
        }

        public Settings settings = new Settings();

        public void ItemDroppedInZone(DragHandler dragHandler, DropZone dropZone, bool canDrag)
        {
            dragHandler.SetParentZone(dropZone, false);

            // The drop comes before the handler's OnEndDrag, which does nothing for an inactive
            // handler, so a locking zone locks the item only once the drag has ended.
            if (!canDrag)
                StartCoroutine(LockAfterDrag(dragHandler));

            if (settings.debugOn)
                Debug.Log(dragHandler.gameObject.name + " dropped in " + dropZone.gameObject.name + (canDrag ? "" : ", locked"));
        }

        IEnumerator LockAfterDrag(DragHandler dragHandler)
        {
            yield return null;
            dragHandler.active = false;
        }
    }
}

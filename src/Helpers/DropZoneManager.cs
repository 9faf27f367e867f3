using System;
using UnityEngine;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Decides what a drop does: a zone that takes drops keeps the item, which can be dragged on
    /// only when the zone allows it; otherwise the item goes back to where it started.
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
            if (!dropZone.settings.canDrop)
            {
                dragHandler.ReturnToStartParent();
                return;
            }

            dragHandler.SetParentZone(dropZone, false);
            dragHandler.active = canDrag;

            if (settings.debugOn)
                Debug.Log(dragHandler.gameObject.name + " dropped in " + dropZone.gameObject.name + (canDrag ? "" : ", locked"));
        }
    }
}

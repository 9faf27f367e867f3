using System;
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
            dragHandler.active = canDrag;

            if (settings.debugOn)
                Debug.Log(dragHandler.gameObject.name + " dropped in " + dropZone.gameObject.name + (canDrag ? "" : ", locked"));
        }
    }
}

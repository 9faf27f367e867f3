/*
 * Drop target that passes accepted drops to a DropZoneManager. Init sets its manager, id, type and
 * Settings. OnDrop checks canDrop, finds the DragHandler on the dragged object, and hands it, this
 * zone and canDrag to ItemDroppedInZone.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RalroLix.Helpers

{
    public class DropZone : MonoBehaviour, IDropHandler
    {
        public DropZoneManager dropZoneManager;
        public int id;
        public ZoneType zoneType;
        public bool active;
        public DragHandler childDragHandler;
        public Settings settings = new Settings();
        
        [Serializable]
        public class Settings
        {
            public bool canDrop;
            public bool canDrag;

            public Settings ()
            {}
            public Settings(bool canDrop, bool canDrag)
            {
                this.canDrop = canDrop;
                this.canDrag = canDrag;
            }
        }
        public void Init(DropZoneManager dropZoneManager, int id, ZoneType zoneType, Settings settings)
        {
            this.dropZoneManager = dropZoneManager;
            this.id = id;
            this.zoneType = zoneType;
            this.settings = settings;
        }
        
        public void OnDrop(PointerEventData eventData)
        {
            Debug.Log(gameObject.name + " OnDropZone");
            if (!settings.canDrop) return;
            
            // GetComponentInChildren also searches the dragged object itself. A missing manager,
            // no handler, or a handler whose active flag is false means the drop is ignored.
            var dragHandler = eventData.pointerDrag.GetComponentInChildren<DragHandler>();
            
            if (dropZoneManager != null && dragHandler != null && dragHandler.active)
            {
                if (dropZoneManager != null && dropZoneManager.settings.debugOn)
                    Debug.Log(dragHandler.gameObject.name + " OnDrop " + gameObject.name);
                
                dropZoneManager.ItemDroppedInZone(dragHandler, this, settings.canDrag);
            }
        }
    }
}

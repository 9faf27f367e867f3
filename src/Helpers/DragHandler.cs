/*
 * Lets a UI image be dragged between DropZones and sent back to where it started. Awake and Start
 * fill in missing references, and Init sets the sprite and identity but leaves the handler
 * inactive. OnBeginDrag remembers the item's place, can leave a placeholder, and lifts it under
 * rootTransform. OnDrag follows the pointer, and OnEndDrag notifies the reporter and may snap the
 * item back. Whether the item's parent is still rootTransform or startParent at the end decides if
 * a return happens.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Handles click and drag actions on UI image
    /// Requires script on GameObject that has CanvasGroup and Parent with DropZone comp.
    /// Works with DropZone, DragHandler is child of DropZone GameObject
    /// </summary>
    
    public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class Settings
        {
            public bool preserveAspect;                                     // preserve image aspect
            public bool setNativeSize;                                      // apply native size to image
            public bool useImageSizeModifier;                               // use image size to control drag and drop size
            public bool autoReturnToStartParent;                            // auto return to start parent after dragging
            public bool keepEmptySpaceWhileDragging;                        // set an empty space that is the same size as drag gameObject
            public bool keepEmptySpaceAfterDropping;                        // set an empty space that is the same size as drag gameObject
            public GameObject emptyPrefab;                                  // placeHolder prefab
        }
        
        public Settings settings = new Settings();                              
        public GameObject reporter;                                              // gameObject to report messages. If empty, dragHandler is reporter
        public Transform startParent;                                            // start parent for transform
        public Transform rootTransform;                                          // transform while dragging
        public Image image;                                                      // image of drag 
        public CanvasGroup canvasGroup;                                          // canvasGroup for group
        public Camera customCamera;
        public int id;                                                           // unique identifier 
        public ZoneType zoneType;
        public bool active;                                               // no interaction if false
        public DropZone parentZone;
        private int siblingIndex;                                                // reset with this sibling index
        private PlaceHolderParent placeHolderParent;                             // start parent for empty gameObject       
        private PlaceHolderChild emptyPlaceHolder;                               // reset with this empty game object
        
        
        private void Awake()
        {
            CheckReferences();
        }

        private void Start()
        {
            // Only fills what the Inspector, Init or SetParentZone left empty; parentZone stays
            // null if the start parent has no DropZone.
            if (startParent == null)
                startParent = transform.parent;
            
            if (parentZone == null)
                parentZone = startParent.GetComponent<DropZone>();
        }

        /// <summary>
        /// The sprite is set first so preserveAspect and SetNativeSize act on the new image.
        /// </summary>
        public void Init ( int id, Sprite sprite, ZoneType zoneType, Transform rootTransform, Camera customCamera )
        {
            image.sprite = sprite;
            
            if (settings.preserveAspect)
            {
                image.preserveAspect = true;
            }

            if (settings.setNativeSize)
            {
                image.SetNativeSize();
            }
 
            this.id = id;
            this.zoneType = zoneType;
            this.rootTransform = rootTransform;
            this.customCamera = customCamera;
            // The handler ignores drags until something else sets active to true.
            active = false;
        }

        public void SetImageSizeModifier(float imageSizeModifier)
        {
            // Scales the image transform uniformly, e.g. 0.5 halves it; ignored unless
            // useImageSizeModifier is on.
            if (settings.useImageSizeModifier)
                image.gameObject.transform.localScale = Vector3.one * imageSizeModifier;
        }


        public void UpdateImage(Sprite sprite)
        {
            Tools.UpdateImage(image, sprite);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!active) return;
            
            // remember this drag gameObject properties
            siblingIndex = transform.GetSiblingIndex();

            // The placeholder takes the item's sibling index, so a layout keeps a gap where the
            // item was. SendMessage with default options logs an error if nothing on the reporter
            // has a DragHandlerSetPlaceHolder method.
            if (settings.keepEmptySpaceWhileDragging)
            {
                placeHolderParent = startParent.GetComponentInChildren<PlaceHolderParent>();

                if (placeHolderParent != null)
                {
                    emptyPlaceHolder = placeHolderParent.CreateAndReturnChild();
                    emptyPlaceHolder.transform.SetSiblingIndex(siblingIndex);
                    
                    if (reporter != null)
                        reporter . SendMessage ( "DragHandlerSetPlaceHolder", emptyPlaceHolder);
                }
            }
                
            // Reparenting with the world position kept stops the item from jumping. Switching off
            // raycasts lets pointer events reach the DropZone underneath, so its OnDrop fires.
            transform.SetParent(rootTransform, true);
            image.raycastTarget = false;
            canvasGroup.blocksRaycasts = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!active) return;
            Vector3 screenPoint = eventData.position;
            // ScreenToWorldPoint reads z as distance from the camera. A camera at z −10 gives 10,
            // which puts the point on the z 0 plane when the camera faces +z. Camera.main is used
            // when no custom camera is set.
            screenPoint.z = (customCamera != null ? customCamera.transform.position.z : Camera.main.transform.position.z ) * -1;
            transform.position = customCamera != null ? customCamera.ScreenToWorldPoint(screenPoint) : Camera.main.ScreenToWorldPoint(screenPoint);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Debug.Log("OnEndDragHandler "+ gameObject.name);
            if (!active) return;

            // Unity dispatches OnDrop to the zone before this callback, so the reporter hears of
            // the end after any drop handling.
            if (reporter != null) 
                reporter . SendMessage ( "DragHandlerOnEndDrag", eventData );
                        
            // A parent still equal to rootTransform or startParent means no drop moved the item,
            // so it may be sent back; if a drop reparented it elsewhere, it stays there.
            if (transform.parent == rootTransform || transform.parent == startParent)
            {
                if (settings.autoReturnToStartParent)
                {
                    ReturnToStartParent();
                }
            }

            // Raycasts are restored so the item can be grabbed again.
            image.raycastTarget = true;
            canvasGroup.blocksRaycasts = true;
        }
        /// <summary>
        /// The placeholder is removed first so the restored sibling index lands where the gap was;
        /// localPosition zero puts the item at the parent's origin.
        /// </summary>
        public void ReturnToStartParent ()
        {
            if ( emptyPlaceHolder != null && placeHolderParent != null)
                placeHolderParent.RemoveChild(emptyPlaceHolder);
                    
            transform.SetParent(startParent);
            transform.localPosition = Vector2.zero;
            if (settings.setNativeSize)
                image.SetNativeSize();
            transform.SetSiblingIndex(siblingIndex);
        }

        /// <summary>
        /// Links zone and handler both ways, moves the item into the zone without keeping its world
        /// position, and makes the zone the new startParent so later returns come back here. hide
        /// deactivates the whole GameObject.
        /// </summary>
        public void SetParentZone(DropZone parentZone, bool hide)
        {
            this.parentZone = parentZone;
            parentZone.childDragHandler = this;
            transform.SetParent(parentZone.transform, false);
            transform.localPosition = Vector3.zero;
            startParent = parentZone.transform;
            if (settings.setNativeSize)
                image.SetNativeSize();
            if (hide)
                gameObject.SetActive(false);            
        }
        
        /// <summary>
        /// Runs in Awake, before Start. Setting reporter to this GameObject sends SendMessage calls
        /// to its own components.
        /// </summary>
        private void CheckReferences()
        {
            if (image == null)
                image = GetComponentInChildren<Image>();

            if (rootTransform == null)
                rootTransform = transform.root;

            if (reporter == null)
                reporter = gameObject;
        }
    }
}

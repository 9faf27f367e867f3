/*
 * Shows the player's collected backgrounds as a paged book of album slots. InitAlbum computes the
 * page count and shows page 0. SetActivePage then works out the 1-based content ids for that page
 * and starts a coroutine that fills and reveals each slot in turn. The previous and next buttons
 * hide the slots, record the direction in pageSide and start a page-flip animation; PageFlipped
 * then moves the page index one step that way. Both buttons stay disabled from the start of
 * InitAlbum or of a flip until every slot of the new page has been revealed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RalroLix.Helpers;
using System.Linq;
using System;
using UniRx;
using Zenject;

namespace RalroLix.Sphinx
    {
    public class Album : MonoBehaviour
        {
        #region <<---- Scene Settings ---->>
        [Serializable]
        public class Settings
            {
            public bool debugOn;
            /// <summary>
            /// Slots per page; it must be above zero, because CountTotalPages divides by it.
            /// </summary>
            public int itemsPerPages;
            /// <summary>
            /// itemShowDelay is the pause in seconds between revealing consecutive slots;
            /// itemShowDuration is the fade duration passed to each slot's Show.
            /// </summary>
            public float itemShowDelay, itemShowDuration;
            public AudioClip flippingSound;
            }
        public Settings settings = new Settings();


        public GameObject itemParent;
        public List<AlbumItem> albumItems = new List<AlbumItem>();
        public TextMeshProUGUI pageTxt;
        public Button prevPageButton, nextPageButton;
        public Book book;
        public AutoFlip autoFlip;
        public int activePageIndex;
        /// <summary>
        /// Content ids of the shown page, 1-based and one per slot; the entries stay zero when the
        /// page starts past the last background.
        /// </summary>
        public int[] activeContentIds;

        /// <summary>
        /// Direction of the flip in progress. PageFlipped acts only on left or right, and the
        /// direction returns to none once the new page's slots are all shown.
        /// </summary>
        PageSide pageSide;
        /// <summary>
        /// Stays 1 until InitAlbum recounts it from the background list.
        /// </summary>
        int totalPages = 1;
        BackgroundManager backgroundManager;
        ContentManager contentManager;
        LoginManager loginManager;
        SceneStateManager sceneStateManager;
        Localization localization;
        AudioManager audioManager;
        #endregion



        #region <<---- Scene Functions ---->>
        //injected variables
        [Inject]
        public void Construct(BackgroundManager backgroundManager, ContentManager contentManager, LoginManager loginManager, SceneStateManager sceneStateManager, Localization localization, AudioManager audioManager)
            {
            this.backgroundManager = backgroundManager;
            this.contentManager = contentManager;
            this.loginManager = loginManager;
            this.sceneStateManager = sceneStateManager;
            this.localization = localization;
            this.audioManager = audioManager;
            }


        /// <summary>
        /// Must run before paging, because it sets totalPages, which NextPageExists and the page
        /// text read. It also resets the book to its first page, with all slots hidden and both
        /// buttons locked.
        /// </summary>
        public void InitAlbum()
            {
            totalPages = CountTotalPages();

            //turn to first page
            book.currentPage = 0;

            ShowAlbumItems(false);
            SetButtons(false, false);

            SetActivePage(0);
            }


        public int CountTotalPages()
            {
            // Ceiling division of the background count by itemsPerPages. For example, 10
            // backgrounds at 4 per page give 10 / 4 = 2, plus 1 for the remainder of 2, so 3
            // pages; 8 backgrounds give exactly 2.
            return backgroundManager.backgroundItems.Count / settings.itemsPerPages + (backgroundManager.backgroundItems.Count % settings.itemsPerPages > 0 ? 1 : 0);
            }


        public void SetActivePage(int pageIndex)
            {
            activePageIndex = pageIndex;
            activeContentIds = SetActiveContentIds(pageIndex);

            UpdateAlbumItems(activeContentIds);

            UpdatePageText(pageIndex, totalPages);
            }

        int[] SetActiveContentIds(int page)
            {
            int[] ids = new int[4];
            // Ids start at 1, so page 1 with 4 per page covers ids 5 to 8. This reads the
            // activePageIndex field, which SetActivePage assigns before calling here.
            int startId = activePageIndex * settings.itemsPerPages + 1;

            // A page that starts past the last background keeps the array all zeros. On a partly
            // filled page, ids past the end are still written, and UpdateAlbumItemsSeq hides those
            // slots.
            if (startId <= backgroundManager.backgroundItems.Count)
                {
                int counter = 0;
                for (int i = startId; i < startId + settings.itemsPerPages; i++)
                    {
                    ids[counter++] = i;
                    }
                }

            return ids;
            }

        void UpdateAlbumItems(int[] contentIds)
            {
            MainThreadDispatcher.StartCoroutine(UpdateAlbumItemsSeq(contentIds));
            }

        /// <summary>
        /// Fills and reveals the slots one after another, waiting itemShowDelay between them. With
        /// 10 backgrounds, the last page of 4 gets ids 9 to 12; ids 11 and 12 fail hasBackground,
        /// so their slots are hidden.
        /// </summary>
        IEnumerator UpdateAlbumItemsSeq(int[] contentIds)
            {
            for (int i = 0; i < albumItems.Count; i++)
                {
                int id = contentIds[i];

                bool hasBackground = id <= backgroundManager.backgroundItems.Count;
                // A slot is shown only when it has both a background and an entry in the user's
                // level list.
                bool hasContent = loginManager.activeUserData.ReturnLevelById(id) != null;

                //if current collection has more content and background items
                if (hasBackground && hasContent)
                    {
                    // A level whose status string equals incomplete gives an empty slot with its
                    // progress text; any other status shows the filled background. Slots that fail
                    // the check skip Init and are only hidden.
                    albumItems[i].Init(contentManager.ReturnLevelDataByContentId(id),
                                        backgroundManager.ReturnBackgroundById(id),
                                        (loginManager.activeUserData.ReturnLevelById(id).status == LevelStatus.incomplete.ToString() ? 
                                        AlbumItemState.empty : AlbumItemState.filled));
                    }
                albumItems[i].Show(hasBackground && hasContent, settings.itemShowDuration);
                yield return new WaitForSeconds(settings.itemShowDelay);
                }

            // Resetting the direction here means a later PageFlipped call does nothing until
            // another button press. The buttons then re-enable only where a neighbouring page
            // exists.
            pageSide = PageSide.none;
            SetButtons(PrevPageExists(), NextPageExists());
            }


        void ShowAlbumItems(bool enable)
            {
            foreach (AlbumItem item in albumItems)
                {
                if(item != null)
                    item.Show(enable, settings.itemShowDuration);
                }
            }

        public void UpdatePageText(int activePageIndex, int totalPages)
            {
            // Page index 0 of 3 reads as 1, then the localized of word, then 3.
            pageTxt.text = (activePageIndex + 1).ToString() + " " + localization.Txt("of") + " " + totalPages.ToString();
            }


        // Function called when clicked on previous page button
        public void PrevPageButtonClicked()
            {
            //play flipping sound
            if (PrevPageExists())
                {
                PlayFlippingSound();
                // The buttons lock and the slots hide before the flip starts, so the turning page
                // shows no stale slots and no second flip can begin mid-animation.
                SetButtons(false, false);
                pageSide = PageSide.left;
                ShowAlbumItems(false);
                autoFlip.FlipLeftPage();
                }
            }

        // Function called when clicked on next page button
        public void NextPageButtonClicked()
            {
            if (NextPageExists())
                {
                PlayFlippingSound();
                SetButtons(false, false);
                pageSide = PageSide.right;
                ShowAlbumItems(false);
                autoFlip.FlipRightPage();
                }
            }


        /// <summary>
        /// Moves one page in the direction recorded by the last button press, checking the bounds
        /// again first; with pageSide set to none it does nothing.
        /// </summary>
        public void PageFlipped()
            {
            if(pageSide == PageSide.left && PrevPageExists())
                {
                SetActivePage(activePageIndex - 1);
                }
            else if(pageSide == PageSide.right && NextPageExists())
                {
                SetActivePage(activePageIndex + 1);
                }
            }


        void SetButtons(bool interactableLeft, bool interactableRight)
            {
            nextPageButton.interactable = interactableRight;
            prevPageButton.interactable = interactableLeft;
            }
        #endregion


        #region <<---- Local Functions ---->>
        bool PrevPageExists()
            {
            return activePageIndex > 0;
            }

        bool NextPageExists()
            {
            // True while a page after the current one exists. With 3 pages, index 1 gives 3 <= 3
            // (true) and index 2 gives 4 > 3 (false).
            return activePageIndex + 2 <= totalPages;
            }
        #endregion

        #region <<---- Menu Functions ---->>
        public int TotalUnlockedItems()
            {
            // Counts the levels whose status is anything other than incomplete.
            return loginManager.activeUserData.levels.Where(item => item.status != LevelStatus.incomplete.ToString()).ToList().Count;
            }

        public void AlbumItemClicked(int itemIndex)
            {
            if (settings.debugOn)
                Debug.Log("Album item: " + itemIndex + ", clicked");

            // An index at or beyond the slot count is logged as a warning instead of being sent to
            // the scene state.
            AlbumItem albumItem = itemIndex < albumItems.Count ? albumItems[itemIndex] : null;

            if (albumItem != null)
                sceneStateManager.PlayerEvents("AlbumItemClicked", albumItem);
            else
                Debug.LogWarning("Missing albumItem with index: " + itemIndex);
            }


        public void PlayFlippingSound()
            {
            audioManager.PlayEffectImmediately(settings.flippingSound, true);
            }
        #endregion
        }
    }

/*
 * Builds dropdown entries as children of this object and turns a click into a selection plus an
 * int event. AddItems makes and wires one child per settings entry. SelectItem sets selectedItem
 * and the label text. ClearItems destroys the children and forgets the selection. MenuEvents
 * arrives through Construct and must be set before any click.
 */
using System.Collections.Generic;
using RalroLix.Sphinx;
using TMPro;
using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// A list of buttons, one per item, each a child named by its text. A click on item i selects
    /// it and sends i as an int button event.
    /// </summary>
    public class CustomDropdownList : MonoBehaviour
    {
        public TextMeshProUGUI selectedLabel;
        public List<CustomDropdownItem> items = new List<CustomDropdownItem>();
        public CustomDropdownItem selectedItem;

        MenuEvents menuEvents;

        [Inject]
        public void Construct(MenuEvents menuEvents)
        {
            this.menuEvents = menuEvents;
        }

        public void ClearItems()
        {
            foreach (CustomDropdownItem item in items)
            {
                Destroy(item.gameObject);
            }

            items.Clear();
            selectedItem = null;
        }

        public void AddItems(List<CustomDropdownItem.Settings> itemSettings)
        {
            foreach (CustomDropdownItem.Settings settings in itemSettings)
            {
                // The index is read before Add, so it equals the item's position in items. It is
                // copied to a per-iteration local that the click lambda captures: with two items
                // already present, the next item reports 2.
                int index = items.Count;
                GameObject itemObject = new GameObject(settings.text);
                itemObject.transform.SetParent(transform, false);

                CustomDropdownItem item = itemObject.AddComponent<CustomDropdownItem>();
                item.Init(settings);
                item.button.onClick.AddListener(() => ItemClicked(index));
                items.Add(item);
            }
        }

        public void SelectItem(int index)
        {
            // The index must be within items, or the List indexer throws.
            selectedItem = items[index];
            Tools.UpdateText(selectedLabel, selectedItem.settings.text);
        }

        void ItemClicked(int index)
        {
            SelectItem(index);
            menuEvents.ButtonClickedParameterInt(index);
        }
    }
}

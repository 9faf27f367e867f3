/*
 * Each PlayFx creates an FxItem from the injected factory, names it after the effect, parents it
 * to this object and tracks it. ClearFx destroys every tracked item and empties the list.
 * Construct replaces the inline Settings with the injected ones. Repeated names are allowed, and
 * each call adds a new item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Plays named effects as FxItem children of this object until ClearFx removes them.
    /// </summary>
    public class FxManager : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public GameObject fxPrefab;
        }

        public Settings settings = new Settings();

        List<FxItem> fxItems = new List<FxItem>();
        FxItem.Factory fxItemFactory;

        [Inject]
        public void Construct(Settings settings, FxItem.Factory fxItemFactory)
        {
            this.settings = settings;
            this.fxItemFactory = fxItemFactory;
        }

        public void PlayFx(string fxName)
        {
            if (settings.debugOn)
            {
                Debug.Log("PlayFx: " + fxName);
            }

            FxItem fxItem = fxItemFactory.Create();
            fxItem.gameObject.name = fxName;
            // worldPositionStays false keeps the effect's local transform, placing it relative to
            // this object.
            fxItem.transform.SetParent(transform, false);
            fxItems.Add(fxItem);
        }

        public void ClearFx()
        {
            foreach (FxItem fxItem in fxItems)
            {
                Destroy(fxItem.gameObject);
            }

            fxItems.Clear();
        }
    }
}

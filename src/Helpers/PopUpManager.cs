/*
 * Creates a collectible popup from the injected Zenject factory, parents it under a given UI
 * point, shows the collectible type and value on it and returns it to the caller. When the
 * injected settings turn debugging on, each request is logged first.
 */
using System;
using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Creates collectible popups at a point of the UI.
    /// </summary>
    public class PopUpManager
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public GameObject popUpPrefab;
        }

        public Settings settings = new Settings();

        CollectiblePopUp.Factory popUpFactory;

        [Inject]
        public void Construct(Settings settings, CollectiblePopUp.Factory popUpFactory)
        {
            this.settings = settings;
            this.popUpFactory = popUpFactory;
        }

        public CollectiblePopUp CreatePopUpAndReturn(Transform point, CollectibleType collectibleType, int value)
        {
            if (settings.debugOn)
            {
                Debug.Log("PopUp " + collectibleType + ": " + value);
            }

            CollectiblePopUp popUp = popUpFactory.Create();
            // Passing false keeps the popup's local position, rotation and scale, so it is placed
            // relative to point.
            popUp.transform.SetParent(point, false);
            popUp.Show(collectibleType, value);

            return popUp;
        }
    }
}

using TMPro;
using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Shows a signed collectible value in its text, then removes itself after lifeTime seconds.
    /// </summary>
    public class CollectiblePopUp : MonoBehaviour
    {
        public float lifeTime = 1.0f;

        public class Factory : PlaceholderFactory<CollectiblePopUp>
        {
        }

        public void Show(CollectibleType collectibleType, int value)
        {
            gameObject.name = collectibleType.ToString();
            GetComponentInChildren<TextMeshProUGUI>().text = (value > 0 ? "+" : string.Empty) + value;
            Invoke("Remove", lifeTime);
        }

        void Remove()
        {
            Destroy(gameObject);
        }
    }
}

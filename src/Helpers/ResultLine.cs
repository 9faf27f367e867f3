using TMPro;
using UnityEngine;

namespace RalroLix.Helpers
{
    /// <summary>
    /// One labelled value line of the results screen, found by its description.
    /// </summary>
    public class ResultLine : MonoBehaviour
    {
        public string description;
        public TextMeshProUGUI label;
        public TextMeshProUGUI value;

        public void UpdateLineValue(string txt)
        {
            Tools.UpdateText(value, txt);
        }

        public void UpdateLabel(string txt)
        {
            Tools.UpdateText(label, txt);
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}

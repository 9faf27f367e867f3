using UnityEngine;
using Zenject;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class AthenaGUI : HelperGUI
    {
        /// <summary>
        /// The image lifeline's button is shown only if the option is enabled and the question has
        /// a sprite name. Disabled options stay hidden either way.
        /// </summary>
        public void UpdateHelperOptionImage(string spriteName)
        {
            HelperOption helperOption = ReturnHelperOption("image");

            if (helperOption.settings.enable)
            {
                helperOption.ShowButton(!Tools.IsNullOrEmpty(spriteName));
            }
        }
    }
}

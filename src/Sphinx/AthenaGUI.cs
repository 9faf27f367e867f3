using UnityEngine;
using Zenject;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class AthenaGUI : HelperGUI
    {
        /// <summary>
        /// The image lifeline's button is shown only if the question has a sprite name. A used
        /// option stays hidden; one hidden for a question without a picture is also made
        /// unavailable, which tells it from a used one, so the next picture shows it again.
        /// </summary>
        public void UpdateHelperOptionImage(string spriteName)
        {
            HelperOption helperOption = ReturnHelperOption("image");

            if (helperOption.settings.enable || !helperOption.settings.available)
            {
                helperOption.ShowButton(!Tools.IsNullOrEmpty(spriteName));
                helperOption.SetAvailable(helperOption.settings.enable);
            }
        }
    }
}

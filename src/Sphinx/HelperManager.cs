/*
 * Coordinates every helper group: it enables them together and keeps only one confirmation panel
 * open. When an option is confirmed, it disables the remaining options and raises the
 * ActivateHelperOption player event with the group and the option. It remembers the group of the
 * last activation, so that the outcome panel filled by ShowInformationPanelMessage or
 * ShowInformationPanelImage can later be closed by HideInformationPanel. multipleHelpsPerQuestion
 * decides whether that outcome panel offers an ok button.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class HelperManager : MonoBehaviour
    {
        SceneStateManager sceneStateManager;
        ContentManager contentManager;

        public List<HelperGUI> helperGUIs = new List<HelperGUI>();
        /// <summary>
        /// Group of the latest activation. It is null until the first activation, which makes
        /// HideInformationPanel do nothing.
        /// </summary>
        HelperGUI activeHelperGUI;

        Localization localization;

        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public bool multipleHelpsPerQuestion;
        }

        [Inject]
        public void Construct(Settings settings, SceneStateManager sceneStateManager, ContentManager contentManager, Localization localization)
        {
            // Injected settings replace the ones set in the Inspector.
            this.settings = settings;
            this.sceneStateManager = sceneStateManager;
            this.contentManager = contentManager;
            this.localization = localization;
        }

        void Awake()
        {
            CheckReferences();
        }

        public void EnableHelpers(bool enable)
        {
            foreach (var item in helperGUIs)
            {
                if (item != null)
                {
                    item.Enable(enable);
                }
            }
        }

        public void ShowRemainingHelperOptions(bool enable)
        {
            foreach (var item in helperGUIs)
            {
                if (item != null && item.settings.enable)
                {
                    item.ShowRemainingHelperOptions(enable);
                }
            }
        }

        public void UpdateImageOption(string spriteName)
        {
            // Requires a group described "athena" that is an AthenaGUI. A group of another type
            // makes the cast throw, and no match gives null, so the next call fails.
            AthenaGUI athenaGUI = (AthenaGUI)ReturnHelperGUI("athena");
            athenaGUI.UpdateHelperOptionImage(spriteName);
        }

        public void DisableOtherConfirmations(HelperGUI newHelperGUI, HelperOption helperOption)
        {
            foreach (var item in helperGUIs)
            {
                // Every other group's open panel is closed, and the requesting group's own panel
                // is left for it to refill.
                if (item != null && newHelperGUI != null && item != newHelperGUI && item.confirmPanel.IsOpen())
                {
                    item.confirmPanel.ShowPanel(false);
                }
            }
        }

        public void ActivateHelperOption(HelperGUI helperGUI, HelperOption helperOption)
        {
            activeHelperGUI = helperGUI;
            // Locks every unused option in all groups until ShowRemainingHelperOptions(true) is
            // called again.
            ShowRemainingHelperOptions(false);

            sceneStateManager.PlayerEvents("ActivateHelperOption", new object[] { helperGUI, helperOption });
        }

        public void ShowInformationPanelMessage(HelperGUI helperGUI, HelperOption helperOption, AnswerItem answerItem)
        {
            // The template key comes from the option's correctMessage or wrongMessage variable and
            // is formatted with the answer text as {0}; for example, a template "Try {0}" and the
            // answer "Paris" give "Try Paris". A null answer shows the help-used text instead.
            string msg = answerItem != null ?
                        string.Format(localization.Txt(helperOption.settings.ReturnHelperOptionVariableTextKey(answerItem.isCorrect ? "correctMessage" : "wrongMessage").value), answerItem.answerTxt.text) :
                        localization.Txt("help-used");

            helperGUI.confirmPanel.UpdateMessage(msg);
            helperGUI.confirmPanel.ShowConfirmButtons(false);
            helperGUI.confirmPanel.ShowOkButton(settings.multipleHelpsPerQuestion);
        }

        public void ShowInformationPanelImage(HelperGUI helperGUI, HelperOption helperOption, string spriteName)
        {
            // The path is the images folder from the data manager followed by the sprite name. If
            // no sprite loads, the panel is left unchanged.
            Sprite sprite = Tools.LoadResourceSprite(contentManager.dataManager.ReturnFolderPath(PathFolderType.images) + spriteName);

            if (sprite != null)
            {
                helperGUI.confirmPanel.UpdateImage(sprite);
                helperGUI.confirmPanel.ShowConfirmButtons(false);
                helperGUI.confirmPanel.ShowOkButton(settings.multipleHelpsPerQuestion);
            }
        }

        public void HideInformationPanel()
        {
            if (activeHelperGUI != null)
            {
                activeHelperGUI.confirmPanel.ShowPanel(false);
            }
        }

        void CheckReferences()
        {
        }

        public HelperGUI ReturnHelperGUI(string description)
        {
            // Null when no group has that description.
            return helperGUIs.FirstOrDefault(item => item.settings.description == description);
        }
    }
}

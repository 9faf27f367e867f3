/*
 * Groups the Level entries of one unit, sets whether their buttons can be clicked, and titles the
 * unit for standard levels. It also mediates unlocking between a Level, the UnlockPanel and
 * LevelManager. ShowConfirmPanel remembers the level only in confirm mode. ConfirmUnlock then
 * gives that remembered level to LevelManager when accepted. ConfirmUnlock and CloseUnlockPanel
 * both turn interaction back on through LevelManager.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using UnityEngine.UI;
using RalroLix.Helpers;
using Zenject;

namespace RalroLix.Sphinx
{
    public class Unit : MonoBehaviour
    {
        public int unitId;
        public bool enable;
        public TextMeshProUGUI unitTxt;
        public List<Level> levels = new List<Level>();

        public UnlockPanel unlockPanel;
        private Level selectedLevel;

        private LevelManager levelManager;
        private Localization localization;

        [Inject]
        public void Construct(LevelManager levelManager, Localization localization)
        {
            this.levelManager = levelManager;
            this.localization = localization;

            // Init runs at injection, so levels and enable must already hold their inspector
            // values by then.
            Init();
        }

        // set the interaction of the level buttons from enable
        public void Init()
        {
            for(int i = 0;i < levels.Count;i++)
            {                
                if(levels[i] != null)
                {
                    // A single flag sets every button alike. Each non-null Level must have its
                    // lessonButton assigned.
                    levels[i].lessonButton.interactable = enable;
                }
            }
        }

        public void UpdateGUI(LevelData levelData)
        {
            // set Unit Title
            if (levelData.type == LevelType.standard.ToString())
            {
                unitTxt.text = localization.Txt("unit") + " " + levelData.unitId;
            }
        }

        public void ShowConfirmPanel(UnlockPanelMode mode, string message, Level level)
        {
            if(mode == UnlockPanelMode.confirm)                
            {
                // Other modes leave an earlier selection in place. The panel still receives the
                // level's unitId in every mode.
                selectedLevel = level;
            }
            
            unlockPanel.UpdatePanel(mode, message, level.levelData.unitId);           
        }

        public void CloseUnlockPanel()
        {
            // Clearing the selection means a later ConfirmUnlock cannot act on a level chosen
            // before the panel closed.
            selectedLevel = null;
            levelManager.SetInteraction(true);
        }

        public void ConfirmUnlock(bool accept)
        {
            if (accept)
            {
                // Uses the level stored by ShowConfirmPanel in confirm mode. It is null if none
                // was stored or if CloseUnlockPanel ran since then. The stored level is kept after
                // this call.
                levelManager.UnlockLevel(selectedLevel);
            }

            levelManager.SetInteraction(true);
        }

        // retrieve the bonus level from the unit level list
        public Level ReturnBonusLevel()
        {
            // Returns the first non-null level whose type string equals the bonus enum name, or
            // null when the unit has none.
            return levels.FirstOrDefault(item => item != null && item.levelData.type == LevelType.bonus.ToString());
        }
    }
}

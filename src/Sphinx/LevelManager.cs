/*
 * Drives the level selection screen. It collects the Level and Unit components found under the row
 * transforms, binds them to loaded level data and to the active user's saved progress, and handles
 * clicks on level buttons. Levels, level data and saved entries are paired by list position, so
 * the children under rows have to follow level order. Clicking an unlocked level passes its
 * content id to the scene state manager, while a locked one opens its unit's confirm panel.
 * UnlockLevel spends coins, saves the user data and returns to the level selection state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Zenject;
using RalroLix.Helpers;


namespace RalroLix.Sphinx {
    public class LevelManager : MonoBehaviour {

        [Serializable]

        public class Settings {
            public bool debugOn;
            public int unlockLevelCoins;
            public List<SpriteSet> completionSets = new List<SpriteSet>();

            public SpriteSet ReturnCompletionSet(string description) {
                return completionSets.FirstOrDefault( item => item.description == description);
            }
        }

        public GameObject interactionBlocker;
        public List<Transform> rows = new List<Transform>();
        public List<Level> levels = new List<Level>();
        public List<Unit> units = new List<Unit>();
        /// <summary>
        /// Replaced by the injected settings in Construct.
        /// </summary>
        public Settings settings = new Settings();
        LoginManager loginManager;
        SceneStateManager sceneStateManager;
        Localization localization;
        GameManager gameManager;

        [Inject]
        public void Construct (Settings settings, LoginManager loginManager, SceneStateManager sceneStateManager, Localization localization, GameManager gameManager) {
            this.settings = settings;
            this.loginManager = loginManager;
            this.sceneStateManager = sceneStateManager;
            this.localization = localization;
            this.gameManager = gameManager;
        }

        public void Init() {
            // Both lists are rebuilt from the rows on every call.
            levels = Tools.ChildListMonoBehaviours<Level>(rows);
            units = Tools.ChildListMonoBehaviours<Unit>(rows);

            CheckDemo();
        }

        private void CheckDemo()
        {
            // demoUnits holds zero-based positions in units: with four units and demoUnits {0, 1},
            // units 2 and 3 are disabled. Units are only ever disabled here, never re-enabled.
            if(gameManager.settings.demo)
            {
                for (int i = 0; i < units.Count; i++)
                {
                    if(!gameManager.settings.demoUnits.Contains(i))
                    {
                        units[i].enable = false;
                    }
                }
            }
        }

        public void InitLevels(List<LevelData> levelDatas) {  //Update our levels with new level data

            for (int i = 0; i < units.Count; i++)
            {
                // Unit i shows the data at index i * 3; with seven level datas, units 0, 1 and 2
                // use indices 0, 3 and 6, and any later unit is left untouched.
                if(i * 3 < levelDatas.Count)
                {
                    // Assign the Units based on the Level data
                    units[i].Init();
                    units[i].UpdateGUI(levelDatas[i*3]);
                }
            }


            for (int i = 0; i < levels.Count; i++) {
                // Levels past the end of levelDatas keep their previous data.
                if (i < levelDatas.Count)
                {
                    levels[i].levelData = levelDatas[i];
                }
            }
        }

        public void UpdateLevels(UserSavedData userSavedData) {
            for (int i = 0; i < levels.Count; i++) {
                if (i < userSavedData.levels.Count) {
                    levels[i].levelSavedData = userSavedData.levels[i];
                } else {
                    // A level without a saved entry gets a fresh record with id i + 1 and
                    // incomplete status; this record is not written to disk here.
                    levels[i].levelSavedData = new LevelSavedData(i + 1, LevelStatus.incomplete.ToString(), true, null);
                }
            }
        }

        public void UpdateLevelGUI() {
            foreach (Level level in levels) {
                if (level != null) level.UpdateGUI();
            }
        }

        public void LevelButtonClicked (Level level) {
            if (level.levelSavedData.locked)
            {
                // The blocker stays active after the panel opens; this method does not lift it.
                SetInteraction(false);
                // The checks run in order: unfinished standard levels in the unit come before the
                // coin check, and only a user who passes both is offered the paid unlock.
                if (UnitStandardLevelsIncomplete (level))
                {
                    level.unit.ShowConfirmPanel(UnlockPanelMode.ok, localization.Txt("unlock-standard"), level);
                }
                else if (loginManager.activeUserData.coins < settings.unlockLevelCoins)
                {
                    level.unit.ShowConfirmPanel(UnlockPanelMode.ok, localization.Txt("unlock-coins"), level);
                } else {
                    // The unlock-confirm text receives the unit id and the coin cost as its two
                    // format arguments.
                    level.unit.ShowConfirmPanel(UnlockPanelMode.confirm, string.Format(localization.Txt("unlock-confirm"), level.levelData.unitId.ToString(), settings.unlockLevelCoins.ToString()), level);
                }
            } else {
                sceneStateManager.ButtonClickedParameterInt(level.levelData.contentId);
            }
        }

        private bool UnitStandardLevelsIncomplete(Level level)
        {
            List<Level> standardUnitLevels = ReturnLevelsByUnitId(level.levelData.unitId, LevelType.standard);
            

            foreach (Level stdLevel in standardUnitLevels)
            {
                if(level != null)
                {
                    // Status is compared as the enum name string, so any standard level of the
                    // unit still marked incomplete blocks unlocking.
                    if (stdLevel.levelSavedData.status == LevelStatus.incomplete.ToString())
                    {
                        return true;
                    }
                }
                
            }
            
            return false;
        }

        public void SetInteraction(bool enable) {
            // Interaction is enabled by hiding the blocker and disabled by showing it.
            interactionBlocker.SetActive(!enable);
        }

        public void UnlockLevel(Level level) {
            // The balance is not checked here; LevelButtonClicked offers the confirm panel only
            // when the user has at least unlockLevelCoins.
            loginManager.activeUserData.coins -= settings.unlockLevelCoins;
            level.levelSavedData.locked = false;

            loginManager.SaveUserSavedData(loginManager.activeUserData);
            // The save happens before the state change, so the level selection state is entered
            // with the unlocked level already written.
            sceneStateManager.ChangeState(SceneStates.levelSelection);
        }

        public Level ReturnLevelById(int levelId) {
            // Matches on contentId, the same value LevelButtonClicked passes on; null when nothing
            // matches.
            return levels.FirstOrDefault(item => item.levelData.contentId == levelId);
        }

        public List<Level> ReturnLevelsByUnitId(int unitId, LevelType levelType) {
            // Level type is matched by its enum name string, and Distinct drops repeated
            // references to the same Level.
            return levels.Where(item => item.levelData.unitId == unitId
                                        && item.levelData.type == levelType.ToString()).Distinct().ToList();
        }
    }

    
}

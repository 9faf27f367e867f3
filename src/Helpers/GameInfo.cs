/*
 * Loads a per-language table of game information texts once and turns it into a display string.
 * The file path comes from DataManager, and LoadInfoFiles keeps only the entries for the current
 * language. HasLoaded and ReturnGameInfoString read those entries.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;

namespace RalroLix.Helpers
{
    public class GameInfo
    {
        public Settings settings = new Settings();
        public Dictionary < string, string > entries;
        private DataManager dataManager;

        [Inject]
        public void Construct(Settings settings, DataManager dataManager)
        {
            this.settings = settings;
            this.dataManager = dataManager;
        }
        
        public bool HasLoaded ()
        {
            return entries != null;
        }

        public void LoadInfoFiles()
        {
            // Loads only once; a failed load leaves entries null, so a later call tries again.
            if ( entries != null) return;
            
            var infoFile = Tools.LoadResourceTextAsset (dataManager.ReturnFilePath( PathFileType.gameInfo), false);
            
            if ( infoFile != null )       
            {
                // The JSON maps a language code to a key-to-text table. The current language is
                // used if present, otherwise "en"; if neither exists, the indexer throws
                // KeyNotFoundException.
                var allEntries = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(infoFile);
                entries = allEntries[allEntries.ContainsKey(dataManager.settings.language) ? dataManager.settings.language : "en"];
                if (settings.debugOn)
                    Debug.Log(ReturnGameInfoString ( false ));
            }
            else
                Debug.LogWarning ( "GameInfo file: " + dataManager.ReturnFilePath(PathFileType.gameInfo) + " not found");
        }
        
        public string ReturnGameInfoString (bool doubleLine )
        {
            string retVal = string . Empty;

            if (entries != null)
            {
                foreach (var entry in entries)
                {
                    // Keys are left out: each value is followed by a newline, plus an empty line
                    // when doubleLine is true.
                    retVal += entry.Value + "\n" + (doubleLine ? "\n" : string.Empty);
                }
            }

            return retVal;
        }
    
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public bool doubleLine;
        }
    }
}

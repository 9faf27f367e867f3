/*
 * Builds Resources-relative folder and file paths from configurable names. Construct receives
 * Settings through injection and may replace the separators. ReturnFolderPath joins the project
 * folder with one or two subfolder names, and ReturnFilePath appends a file name, optionally
 * suffixed with a language code, to the texts folder. Each name is passed to Tools.OrDefault
 * together with the matching default field.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    [Serializable]
    public class DataManager
    {
        public string fileNameSeparator = "-";  
        public string folderSeparator = "/"; 
        public string defaultLanguage = "en";
        public string defaultTextsFolder = "Texts";
        public string defaultImagesFolder = "Images";
        public string defaultSoundsFolder = "Sounds";
        public string defaultLocaleFolder = "Locale";
        public string defaultContentFolder = "Content";
        public string defaultSpeechFolder = "Speech";
        public string defaultContentFile = "content";
        public string defaultLocaleFile = "locale";
        public string defaultGameInfoFile = "gameInfo";

        /// <summary>
        /// Every field of this default instance is null until Construct replaces it with the
        /// injected settings.
        /// </summary>
        public Settings settings = new Settings();

        [Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;
            // Separators are resolved once here; later changes to settings do not update them.
            fileNameSeparator = Tools.OrDefault(settings.fileNameSeparator, fileNameSeparator);
            folderSeparator = Tools.OrDefault(settings.folderSeparator, folderSeparator);
        }

        public string ReturnFolderPath(PathFolderType pathFolderType)
        {
            // Example, if each OrDefault call yields its default and resourcesProjectFolder is
            // "Game": sounds gives "Game/Sounds/", speech nests under sounds as
            // "Game/Sounds/Speech/", and locale and content nest under texts. Any other type gives
            // just "Game/"; a null project folder adds nothing, so the path then starts with the
            // separator.
            return settings.resourcesProjectFolder + folderSeparator + (
                pathFolderType == PathFolderType.texts ? Tools.OrDefault(settings.textsFolder , defaultTextsFolder) + folderSeparator:
                pathFolderType == PathFolderType.images ? Tools.OrDefault(settings.imagesFolder , defaultImagesFolder) + folderSeparator :
                pathFolderType == PathFolderType.sounds ? Tools.OrDefault(settings.soundsFolder , defaultSoundsFolder) + folderSeparator :
                pathFolderType == PathFolderType.speech ? Tools.OrDefault(settings.soundsFolder, defaultSoundsFolder) + folderSeparator +  Tools.OrDefault(settings.speechFolder , defaultSpeechFolder) + folderSeparator :
                pathFolderType == PathFolderType.locale ? Tools.OrDefault(settings.textsFolder , defaultTextsFolder) + folderSeparator + Tools.OrDefault(settings.localeFolder, defaultLocaleFolder) + folderSeparator:
                pathFolderType == PathFolderType.content ? Tools.OrDefault(settings.textsFolder, defaultTextsFolder) + folderSeparator +  Tools.OrDefault(settings.contentFolder , defaultContentFolder) + folderSeparator :
                ""
                    );
            
        }

        public string ReturnFilePath(PathFileType pathFileType)
        {
            // Results carry no extension. With the same defaults and localeFilenameLanguage true,
            // locale gives "Game/Texts/Locale/locale-en"; with it false,
            // "Game/Texts/Locale/locale". gameInfo sits directly in the texts folder with no
            // language suffix, and other types give an empty string.
            return pathFileType == PathFileType.locale ? ReturnFolderPath(PathFolderType.texts) + Tools.OrDefault(settings.localeFolder, defaultLocaleFolder) + folderSeparator + Tools.OrDefault(settings.localeFile, defaultLocaleFile) + (settings.localeFilenameLanguage ? fileNameSeparator + Tools.OrDefault(settings.language, defaultLanguage) : string.Empty) :
                    pathFileType == PathFileType.content ? ReturnFolderPath(PathFolderType.texts) + Tools.OrDefault(settings.contentFolder, defaultContentFolder) + folderSeparator + Tools.OrDefault(settings.contentFile, defaultContentFile) + (settings.contentFilenameLanguage ? fileNameSeparator + Tools.OrDefault(settings.language, defaultLanguage) : string.Empty)  :    
                    pathFileType == PathFileType.gameInfo ? ReturnFolderPath(PathFolderType.texts) + Tools.OrDefault(settings.gameInfoFile, defaultGameInfoFile):
                    string.Empty;

        }
        
        /// <summary>
        /// Optional overrides for the default names; contentFilenameLanguage controls the content
        /// file's language suffix the same way localeFilenameLanguage does for locale.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public string resourcesProjectFolder;
            public string language;
            public string fileNameSeparator;
            public string folderSeparator;
            public string textsFolder;
            public string imagesFolder;
            public string soundsFolder;
            public string speechFolder;
            public string localeFolder;
            public string contentFolder;
            public string localeFile;
            public bool localeFilenameLanguage;  // if false the locale file has no language appended
            public string contentFile;
            public bool contentFilenameLanguage;
            public string gameInfoFile;
        }
    } // End dataManager
}

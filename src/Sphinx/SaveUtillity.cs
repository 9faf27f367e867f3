/*
 * Writes objects as indented JSON to files under the app's persistent data path and reads them
 * back, taking the file name from the save file type. The user data file name changes at run time
 * to follow the active user, so each save or load of user data goes to that user's file.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;


namespace RalroLix.Sphinx
{
	public class SaveUtillity
	{
		[Serializable]

		public class Settings
		{
			public string folderSeparator;

			public string userDataFileName;
			public string settingsFileName;
			public string userListFileName;

			public Settings(Settings settings) {
				folderSeparator = settings.folderSeparator;

				userDataFileName = settings.userDataFileName;
				settingsFileName = settings.settingsFileName;
				userListFileName = settings.userListFileName;
			}

			public string ReturnFileNameFromType(SaveFileType saveFileType) {
				// Any type other than userList and userData falls through to settingsFileName.
				return saveFileType == SaveFileType.userList ? userListFileName : (saveFileType == SaveFileType.userData ? userDataFileName : settingsFileName);
			}
		}

		public Settings settings;

		[Inject]
		public SaveUtillity (Settings settings) {
			// Works on a copy of the injected settings, so changing userDataFileName here leaves
			// the injected object unchanged.
			this.settings = new Settings(settings);
		}

		public void SetActiveUser(string userName)
		{
			settings.userDataFileName = userName;
		}

		public void Save<T>(T saveData, SaveFileType fileType, bool debugOn) {
			// The path joins the persistent data path, the separator and the file name directly.
			string file = Application.persistentDataPath + settings.folderSeparator + settings.ReturnFileNameFromType(fileType);

			string serializedData = JsonConvert.SerializeObject(saveData, Formatting.Indented);

			if (debugOn) Debug.Log("Saving " + file + "\n" + serializedData);
			
			// Creates or empties the file first; WriteAllText then replaces its content.
			File.CreateText(file).Close();
            File.WriteAllText(file, serializedData);
		}

        public T Load<T>(SaveFileType fileType, bool debugOn)
		{
			string file = Application.persistentDataPath + settings.folderSeparator + settings.ReturnFileNameFromType(fileType);
			if (debugOn) Debug.Log("Loading " + file);

            if (!File.Exists (file)) {
				Debug.LogWarning(file + " not exists");
                // A missing file gives default(T), which is null for class types; LoginManager
                // treats that as a cue to create new data.
                return default(T);
            }

            string dataAsJson = File.ReadAllText (file);
			if (debugOn) Debug.Log ("Loaded file: \n" + dataAsJson);

			T loadedData = JsonConvert.DeserializeObject<T> (dataAsJson);

			if (debugOn) Debug.Log ("Serialized data: \n" + JsonConvert.SerializeObject(loadedData, Formatting.Indented));

			return loadedData != null ? loadedData : default(T);
        }
	}
}

/*
 * Keeps named game settings in two separate dictionaries, one for ints and one for floats, loaded
 * from JSON text in a Resources file or passed in directly. Awake clears any serialized value and
 * loads only when loadOnAwake is set, so the other methods need a successful load before they are
 * called. Reads return -1 for a missing key, adds reject existing keys, and updates insert or
 * overwrite.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace RalroLix.Helpers
{
	public class GameSavedSettings : MonoBehaviour
	{

		public bool debugOn;
		public bool loadOnAwake;
		public string resourcesPath;
		public SettingsDictionaries settingsDictionaries = null;

		private void Awake()
		{
			// Drops whatever the inspector serialized, so only loaded data is used.
			settingsDictionaries = null;
			if (loadOnAwake)
			{
				LoadSettingsFromResources(resourcesPath);
			}
		}

		public void LoadSettingsFromResources(string filePath)
		{
			LoadSettingsFromJsonText(Tools.LoadResourceTextAsset(filePath,debugOn));
		}

		public void LoadSettingsFromJsonText(string jsonText)
		{
			LoadSettingsDictionaries(JsonConvert.DeserializeObject<SettingsDictionaries>(jsonText));
		}

		public void LoadSettingsDictionaries(SettingsDictionaries settingsLists)
		{
			// A null result, such as from JSON text that deserializes to null, keeps the previous
			// dictionaries and only logs a warning.
			if (settingsLists != null)
			{
				settingsDictionaries = settingsLists;
				if (debugOn)
				{
					Debug.Log("GameSaveSettings: " + JsonConvert.SerializeObject(settingsLists.settingsFloat, Formatting.Indented) +
						JsonConvert.SerializeObject(settingsLists.settingsInt, Formatting.Indented));
				}
			}
			else
			{
				Debug.LogWarning("Cannot load Settings List");
			}
		}

		public int ReturnSettingInt(string key){
			if (settingsDictionaries.settingsInt.ContainsKey(key))
			{
				return settingsDictionaries.settingsInt[key];
			}
			else
			{
				Debug.LogWarning("Game Setting key " + key + " not found in settingsInt");
				// -1 is also a storable value, so check the key first when -1 is a valid setting.
				return -1;
			}
		}

		public float ReturnSettingFloat(string key)
		{
			if (settingsDictionaries.settingsFloat.ContainsKey(key))
			{
				return settingsDictionaries.settingsFloat[key];
			}
			else
			{
				Debug.LogWarning("Game Setting key " + key + " not found in settingsFloat");
				return -1f;
			}
		}

		public void AddSetting(string key, int value)
		{
			if (debugOn)
			{
				Debug.Log("AddSetting Int Key: " + key + "Value: " + value);
			}
			// Dictionary.Add throws if the key already exists, so use UpdateSetting to overwrite.
			settingsDictionaries.settingsInt.Add(key, value);
		}

		public void AddSetting(string key, float value)
		{
			if (debugOn)
			{
				Debug.Log("AddSetting Float Key: " + key + "Value: " + value);
			}
			settingsDictionaries.settingsFloat.Add(key, value);
		}

		/// <summary>
		/// True if the key is in either dictionary, and the same key may be stored in both.
		/// </summary>
		public bool HasSetting(string key)
		{
			return (settingsDictionaries.settingsFloat.ContainsKey(key) || settingsDictionaries.settingsInt.ContainsKey(key));
		}

		public void UpdateSetting(string key, int value){
			if (settingsDictionaries.settingsInt.ContainsKey(key)){
				settingsDictionaries.settingsInt[key] = value;
			}else{
				AddSetting(key,value);
			}
		}
		public void UpdateSetting(string key, float value)
		{
			if (settingsDictionaries.settingsFloat.ContainsKey(key)){
				settingsDictionaries.settingsFloat[key] = value;
			}else{
				AddSetting(key, value);
			}
		}
		[System.Serializable]
		public class SettingsDictionaries
		{
			public Dictionary<string, float> settingsFloat = new Dictionary<string, float>();
			public Dictionary<string, int> settingsInt = new Dictionary<string, int>();
			public SettingsDictionaries()
			{
			}
			public SettingsDictionaries(Dictionary<string, float> settingsFloat, Dictionary<string, int> settingsInt)
			{
				this.settingsFloat = settingsFloat;
				this.settingsInt = settingsInt;
			}
		}
	}
}

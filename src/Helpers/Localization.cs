/*
 * Looks up display text by key from a JSON resource that maps each language code to a key-to-text
 * dictionary. Construct takes the file path and language from DataManager and loads once. Txt then
 * tries the selected language, falls back to the default language, and returns an empty string
 * when neither has the key.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using UnityEngine;
using Zenject;

namespace RalroLix.Helpers{
	public class Localization{
		
		public string selectedLanguage;
		public bool debugOn = true;

		private string fileName;
		private DataManager dataManager;
		private Dictionary<string, Dictionary<string, string>> localeDictionaries;
		private Dictionary<string, string> currentLocale;
		private Dictionary<string, string> defaultLocale;
		public Localization()
		{
		}

		[Inject]
		public void Construct(DataManager dataManager)
		{
			this.dataManager = dataManager;
			this.fileName = dataManager.ReturnFilePath(PathFileType.locale);
			SelectLanguage(dataManager.settings.language);
			CheckLocale();
		}
		public void SelectLanguage(string language){
			selectedLanguage = language;
		}

		public void CheckLocale()
		{
			// Loads only when a locale is missing, so calling SelectLanguage later does not
			// reload, and SelectLocale must be called to switch.
			if (currentLocale == null || defaultLocale == null)
			{
				LoadLocaleFromFile(fileName);
			}
		}

		public void LoadLocaleFromFile(string fileName)
		{
			string jsonText = Tools.LoadResourceTextAsset(fileName, false);
			if (debugOn){
				Debug.Log(jsonText);
			}
			LoadLocaleFromJson(jsonText);
		}

		public void LoadLocaleFromJson(string jsonText){
			localeDictionaries = JsonToDictionary(selectedLanguage, jsonText);
			SelectLocale(selectedLanguage);
		}

		public Dictionary<string, Dictionary<string, string>> JsonToDictionary(string language, string jsonText)
		{
			return JsonConvert.DeserializeObject<Dictionary<string,Dictionary<string,string>>>(jsonText);
		}

		public void SelectLocale(string language){
			// The default language must be a key in the file, or the indexer throws. The selected
			// language comes from the field, not from the argument, and an unknown one falls back
			// to the default.
			this.defaultLocale = localeDictionaries[dataManager.defaultLanguage];
			this.currentLocale = (localeDictionaries.ContainsKey(selectedLanguage)) ? localeDictionaries[selectedLanguage] : defaultLocale;		
		}

		public string Txt(string key)
		{
			string str = string.Empty;
			if (currentLocale != null && currentLocale.ContainsKey(key)){
				str = currentLocale[key];
			}else if (defaultLocale.ContainsKey(key)){
				str = defaultLocale[key];
			}else{
				Debug.LogWarning("Locale " + key + " not exists");
			}
			return str;
		}

		private bool GlossaryContainsKey(Dictionary<string, string> glossary, string key)
		{
			// A null glossary counts as not containing the key.
			return (glossary != null) ? glossary.Where(t => t.Key == key).Any() : false;
		}

		private string TextFromKey(Dictionary<string, string> glossary, string key)
		{
			return (glossary != null) ? glossary.FirstOrDefault(t => t.Key == key).Value : null;
		}
	}
}

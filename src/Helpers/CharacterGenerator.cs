/*
 * Builds a weighted pool of characters from a JSON list of character percentages and draws random
 * characters from it, so each character comes up with roughly its listed frequency. The pool holds
 * one entry per tenth of a percent, and RandomCharacter loads the default resource on first use.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace RalroLix.Helpers{
	public static class CharacterGenerator{
		//characters in 1000ds
		public static List<CharacterPercentage> characterPercentageList;

		public static List<char> characterPool;


		public static void InitPercentages(bool debug){
			InitPercentages("Text/character_percentages", debug);
		}

		public static void InitPercentages(string filePath, bool debug){
			string json = Tools.LoadResourceTextAsset( filePath, false);
			if(!string.IsNullOrEmpty(json)){
				if (debug)
				{
					Debug.Log("Loaded character percentages json:\n" + json);
				}
				characterPercentageList = JsonConvert.DeserializeObject<List<CharacterPercentage>>(json);
				if (characterPercentageList != null)
				{
					float[] proportions = (from p in characterPercentageList select p.percentage).ToArray();
					int[] counts = new int[characterPercentageList.Count];
					for (int i = 0; i < characterPercentageList.Count; i++)
					{
						// Percent times ten gives the copies per thousand. For example, 12.34
						// becomes 123 copies, while 0.04 rounds to zero and that character can
						// never be drawn.
						counts[i] = (int)Mathf.Round(proportions[i] * 10f);
					}
					characterPool = new List<char>();
					for (int i = 0; i < characterPercentageList.Count; i++)
					{
						for (int j = 0; j < counts[i]; j++)
						{
							characterPool.Add(characterPercentageList[i].character);
						}
					}
				}else{
					Debug.LogWarning("Error loading json to Character Percentage List");
				}
			}else{
				Debug.LogWarning(filePath + " not found");
			}
		}

		public static char RandomCharacter(){
			if (characterPercentageList == null || !characterPercentageList.Any()){
				InitPercentages(false);
			}
			// With int arguments Random.Range excludes the upper bound, so every index of the pool
			// can be picked. A space comes back when loading failed and no pool exists.
			return (characterPool != null) ? characterPool[Random.Range(0, characterPool.Count)] : ' ';
		}

		/// <summary>
		/// Needs a prior successful InitPercentages.
		/// </summary>
		public static List<char> ReturnCharacterList()
		{
			return (from item in characterPercentageList
						select item.character).ToList();
		}

		public class CharacterPercentage
		{
			public char character;
			public float percentage;
			public float proportion;
			public CharacterPercentage(){
				
			}
			public CharacterPercentage(char letter, float percentage, float proportion)
			{
				this.character = letter;
				this.percentage = percentage;
				this.proportion = proportion;
			}
		}
	}
}

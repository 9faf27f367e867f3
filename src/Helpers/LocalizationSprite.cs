/*
 * Swaps the sprite on an Image and/or SpriteRenderer to the one listed for the current language.
 * The language is copied from Localization at injection, missing renderers are looked up in
 * children during Awake, and Start applies the sprite.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Zenject;

namespace RalroLix.Helpers
{
	public class LocalizationSprite : MonoBehaviour
	{

		public List<LocaleImageSet> imageSets = new List<LocaleImageSet>();
		public Image image;
		public SpriteRenderer spriteRenderer;
		public string selectedLanguage;
		Localization localization;

		public LocalizationSprite()
		{
		}

		[Inject]
		public void Construct(Localization localization){
			this.localization = localization;
			selectedLanguage = localization.selectedLanguage;
		}

		private void Awake(){
			CheckReferences();
		}
		private void Start(){
			// Trimmed because sets are matched by exact, case-sensitive string equality.
			UpdateImageByLanguage(selectedLanguage.Trim());
		}

		public void UpdateImageByLanguage(string language)
		{
			// With neither an Image nor a SpriteRenderer nothing is updated.
			if(image != null || spriteRenderer != null){
				LocaleImageSet set = ReturnImageSet(language);
				if(set != null){
					UpdateImage(set.sprite);
				}else{ 
					Debug.LogWarning("Sprite language: " + language + " not found for gameObject: " + gameObject.name);
				}
			}
		}

		/// <summary>
		/// Assigns to every renderer present, so an Image and a SpriteRenderer both get the same
		/// sprite.
		/// </summary>
		public void UpdateImage(Sprite sprite){
			if (image != null){
				image.sprite = sprite;
			}
			if (spriteRenderer != null){
				spriteRenderer.sprite = sprite;
			}
		}

		private LocaleImageSet ReturnImageSet(string language)
		{
			// Returns the first set for the language, or null if there is none.
			return imageSets.FirstOrDefault(set => set.language == language);
		}

		private void CheckReferences(){
			if (image == null){
				image = GetComponentInChildren<Image>();
			}
			if (spriteRenderer == null){
				spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			}
		}

		[System.Serializable]
		public class LocaleImageSet{
			public string language;
			public Sprite sprite;
		}
	}
}

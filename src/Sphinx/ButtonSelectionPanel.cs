/*
 * Shows a row of selection buttons with captions and turns their clicks into player events sent to
 * the scene state manager. InitButtonTexts stores captions on the buttons, and UpdateButtonTexts
 * pushes them to the text meshes. The settings pick whether that refresh runs after injection, in
 * Awake or in OnEnable. The clicks of the selection buttons and of the close button each raise
 * their own configured event name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using DG.Tweening.Core;
using RalroLix.Helpers;
using Zenject;
using UnityEngine.EventSystems;

namespace RalroLix.Sphinx
{
	public class ButtonSelectionPanel : MonoBehaviour
	{	
		public List<SelectionButtonText> selectionButtons = new List<SelectionButtonText>();
		public Settings settings = new Settings();

		Localization localization;
		GameManager gameManager;
		SceneStateManager sceneStateManager;
		AudioManager audioManager;

		[System.Serializable]
		public class Settings
		{
			/// <summary>
			/// When true, each click is also written to the Unity log.
			/// </summary>
			public bool debugOn;
			/// <summary>
			/// Selects the single lifecycle point at which UpdateButtonTexts runs by itself.
			/// Captions set later by InitButtonTexts appear only after UpdateButtonTexts is called
			/// again.
			/// </summary>
			public FlowStep updateTextStep;

			public string playerEventButtonClick;
			public string playerEventCloseButtonClick;
		}

		[Inject]
		public void Construct(Localization localization, GameManager gameManager,
			SceneStateManager sceneStateManager, AudioManager audioManager)
		{
			this.localization = localization;
			this.gameManager = gameManager;
			this.sceneStateManager = sceneStateManager;
			this.audioManager = audioManager;

			if (settings.updateTextStep == FlowStep.Construct)
			{
				UpdateButtonTexts();
			}
		}

		public void Show(bool enable)
		{
			gameObject.SetActive(enable);
		}

		void Awake ()
		{
			if (settings.updateTextStep == FlowStep.Awake)
			{
				UpdateButtonTexts();
			}
		}

		void OnEnable()
		{
			if (settings.updateTextStep == FlowStep.OnEnable)
			{
				UpdateButtonTexts();
			}
		}	

		public void InitButtonTexts(List<TextDescription> textDescriptions)
		{
			foreach (var textDescription in textDescriptions)
			{
				if (textDescription == null) continue;

				// Matches on description; if two buttons share one, only the first in the list
				// gets the text, and descriptions with no matching button are ignored.
				var sbt = selectionButtons.FirstOrDefault(item => item.description == textDescription.description);

				if (sbt != null)
				{
					// Only stores the caption; the visible text changes on the next
					// UpdateButtonTexts.
					sbt.captionText = textDescription.text;
				}			
			}
		}

		public void UpdateButtonTexts()
		{
			foreach (var sbt in selectionButtons)
			{
				if (sbt == null) continue;

				Tools.UpdateText(sbt.textMesh, sbt.captionText);
			}
		}

		public void ButtonClicked(string value)
		{
			if (settings.debugOn) Debug.Log("Selection button: " + value);

			// Without an injected manager, a click is at most logged.
			if (sceneStateManager != null)
			{		
				// The clicked button's value goes as the single event argument.
				sceneStateManager.PlayerEvents(settings.playerEventButtonClick, new object[] { value });
			}
		}

		public void CloseButtonClicked()
		{
			if (settings.debugOn) Debug.Log("Button Selection Panel Close button clicked");

			if (sceneStateManager != null)
			{			
				// The close event carries no arguments.
				sceneStateManager.PlayerEvents(settings.playerEventCloseButtonClick, new object[] { });
			}
		}
	}
}

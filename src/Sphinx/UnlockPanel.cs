/*
 * Popup that either asks for a yes/no confirmation or shows a message to acknowledge. UpdatePanel
 * sets the text and buttons, then shows the panel. The button handlers report back to the unit in
 * the unit field, which UpdatePanel does not set, and then hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using Quest;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
	public class UnlockPanel : MonoBehaviour 
	{		
		public TextMeshProUGUI messageTxt;

		public Button yesButton;
		public Button noButton;
		public Button okButton;

		public Unit unit;
		LevelManager levelManager;	

		[Inject]
		public void Construct(LevelManager levelManager)
		{
			this.levelManager = levelManager;
		}

		public void Show(bool enable)
		{
			gameObject.SetActive(enable);
		}			

		public void UpdatePanel(UnlockPanelMode mode, string message, int unitId)
		{
			Tools.UpdateText(messageTxt, message);

			// Yes and No appear together only in confirm mode, and OK only in ok mode.
			yesButton.gameObject.SetActive(mode == UnlockPanelMode.confirm);
			noButton.gameObject.SetActive(mode == UnlockPanelMode.confirm);
			okButton.gameObject.SetActive(mode == UnlockPanelMode.ok);
			Show(true);
		}

		public void OkButtonClicked()
		{
			unit.CloseUnlockPanel();
			Show(false);
		}	

		public void YesNoButtonClicked(bool accept)
		{
			unit.ConfirmUnlock(accept);
			Show(false);
		}
	}
}

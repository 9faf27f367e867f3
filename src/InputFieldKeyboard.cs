/*
 * Moves a panel to a marker position while any listed TextMeshPro input field has focus, and
 * returns it to where it started otherwise.
 */
using TMPro;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InputFieldKeyboard : MonoBehaviour
{
	[Tooltip("Assign panel Transform")]
	public Transform panelTransform;

	[Tooltip("Assign the position for panel when TouchScreenKeyboard is shown")]
	public Transform panelOpen;


	[Tooltip("Assign Input Fields that will move the panel to OpenPosition when TouchScreenKeyboard is shown")]
	public List<TMP_InputField> inputFields = new List<TMP_InputField>();

	private Vector2 panelOriginalPosition;

	public void Awake()
	{
		CheckReferences();
		// Captured only once, and a start position of exactly zero is treated as not yet captured.
		if (panelOriginalPosition == Vector2.zero)
		{
			panelOriginalPosition = panelTransform.position;
		}
	}

	public void LateUpdate()
	{
		// Applied every frame, and because the stored position is a Vector2, the restored z is 0.
		panelTransform.position = IsAnyInputFieldFocused() ? panelOpen.position : (Vector3)panelOriginalPosition;
	}

	private bool IsAnyInputFieldFocused()
	{
		bool result;
		if (inputFields.Any())
		{
			result = (from i in inputFields
					where i.isFocused
					select i).Any();
		}
		else
		{
			result = false;
		}
		return result;
	}

	private float GetKeyboardHeightRatio()
	{
		return 0f;
	}

	private void CheckReferences()
	{
		if (panelTransform == null)
		{
			panelTransform = transform;
		}
	}
}

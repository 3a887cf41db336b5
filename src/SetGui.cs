using UnityEngine;
using UnityEngine.UI;

/// <summary>Turns buttons on and off: a disabled button does not react and is greyed.</summary>
public static class SetGui
{
	public static void SetButtonEnable(Button button)
	{
		SetButton(button, true);
	}

	public static void SetButtonDisable(Button button)
	{
		SetButton(button, false);
	}

	public static void SetButton(Button button, bool enable)
	{
		button.interactable = enable;
		button.image.color = enable ? Color.white : Color.gray;
	}
}

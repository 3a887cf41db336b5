using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's company colours: the red, green and blue (0..255) of one plane part, stepped by
/// its buttons (held down, they repeat through UserInfomationLongClick).
/// </summary>
public class UserInfomationVC : BaseObject
{
	public int part;
	public Text[] textValue;

	void Start()
	{
		UpdateView();
	}

	void OnValueMinus(int index)
	{
		Step(index, -1);
	}

	void OnValuePlus(int index)
	{
		Step(index, 1);
	}

	void Step(int index, int delta)
	{
		gl.PlaySound_PlusMinus();
		gl.CompanyPlaneColor[0, part, index] = Mathf.Clamp(Mathf.Max(gl.CompanyPlaneColor[0, part, index], 0) + delta, 0, 255);
		UpdateView();
	}

	void UpdateView()
	{
		for (int i = 0; i < textValue.Length && i < 3; i++)
			textValue[i].text = Mathf.Max(gl.CompanyPlaneColor[0, part, i], 0).ToString();
	}
}

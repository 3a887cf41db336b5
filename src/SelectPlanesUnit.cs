/*
 * Holds the background image, check image and model text of one plane entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectPlanesUnit : MonoBehaviour {
	public Image imageBg;
	public Image buttonCheck;
	public Text textModel;

	public SelectPlanesUnit ()
	{
	}
}

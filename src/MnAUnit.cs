/*
 * Holds the logo, buttons and texts that MnA.updateView fills for one row.
 */
using UnityEngine;
using UnityEngine.UI;

public class MnAUnit : MonoBehaviour {

	public Image			imageLogo;
	public Button			buttonView, buttonBuy;
	public Text				textCompanyName, textAirplane, textRoute, textPassenger, textCargo, textProfit;

}

/*
 * Shows the next upgrade for the airport in gl.SelectedCityforAirport and starts it when the
 * player confirms. Start draws the labels, then runs Response in info mode to price the upgrade
 * from the current level, show the slot count and enable the button only when gl.CompanyCash[0]
 * covers the cost. A yes on the box UpgradeAirport opens runs Response in upgrade mode, which
 * pays, marks the airport and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class UpgradeAirportManager : NetworkObject {
	public Text textTitle;
	public Image imageAirport;
	public Text textUpgradeLevel;
	public Text textUpgradeSlot;
	public Text textUpgradeTime;
	public Text textUpgradeCost;
	public Button buttonUpgrade;
	private int upgradeCost;
	private const int UpgradeAirportTime = 7200;// 2hour

	/// <summary>
	/// Start sets the info mode; closeMessageYes sets the upgrade mode.
	/// </summary>
	private REQUEST request_idx;
	private enum REQUEST {GET_AIRPORT_INFO, UPGRADE_AIRPORT }

	void Start () {
		updateView ();
		request_idx = REQUEST.GET_AIRPORT_INFO;
		Response ();
	}

	private void updateView(){
		Lang _Lang = new Lang ("language", "upgradeairport_" + gl.Language);
		textTitle.text = _Lang.getString ("title");
		// The target is the current level plus 2: level 0 loads airport_up2 and shows level 2.
		imageAirport.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Sprite/Airport/airport_up" + (gl.AirportInfo[gl.SelectedCityforAirport].level + 2));
		textUpgradeLevel.text = _Lang.getString ("level") + (gl.AirportInfo[gl.SelectedCityforAirport].level + 2);
		textUpgradeTime.text = "3 " + _Lang.getString ("month");
		textUpgradeSlot.text = string.Empty;
		textUpgradeCost.text = string.Empty;
		buttonUpgrade.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("upgrade");
	}

	private void updateCost(){
		textUpgradeCost.text = Currency.currency (upgradeCost) + "K";
		if (gl.CompanyCash [0] >= upgradeCost) {
			buttonUpgrade.interactable = true;
			buttonUpgrade.image.color = Color.white;
		} else {
			buttonUpgrade.interactable = false;
			buttonUpgrade.image.color = Color.gray;
		}
	}

	public void UpgradeAirport(){
		if (gl.CompanyCash [0] < upgradeCost) {
			showMessageBox (MESSAGEBOX_TYPE.YES, 44);
		} else {
			showMessageBox (MESSAGEBOX_TYPE.YES_NO, 115);
		}

	}

	public void Close(){
		gl.PlaySound_ClosingPage ();
		gl.IsAirportSubView = false;
		Destroy (transform.parent.gameObject);
	}

	protected override void closeMessageYes(){
		base.closeMessageYes ();
		// Only the confirm box opened by UpgradeAirport starts the upgrade; any other yes does
		// nothing here.
		if (gl.MessageIndex == 115) {
			request_idx = REQUEST.UPGRADE_AIRPORT;
			Response ();
		}
	}

	private void Response(){
		if (request_idx == REQUEST.GET_AIRPORT_INFO) {
			upgradeCost = 0;
			int level = gl.AirportInfo [gl.SelectedCityforAirport].level;
			// Levels 0 to 6 have fixed prices; any other level leaves upgradeCost at 0.
			if (level == 6) {
				upgradeCost += 1200000;
			} else if (level == 5) {
				upgradeCost += 750000;
			} else if (level == 4) {
				upgradeCost += 600000;
			} else if (level == 3) {
				upgradeCost += 550000;
			} else if (level == 2) {
				upgradeCost += 500000;
			} else if (level == 1) {
				upgradeCost += 400000;
			} else if (level == 0) {
				upgradeCost += 300000;
			}
			// Slots are (level+2)^1.2 times 2, cut to an int, times 100: level 0 gives 2^1.2≈2.30,
			// then 4.59, then 4, so 400; level 1 gives 700. Level 6 is set to 2600 instead.
			int slot = (int) (Mathf.Pow ((float)level + 2, 1.2f) * 2) * 100;
			if (level == 6) {
				slot = 2600;
			}
			Lang _Lang = new Lang ("language", "upgradeairport_" + gl.Language);
			textUpgradeSlot.text = _Lang.getString ("totalslot") + Currency.currency (slot);
			updateCost ();
		} else if (request_idx == REQUEST.UPGRADE_AIRPORT) {
			gl.AirportInfo [gl.SelectedCityforAirport].order_status = 3;
			gl.CompanyCash [0] -= upgradeCost;
			// The upgrade is due three turns after the current gl.TurnNum.
			gl.AirportInfo[gl.SelectedCityforAirport].upgrade_turn = gl.TurnNum + 3;
			UpdateMoneyView ();
			SceneLoader.AirportScene._AirportUIManager.updateTotalView ();
			Close ();
			showMessageBox (MESSAGEBOX_TYPE.NOTICE, 116);
		}
	}

}

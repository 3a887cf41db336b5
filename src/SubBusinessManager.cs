/*
 * Shows the hotel, limousine and travel agency cards for the airport in the city
 * gl.SelectedCityforAirport and lets the player buy or sell each one. updateView draws each card
 * from the gl.UserAirport[0, city] ownership flags and profits and from the gl.City prices, while
 * updateText fills the labels and caches the price caption. A Set handler records which card was
 * picked and whether it is owned, then SelectItem opens a confirm box. A yes answer reaches
 * closeMessageYes, which picks buy or sell, and response changes the ownership flag and
 * gl.CompanyCash[0], then redraws this panel, the money view and the airport totals.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class SubBusinessManager : NetworkObject {
	/// <summary>
	/// Found by tag in Start; response calls its updateTotalView after every buy or sell, so Start
	/// must have run before any trade.
	/// </summary>
	private AirportUIManager _AirportUIManager;
	public Text textTitle;
	public Image imageHotelFrame;
	public Image imageLimousineFrame;
	public Image imageTravelFrame;
	public Button buttonHotel;
	public Button buttonLimousine;
	public Button buttonTravel;
	public Sprite spriteBuyFrame;
	public Sprite spriteSellFrame;
	public Sprite spriteIconCash;
	public Sprite spriteIconArrowUp;
	public Sprite spriteIconBar;
	public Sprite spriteIconArrowDown;
	public Sprite spriteBuy;
	public Sprite spriteSell;
	/// <summary>
	/// Price caption from the language file, set by updateText and put in front of the amount in
	/// the confirm message that SelectItem builds.
	/// </summary>
	private string text_price;
	/// <summary>
	/// Which card was picked: 0 hotel, 1 limousine, 2 travel agency, as set by the three Set
	/// methods and read by SelectItem and response.
	/// </summary>
	private int selected_sub_biz;
	/// <summary>
	/// True when the picked business is already owned, so the pending trade is a sale; it is fixed
	/// when the card is clicked and not checked again on confirmation.
	/// </summary>
	private bool sub_biz_sell;
	/// <summary>
	/// Carries the buy or sell choice from closeMessageYes to response.
	/// </summary>
	private enum REQUEST { BUY_SUBBIZ, SELL_SUBBIZ}
	private REQUEST request_idx;

	void Start () {
		_AirportUIManager = GameObject.FindWithTag ("UICanvas").GetComponent<AirportUIManager> ();
		updateView ();
		updateText ();
	}

	private void updateView(){
		// A new Lang is built from the current gl.Language on every call, so a language change
		// shows on the next redraw.
		Lang _Lang = new Lang ("language", "subbusiness_" + gl.Language);
		// Any value above zero counts as owned: the card then shows monthly profit and a sell
		// button, otherwise the city's buy price and a buy button. The limousine and travel blocks
		// below repeat this with their own fields and sprites.
		if (gl.UserAirport [0, gl.SelectedCityforAirport].hotel > 0) {
			imageHotelFrame.sprite = spriteBuyFrame;
			imageHotelFrame.transform.FindChild ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprite/Airport/buy_busi1");
			imageHotelFrame.transform.FindChild ("TextCost").GetComponent<Text> ().text = "$" + Currency.currency (gl.UserAirport [0, gl.SelectedCityforAirport].hotel_profit) + "K" + _Lang.getString ("month");
			// The icon follows the sign of the profit: an up arrow for positive, a down arrow for
			// negative, a bar for exactly zero.
			if (gl.UserAirport [0, gl.SelectedCityforAirport].hotel_profit > 0) {
				imageHotelFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconArrowUp;
			} else if (gl.UserAirport [0, gl.SelectedCityforAirport].hotel_profit < 0) {
				imageHotelFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconArrowDown;
			} else {
				imageHotelFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconBar;
			}
			buttonHotel.image.sprite = spriteSell;
			buttonHotel.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("sell");
		} else {
			imageHotelFrame.sprite = spriteSellFrame;
			imageHotelFrame.transform.FindChild ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprite/Airport/buy_busi1_off");
			imageHotelFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconCash;
			// Unowned cards show the full list price, without the monthly suffix.
			imageHotelFrame.transform.FindChild ("TextCost").GetComponent<Text> ().text = "$" + Currency.currency (gl.City [gl.SelectedCityforAirport].hotel_price) + "K";
			buttonHotel.image.sprite = spriteBuy;
			buttonHotel.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("buy");
		}

		if (gl.UserAirport [0, gl.SelectedCityforAirport].limousine > 0) {
			imageLimousineFrame.sprite = spriteBuyFrame;
			imageLimousineFrame.transform.FindChild ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprite/Airport/buy_busi2");
			imageLimousineFrame.transform.FindChild ("TextCost").GetComponent<Text> ().text = "$" + Currency.currency (gl.UserAirport [0, gl.SelectedCityforAirport].limousine_profit) + "K" + _Lang.getString ("month");
			if (gl.UserAirport [0, gl.SelectedCityforAirport].limousine_profit > 0) {
				imageLimousineFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconArrowUp;
			} else if (gl.UserAirport [0, gl.SelectedCityforAirport].limousine_profit < 0) {
				imageLimousineFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconArrowDown;
			} else {
				imageLimousineFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconBar;
			}
			buttonLimousine.image.sprite = spriteSell;
			buttonLimousine.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("sell");
		} else {
			imageLimousineFrame.sprite = spriteSellFrame;
			imageLimousineFrame.transform.FindChild ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprite/Airport/buy_busi2_off");
			imageLimousineFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconCash;
			imageLimousineFrame.transform.FindChild ("TextCost").GetComponent<Text> ().text = "$" + Currency.currency (gl.City [gl.SelectedCityforAirport].limousine_price) + "K";
			buttonLimousine.image.sprite = spriteBuy;
			buttonLimousine.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("buy");
		}

		if (gl.UserAirport [0, gl.SelectedCityforAirport].travel_agency > 0) {
			imageTravelFrame.sprite = spriteBuyFrame;
			imageTravelFrame.transform.FindChild ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprite/Airport/buy_busi3");
			imageTravelFrame.transform.FindChild ("TextCost").GetComponent<Text> ().text = "$" + Currency.currency (gl.UserAirport [0, gl.SelectedCityforAirport].travel_agency_profit) + "K" + _Lang.getString ("month");
			if (gl.UserAirport [0, gl.SelectedCityforAirport].travel_agency_profit > 0) {
				imageTravelFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconArrowUp;
			} else if (gl.UserAirport [0, gl.SelectedCityforAirport].travel_agency_profit < 0) {
				imageTravelFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconArrowDown;
			} else {
				imageTravelFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconBar;
			}
			buttonTravel.image.sprite = spriteSell;
			buttonTravel.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("sell");
		} else {
			imageTravelFrame.sprite = spriteSellFrame;
			imageTravelFrame.transform.FindChild ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Sprite/Airport/buy_busi3_off");
			imageTravelFrame.transform.FindChild ("ImageIcon").GetComponent<Image> ().sprite = spriteIconCash;
			imageTravelFrame.transform.FindChild ("TextCost").GetComponent<Text> ().text = "$" + Currency.currency (gl.City [gl.SelectedCityforAirport].travel_agency_price) + "K";
			buttonTravel.image.sprite = spriteBuy;
			buttonTravel.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("buy");
		}
	}

	public void updateText(){
		// Returns without changes if gl is not set, leaving the labels and text_price as they
		// were.
		if (gl == null) {
			return;
		}
		Lang _Lang = new Lang ("language", "subbusiness_" + gl.Language);
		textTitle.text = _Lang.getString ("title");
		imageHotelFrame.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("hotel");
		imageLimousineFrame.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("limousine");
		imageTravelFrame.transform.FindChild ("Text").GetComponent<Text> ().text = _Lang.getString ("travel");
		// SelectItem reads this cached caption instead of loading the language file again.
		text_price = _Lang.getString ("price");
	}

	public void SetHotel(){
		selected_sub_biz = 0;
		// Ownership is read when the card is clicked and decides whether SelectItem offers a sale
		// or a purchase.
		if (gl.UserAirport [0, gl.SelectedCityforAirport].hotel > 0) {
			sub_biz_sell = true;
		} else {
			sub_biz_sell = false;
		}
		SelectItem ();
	}

	public void SetLimousine(){
		selected_sub_biz = 1;
		if (gl.UserAirport [0, gl.SelectedCityforAirport].limousine > 0) {
			sub_biz_sell = true;
		} else {
			sub_biz_sell = false;
		}
		SelectItem ();
	}

	public void SetTravel(){
		selected_sub_biz = 2;
		if (gl.UserAirport [0, gl.SelectedCityforAirport].travel_agency > 0) {
			sub_biz_sell = true;
		} else {
			sub_biz_sell = false;
		}
		SelectItem ();
	}

	private void SelectItem(){
		// Stays 0 if selected_sub_biz is not 0, 1 or 2.
		int itemCost = 0;
		if (selected_sub_biz == 0) {
			itemCost = gl.City [gl.SelectedCityforAirport].hotel_price;
		} else if (selected_sub_biz == 1) {
			itemCost = gl.City [gl.SelectedCityforAirport].limousine_price;
		} else if (selected_sub_biz == 2) {
			itemCost = gl.City [gl.SelectedCityforAirport].travel_agency_price;
		}
		if (sub_biz_sell) {
			// Sales pay 90 percent of the list price, cut to an int: a price of 1500 gives 1350, a
			// price of 15 gives 13. response credits cash by the same formula, so the shown amount
			// matches the payout.
			itemCost = (int)(itemCost * 0.9f);
			gl.MessageAdd = string.Format ("{0} ${1}K", text_price, Currency.currency(itemCost));
			showMessageBox (MESSAGEBOX_TYPE.YES_NO, 105);
		} else if (itemCost > gl.CompanyCash[0]) {
			showMessageBox (MESSAGEBOX_TYPE.YES, 44);
		} else {
			// gl.MessageAdd carries the formatted text into the message box: the caption, then $,
			// the amount and K.
			gl.MessageAdd = string.Format ("{0} ${1}K", text_price, Currency.currency(itemCost));
			showMessageBox (MESSAGEBOX_TYPE.YES_NO, 30);
		}
	}

	public void Close(){
		gl.PlaySound_ClosingPage ();
		gl.IsAirportSubView = false;
		Destroy (transform.parent.gameObject);
	}

	protected override void closeMessageYes(){
		// Base handling runs first; the trade direction then comes from sub_biz_sell as it was set
		// when the card was picked.
		base.closeMessageYes ();
		if (sub_biz_sell) {
			request_idx = REQUEST.SELL_SUBBIZ;
		} else {
			request_idx = REQUEST.BUY_SUBBIZ;
		}
		response();
	}

	private void response(){
		if (request_idx == REQUEST.BUY_SUBBIZ) {
			// The notice is queued before the state change, and the three refresh calls below run
			// after it, so the panel, cash and totals all reflect the new ownership.
			showDelayMessageBox (MESSAGEBOX_TYPE.NOTICE, 26);
			if (selected_sub_biz == 0) {
				// Ownership becomes 1 and the full city price is taken from cash; the cash check
				// was done earlier in SelectItem.
				gl.UserAirport [0, gl.SelectedCityforAirport].hotel = 1;
				gl.CompanyCash [0] -= gl.City [gl.SelectedCityforAirport].hotel_price;
			} else if (selected_sub_biz == 1) {
				gl.UserAirport [0, gl.SelectedCityforAirport].limousine = 1;
				gl.CompanyCash [0] -= gl.City [gl.SelectedCityforAirport].limousine_price;
			} else if (selected_sub_biz == 2) {
				gl.UserAirport [0, gl.SelectedCityforAirport].travel_agency = 1;
				gl.CompanyCash [0] -= gl.City [gl.SelectedCityforAirport].travel_agency_price;
			}
			updateView ();
			UpdateMoneyView ();
			_AirportUIManager.updateTotalView ();
		} else if (request_idx == REQUEST.SELL_SUBBIZ) {
			showDelayMessageBox (MESSAGEBOX_TYPE.NOTICE, 26);
			if (selected_sub_biz == 0) {
				gl.UserAirport [0, gl.SelectedCityforAirport].hotel = 0;
				// Selling resets the flag to 0 and credits the same truncated 90 percent that
				// SelectItem showed.
				gl.CompanyCash [0] +=  (int) (gl.City [gl.SelectedCityforAirport].hotel_price * 0.9f);
			} else if (selected_sub_biz == 1) {
				gl.UserAirport [0, gl.SelectedCityforAirport].limousine = 0;
				gl.CompanyCash [0] += (int) (gl.City [gl.SelectedCityforAirport].limousine_price * 0.9f);
			} else if (selected_sub_biz == 2) {
				gl.UserAirport [0, gl.SelectedCityforAirport].travel_agency = 0;
				gl.CompanyCash [0] += (int) (gl.City [gl.SelectedCityforAirport].travel_agency_price * 0.9f);
			}
			updateView ();
			UpdateMoneyView ();
			_AirportUIManager.updateTotalView ();
		}
	}
}

/*
 * Fills an airport info panel for the city in gl.SelectedCityforAirport, reading everything from
 * the shared Global component: localized labels, level, owner, slot use, traffic figures, route
 * counts and the on/off images for three side businesses. Awake caches the Global found by tag,
 * and OnEnable then calls updateView and shows or hides the route and company-list buttons
 * depending on gl.IsAirportFromMakeRoute. updateView uses ownership and level to decide whether
 * the buy/upgrade button appears and which sprites it uses. It applies the tutorial lock last.
 * Help records help state on Global and instantiates a help prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class AirportInfoManager : MonoBehaviour {
	Global gl;
	public Text textAirportLevel;
	public Text textAirportName;
	public Button buttonAirportSetting;
	public Text textOwner;
	public Text textUsedSlot;
	public Text textTotalSlot;
	public Text textPassenger;
	public Text textCargo;

	public Button buttonShowRoute;
	public Text textTotalRouteText;
	public Text textTotalRoute;
	public Text textMyRouteText;
	public Text textMyRoute;

	public Button buttonCompanyList;
	public Button buttonBuyAirport;
	public Button buttonSubBusiness;
	public Image imageHotel;
	public Image imageLimousine;
	public Image imageTravel;

	public Button buttonAirportDesign;

	public Sprite spriteBuyAirport;
	public Sprite spriteBuyAirportDn;
	public Sprite spriteUpgradeAirport;
	public Sprite spriteUpgradeAirportDn;

	public Sprite spriteHotelOn;
	public Sprite spriteHotelOff;
	public Sprite spriteLimousineOn;
	public Sprite spriteLimousineOff;
	public Sprite spriteTravelOn;
	public Sprite spriteTravelOff;

	/// <summary>
	/// Awake runs before OnEnable on the same object, so gl is already cached when OnEnable first
	/// calls updateView.
	/// </summary>
	void Awake() {
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
	}

	void OnEnable () {
		updateView ();

		// This runs after updateView, which only changes the enabled state of these two buttons,
		// so the active state set here is the one that sticks.
		if(gl.IsAirportFromMakeRoute) {
			buttonShowRoute.gameObject.SetActive(false);
			buttonCompanyList.gameObject.SetActive(false);
		}
		else {
			buttonShowRoute.gameObject.SetActive(true);
			buttonCompanyList.gameObject.SetActive(true);
		}
	}

	public void updateView() {

		if (gl == null) {
			return;
		}
		// A new Lang is built on every refresh; its second key ends with gl.Language, so a
		// language change shows up on the next call.
		Lang lang = new Lang ("language", "airport_ui_" + gl.Language.ToString ());

		textTotalRouteText.text = lang.getString("totalroute");
		textMyRouteText.text = lang.getString("myroute");

		// Row 0 of UserAirport is used throughout as the player's own data. The sub-business
		// button is enabled if the player owns slots here or has a hotel, limousine or travel
		// agency set to exactly 1. During the tutorial it is always disabled.
		if(!gl.TutorialOn) {
			if(gl.UserAirport[0, gl.SelectedCityforAirport].owned_slot > 0) {
				SetGui.SetButtonEnable (buttonSubBusiness);
			}
			else if(gl.UserAirport[0, gl.SelectedCityforAirport].hotel == 1
			     || gl.UserAirport[0, gl.SelectedCityforAirport].limousine == 1
				 || gl.UserAirport[0, gl.SelectedCityforAirport].travel_agency == 1) {
				SetGui.SetButtonEnable (buttonSubBusiness);
			}
			else {
				SetGui.SetButtonDisable (buttonSubBusiness);
			}
		}
		else {
			SetGui.SetButtonDisable (buttonSubBusiness);
		}

		// own holds company index plus one, and 0 means nobody owns the airport. For example, with
		// CompanyIndex 2 the airport is the player's when own is 3.
		if(gl.AirportInfo[gl.SelectedCityforAirport].own == gl.CompanyIndex + 1) {
			// 내 공항
			buttonAirportSetting.gameObject.SetActive(true);

			// Stored levels 0 through 6 can still be upgraded; at 7 or higher the button is
			// hidden.
			if(gl.AirportInfo[gl.SelectedCityforAirport].level < 7) {
				// 업그레이드
				buttonBuyAirport.image.sprite = spriteUpgradeAirport;
				// A fresh SpriteState replaces the whole state, so only the pressed sprite is set
				// and the other transition sprites are left empty.
				SpriteState ss = new SpriteState();
				ss.pressedSprite = spriteUpgradeAirportDn;
				buttonBuyAirport.spriteState = ss;

				// While upgrade_turn is still later than the current TurnNum, the upgrade button
				// stays hidden.
				if(gl.AirportInfo[gl.SelectedCityforAirport].upgrade_turn > gl.TurnNum) {
					buttonBuyAirport.gameObject.SetActive(false);
				}
				else {
					buttonBuyAirport.gameObject.SetActive(true);
				}
			}
			else {
				buttonBuyAirport.gameObject.SetActive(false);
			}
		}
		else {
			// An unowned airport offers the buy button; an airport owned by another company shows
			// neither buy nor settings.
			if(gl.AirportInfo[gl.SelectedCityforAirport].own == 0) {
				// 구입하기
				buttonBuyAirport.image.sprite = spriteBuyAirport;
				SpriteState ss = new SpriteState();
				ss.pressedSprite = spriteBuyAirportDn;
				buttonBuyAirport.spriteState = ss;
				buttonBuyAirport.gameObject.SetActive(true);
			}
			else {
				buttonBuyAirport.gameObject.SetActive(false);
			}
			buttonAirportSetting.gameObject.SetActive(false);
		}

		textAirportName.text = string.Format("{0}({1})", gl.AirportInfo[gl.SelectedCityforAirport].name, gl.AirportInfo[gl.SelectedCityforAirport].code);
		// Level is stored zero-based and shown one-based, so a stored 0 displays as "1".
		textAirportLevel.text = string.Format("{0}", (gl.AirportInfo[gl.SelectedCityforAirport].level + 1).ToString());

		if(gl.AirportInfo[gl.SelectedCityforAirport].own > 0) {
			// own minus one indexes CompanyName; own 1 reads CompanyName[0].
			textOwner.text = string.Format("{0}", gl.CompanyName[gl.AirportInfo[gl.SelectedCityforAirport].own - 1]);
		}
		else {
			textOwner.text = "National";
		}

		textUsedSlot.text = string.Format("{0} ", gl.AirportInfo[gl.SelectedCityforAirport].used_slot.ToString());
		// The used-slot text is assigned first so preferredWidth reflects the new number. The
		// total text is then placed right after it, and the trailing space in "{0} " becomes the
		// gap before "/".
		textTotalSlot.GetComponent<RectTransform> ().localPosition = new Vector2(textUsedSlot.GetComponent<RectTransform>().localPosition.x + textUsedSlot.preferredWidth, textTotalSlot.GetComponent<RectTransform>().localPosition.y);

		textTotalSlot.text = string.Format("/ {0}", gl.AirportInfo[gl.SelectedCityforAirport].total_slot.ToString());
		textPassenger.text = string.Format("{0}", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].passenger_num));
		textCargo.text = string.Format("{0}", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].cargo_ton));

		textTotalRoute.text = string.Format("{0}", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].route_num));

		// Counts the player's routes with classify 0 and classify 1 that touch this city and
		// airport. Counts of 3 and 2 display as "3/2/5".
		int Pnum = getRouteNuminAirport (0, gl.SelectedCityforAirport, gl.SelectedAirportforAirport, 0);
		int Cnum = getRouteNuminAirport (0, gl.SelectedCityforAirport, gl.SelectedAirportforAirport, 1);

		textMyRoute.text = string.Format("{0}/{1}/{2}", Pnum.ToString(), Cnum.ToString(), (Pnum + Cnum).ToString());

		// These images test for any value above 0, while the sub-business check above tests for
		// exactly 1.
		if (gl.UserAirport [0, gl.SelectedCityforAirport].hotel > 0) {
			imageHotel.sprite = spriteHotelOn;		
		} else {
			imageHotel.sprite = spriteHotelOff;
		}
		if (gl.UserAirport [0, gl.SelectedCityforAirport].limousine > 0) {
			imageLimousine.sprite = spriteLimousineOn;		
		} else {
			imageLimousine.sprite = spriteLimousineOff;
		}
		if (gl.UserAirport [0, gl.SelectedCityforAirport].travel_agency > 0) {
			imageTravel.sprite = spriteTravelOn;		
		} else {
			imageTravel.sprite = spriteTravelOff;
		}

		// This runs last, so during the tutorial it overrides the enabled state of these four
		// buttons whatever the branches above chose.
		if(gl.TutorialOn) {
			SetGui.SetButtonDisable(buttonBuyAirport);
			SetGui.SetButtonDisable(buttonCompanyList);
			SetGui.SetButtonDisable(buttonShowRoute);
			SetGui.SetButtonDisable(buttonAirportSetting);
		}
		else {
			SetGui.SetButtonEnable(buttonBuyAirport);
			SetGui.SetButtonEnable(buttonCompanyList);
			SetGui.SetButtonEnable(buttonShowRoute);
			SetGui.SetButtonEnable(buttonAirportSetting);
		}
	}

	/// <summary>
	/// Scans the first RouteNum[_player] entries of Route[_player]. A route is counted once if
	/// either endpoint matches both the city and the airport, so a route whose two ends both match
	/// still adds only 1.
	/// </summary>
	int getRouteNuminAirport(int _player, int _city, int _airport, int _classify) {
		int t = 0;
		
		for( int i = 0 ; i < gl.RouteNum[_player] ; i++ ) {
			if(gl.Route[_player][i].classify == _classify) {
				if((gl.Route[_player][i].city[0] == _city && gl.Route[_player][i].airport[0] == _airport)
				   || (gl.Route[_player][i].city[1] == _city && gl.Route[_player][i].airport[1] == _airport)) {
					t++;
				}
			}			
		}

		return t;
	}

	/// <summary>
	/// Resets HelpNum, plays the help sound, sets IsAirportSubView and instantiates the HelpVC
	/// prefab from Resources.
	/// </summary>
	public void Help() {
		if(gl != null) {
			gl.HelpNum = 0;
		}
		gl.PlaySound_HelpButton();

		gl.IsAirportSubView = true;
		GameObject go = Resources.Load<GameObject>("SubView/HelpVC");

		Instantiate (go);
	}
}

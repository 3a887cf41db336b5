/*
 * Builds the panel for opening a route through a stopover, where gl.CityForRoute holds three
 * cities joined by two legs. Start caches the child UI elements and localizes the labels. It then
 * calls GetAvailablePlanes, which counts idle planes that fit the route, and UpdateView, which
 * shows each city's slot, counter or warehouse, and office state along with leg distances, flight
 * times and competitor buttons. UpdateView gathers its checks into check_route, which decides
 * whether the open button is enabled. The remaining handlers play a sound, set flags on the static
 * gl, then load a prefab from Resources and/or destroy the panel's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Etc.Classes;



public class MakeRouteStopOver : NetworkObject {

	/// <summary>
	/// Created in Start from a file chosen by language number; GetAvailablePlanes and UpdateView
	/// both read strings from it, so it must exist before they run.
	/// </summary>
	private Etc.Classes.Lang.Lang lang_mgr;

	//view
	public Image imagePlane;
	public Text textTitle;
	public Text textPlane;
	/// <summary>
	/// Three-element arrays are indexed by city position in gl.CityForRoute; index 1 is the city
	/// shared by both legs.
	/// </summary>
	public Image[] imageAirport = new Image[3];
	public Image[] imageSlot = new Image[3];
	public Image[] imageCounter = new Image[3];
	public Image[] imageOffice = new Image[3];
	/// <summary>
	/// Two-element arrays are indexed by leg: 0 covers CityForRoute[0] to [1], and 1 covers [1] to
	/// [2].
	/// </summary>
	public Text[] textDistance = new Text[2];
	public Text[] textFlightTime = new Text[2];
	public Button[] buttonCompetitor = new Button[2];
	/// <summary>
	/// These non-public arrays and fields are filled in Start by child-name lookup under the public
	/// images.
	/// </summary>
	Text[] textAirport = new Text[3];
	Text[] textCity = new Text[3];
	Text[] textSlot = new Text[3];
	Text[] textSlotValue = new Text[3];
	Text[] textCounter = new Text[3];
	Text[] textCounterValue = new Text[3];
	Text[] textOffice = new Text[3];
	Text[] textOfficeValue = new Text[3];

	Button[] buttonSlot = new Button[3];
	Button[] buttonCounter = new Button[3];
	Button[] buttonOffice = new Button[3];
	Button buttonPlane;
	Text textPlaneValue;
	Text textRange;

	public Button buttonOpen;
	/// <summary>
	/// UpdateView picks entries by fixed index for each state, for example 8 and 9 for the plane
	/// button and 10 and 11 for the competitor buttons.
	/// </summary>
	public Sprite[] spriteButton = new Sprite[12];

	/// <summary>
	/// EN, IT and ES use the larger size 30; every other language uses 25.
	/// </summary>
	const int ASCII_FONT_SIZE = 30;
	const int UNICODE_FONT_SIZE = 25;

	/// <summary>
	/// Count and display text of qualifying idle planes, both rebuilt by GetAvailablePlanes;
	/// plane_type is scratch for the current plane in that loop.
	/// </summary>
	private int available_planes;
	private string available_planes_name; //機種一覧
	private int plane_type;

	/// <summary>
	/// check_route starts true in each UpdateView and is cleared by any failed requirement.
	/// range_enough is only ever set to true, by GetAvailablePlanes.
	/// </summary>
	private bool check_route;
	private bool range_enough;



	void Start () {
		gl.HelpNum = 2;

		lang_mgr = new Etc.Classes.Lang.Lang ("language", "makeroute_"+gl.Language );

		int font_size = UNICODE_FONT_SIZE;
		if (gl.Language == (int)Language_List.EN || gl.Language == (int)Language_List.IT || gl.Language == (int)Language_List.ES) {
			font_size = ASCII_FONT_SIZE;
		}

		textTitle.text = lang_mgr.getString ("new_route_open");

		// Child objects carry the city index as a suffix, so imageSlot[1] holds "TextSlot1",
		// "TextSlotValue1" and "ButtonSlot1".
		for (int i = 0; i < 3; i++) {
			
			textAirport[i] = imageAirport[i].transform.FindChild( "TextAirport" + i).GetComponent<Text>();
			textCity[i] = imageAirport[i].transform.FindChild( "TextCity" + i).GetComponent<Text>();
			textSlot[i] = imageSlot[i].transform.FindChild( "TextSlot" + i).GetComponent<Text>();
			textSlotValue[i] = imageSlot[i].transform.FindChild( "TextSlotValue" + i).GetComponent<Text>();
			buttonSlot[i] = imageSlot[i].transform.FindChild( "ButtonSlot" + i).GetComponent<Button>();
			textCounter[i] = imageCounter[i].transform.FindChild( "TextCounter" + i).GetComponent<Text>();
			textCounterValue[i] = imageCounter[i].transform.FindChild( "TextCounterValue" + i).GetComponent<Text>();
			buttonCounter[i] = imageCounter[i].transform.FindChild( "ButtonCounter" + i).GetComponent<Button>();
			textOffice[i] = imageOffice[i].transform.FindChild( "TextOffice" + i).GetComponent<Text>();
			textOfficeValue[i] = imageOffice[i].transform.FindChild( "TextOfficeValue" + i).GetComponent<Text>();
			buttonOffice[i] = imageOffice[i].transform.FindChild( "ButtonOffice" + i).GetComponent<Button>();
			buttonPlane = imagePlane.transform.FindChild("ButtonPlane").GetComponent<Button>();
			textPlaneValue = imagePlane.transform.FindChild("TextPlaneValue").GetComponent<Text>();
			textRange = imagePlane.transform.FindChild("TextRange").GetComponent<Text>();

			textSlot[i].text = lang_mgr.getString ("available_slot");
			textCounter[i].text = lang_mgr.getString ("counter");
			textOffice[i].text = lang_mgr.getString ("office");
			textCity[i].fontSize = font_size;
			textSlot[i].fontSize = font_size;
			textCounter[i].fontSize = font_size;
			textOffice[i].fontSize = font_size;
			textSlotValue[i].fontSize = font_size;
			textCounterValue[i].fontSize = font_size;
			textOfficeValue[i].fontSize = font_size;	
		}
		textPlane.text = lang_mgr.getString ("available_planes");
		textPlane.fontSize = font_size;
		buttonOpen.transform.FindChild ("Text").GetComponent<Text> ().text = lang_mgr.getString ("open_route");

		check_route = true;

		// GetAvailablePlanes must run first because UpdateView reads available_planes,
		// available_planes_name and range_enough.
		GetAvailablePlanes();
		UpdateView();
	}

	/// <summary>
	/// Takes the longer leg as the required range, e.g. legs of 3000 and 5000 give 5000; the second
	/// leg is checked only when CityForRoute[2] &gt; -1. It then scans the player's planes in
	/// gl.Plane[0] that have no route (route_idx == -1). It counts those whose type matches
	/// gl.IsCargo, whose order is Ok, whose lifetime is above NG, whose own range covers the
	/// distance, and whose model range is at least 9800.
	/// </summary>
	public void GetAvailablePlanes(){
		available_planes = 0;
		available_planes_name = string.Empty;
		int distance = gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1]); 
		if (gl.CityForRoute [2] > -1 && distance < gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2])) {
			distance = gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2]);
		}
		for (int i = 0; i < gl.PlaneNum [0]; i++) {
			if (gl.Plane [0] [i].route_idx == -1) {
				if (gl.Plane [0] [i].flight_range >= distance) {
					// This is set on range alone, before the type, order and lifetime filters, so
					// an idle plane that fails those filters still sets it.
					range_enough = true;
				}
				// A model with any seat class counts as passenger; zero classes means cargo.
				if (gl.PlaneInfo [gl.Plane [0] [i].model].classnum > 0) {
					plane_type = (int)Gs.PassengerPlane;
				} else {
					plane_type = (int)Gs.CargoPlane;
				}
				if (plane_type == gl.IsCargo
				    && gl.Plane [0] [i].order_status == (int)Gs.OrderStatus.Ok 
				    && gl.Plane [0] [i].lifetime_left > (int)Gs.LifeTimeLeft.NG&& gl.Plane [0] [i].flight_range >= distance && gl.PlaneInfo[gl.Plane[0][i].model].flight_range>=9800) {

					available_planes++;
					// The name list keeps only two names, e.g. planes A, B, C, D give "A, B" plus
					// the "and_more" text; planes after the third only raise the count.
					if (available_planes == 1) {
						available_planes_name = gl.PlaneInfo [gl.Plane [0] [i].model].name;
					} else if (available_planes < 3) {
						available_planes_name = available_planes_name + ", " + gl.PlaneInfo [gl.Plane [0] [i].model].name;
					} else if (available_planes == 3) {
						available_planes_name = available_planes_name + lang_mgr.getString("and_more");
					}
				}
			}
		}
		Debug.Log ("available_planes_name = " +available_planes_name);
	}




	/// <summary>
	/// Recomputes every indicator from gl and available_planes, and enables buttonOpen only if all
	/// checks pass.
	/// </summary>
	public void UpdateView(){
		
		
		check_route = true;


		// With a usable plane, the plane button is locked with its add icon hidden; with none, it
		// stays clickable and the route is blocked.
		if (available_planes > 0) {
			textPlaneValue.text = available_planes_name;
			buttonPlane.interactable = false;
			buttonPlane.image.sprite = spriteButton [8];
			buttonPlane.transform.FindChild ("ImageAdd").gameObject.SetActive (false);

		} else {
			textPlaneValue.text = lang_mgr.getString("no");
			buttonPlane.interactable = true;
			buttonPlane.image.sprite = spriteButton [9];
			buttonPlane.transform.FindChild ("ImageAdd").gameObject.SetActive (true);
			check_route = false;
			Debug.Log ("no plane");
		}

		if (gl.DistanceUnits == (int)Gs.DistanceUnits.KM) {
			textDistance [0].text = gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1]).ToString () + "km";
			textDistance [1].text = gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2]).ToString () + "km";
		} else {
			textDistance [0].text = gl.Kilometers2Miles (gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1])).ToString () + lang_mgr.getString("mile");
			textDistance [1].text = gl.Kilometers2Miles (gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2])).ToString () + lang_mgr.getString("mile");
		}

		// The result is split as minutes, so 135 becomes "2:15"; both legs use the same 0.8f
		// argument.
		int flight_time_0 = gl.GetFlightTime (gl.CityForRoute [0], gl.CityForRoute [1],0.8f);
		int flight_time_1 = gl.GetFlightTime (gl.CityForRoute [1], gl.CityForRoute [2],0.8f);
		textFlightTime [0].text = string.Format ("{0} {1}:{2:00}",lang_mgr.getString("est"),flight_time_0 / 60, flight_time_0 % 60);
		textFlightTime [1].text = string.Format ("{0} {1}:{2:00}",lang_mgr.getString("est"),flight_time_1 / 60, flight_time_1 % 60);
		for (int i = 0; i < 2; i++) {
			// The competitor button is active only when other companies of the current
			// passenger/cargo kind fly this leg, and never during the tutorial.
			if (gl.RouteSum [gl.CityForRoute [i], gl.CityForRoute [i + 1]].company_num [gl.IsCargo] > 0) {
				buttonCompetitor [i].image.sprite = spriteButton [11];
				if (!gl.TutorialOn) {
					buttonCompetitor [i].interactable = true;
				} else {
					buttonCompetitor [i].interactable = false;
				}
			} else {
				buttonCompetitor [i].interactable = false;
				buttonCompetitor [i].image.sprite = spriteButton [10];
			}
		}



		for (int i = 0; i < 3; i++) {

			textCity [i].text = gl.City [gl.CityForRoute [i]].name;
			textAirport [i].text = gl.AirportInfo [gl.CityForRoute [i]].name;
			// Free slots must exceed minimum, so end cities need at least 1 and the stopover needs
			// at least 2. For example, 5 owned and 4 used leaves 1 free, which passes at an end
			// and fails at the stopover.
			int minimum=0;
			if(i==1){
				minimum=1;
			}
			// The slot button is always clickable whatever the count.
			buttonSlot [i].image.sprite = spriteButton [1];
			buttonSlot [i].interactable = true;
			buttonSlot [i].transform.FindChild ("ImageAdd").gameObject.SetActive (true);
			if (gl.UserAirport [0, gl.CityForRoute [i]].owned_slot - gl.UserAirport [0, gl.CityForRoute [i]].used_slot > minimum) {
				textSlotValue [i].text = string.Empty + (gl.UserAirport [0, gl.CityForRoute [i]].owned_slot - gl.UserAirport [0, gl.CityForRoute [i]].used_slot);
				textSlotValue [i].color = gl.Yellow;
			} else {
				textSlotValue [i].text = lang_mgr.getString ("no");
				textSlotValue [i].color = gl.Red;
				check_route = false;
				Debug.Log ("no slot(city"+i+")");
			}


			if (gl.IsCargo == (int)Gs.PassengerPlane) {
				// A counter value of 0 shows "not_yet" and 100 shows "100%"; both are red and
				// block the route. Any other value shows counter_usage to one decimal place.
				if (gl.UserAirport [0, gl.CityForRoute [i]].counter == 0 || gl.UserAirport [0, gl.CityForRoute [i]].counter == 100) {
					buttonCounter [i].image.sprite = spriteButton [3];
					buttonCounter [i].interactable = true;
					buttonCounter [i].transform.FindChild ("ImageAdd").gameObject.SetActive (true);
					if (gl.UserAirport [0, gl.CityForRoute [i]].counter == 0) {
						textCounterValue [i].text = lang_mgr.getString ("not_yet");
					} else {
						textCounterValue [i].text = "100%";
					}
					textCounterValue [i].color = gl.Red;
					check_route = false;
					Debug.Log ("no counter(city"+i+")");
				} else {
					buttonCounter [i].image.sprite = spriteButton [2];
					buttonCounter [i].interactable = false;
					buttonCounter [i].transform.FindChild ("ImageAdd").gameObject.SetActive (false);
					textCounterValue [i].text = string.Format ("{0:0.0}", gl.UserAirport [0, gl.CityForRoute [i]].counter_usage) + "%";
					textCounterValue [i].color = gl.Yellow;
				}
			} else { //CargoPlane
				// For cargo, the counter row is relabelled and checks the warehouse instead.
				textCounter[i].text = lang_mgr.getString("cargo_storage");
				if (gl.UserAirport [0, gl.CityForRoute [i]].warehouse == (int)Gs.CargoWarehouse.OK) {
					buttonCounter [i].image.sprite = spriteButton [4];
					buttonCounter [i].interactable = false;
					buttonCounter [i].transform.FindChild ("ImageAdd").gameObject.SetActive (false);
					textCounterValue [i].text = lang_mgr.getString("running");
					textCounterValue [i].color = gl.Yellow;
				} else {
					buttonCounter [i].image.sprite = spriteButton [5];
					buttonCounter [i].interactable = true;
					buttonCounter [i].transform.FindChild ("ImageAdd").gameObject.SetActive (true);
					textCounterValue [i].text = lang_mgr.getString ("not_yet");
					textCounterValue [i].color = gl.Red;
					check_route = false;
					Debug.Log ("no warehouse(city"+i+")");
				}

			}
			// The office uses the same rule as the passenger counter: 0 or 100 blocks the route,
			// and otherwise office_usage is shown.
			if (gl.UserAirport [0, gl.CityForRoute [i]].office == 0 || gl.UserAirport [0, gl.CityForRoute [i]].office == 100) {
				buttonOffice [i].image.sprite = spriteButton [7];
				buttonOffice [i].interactable = true;
				buttonOffice [i].transform.FindChild("ImageAdd").gameObject.SetActive (true);
				if (gl.UserAirport [0, gl.CityForRoute [i]].office == 0) {
					textOfficeValue [i].text = lang_mgr.getString ("not_yet");
				} else {
					textOfficeValue [i].text = "100%";
				}
				textOfficeValue [i].color = gl.Red;
				check_route = false;
				Debug.Log ("no office(city"+i+")");
			} else {
				buttonOffice [i].image.sprite = spriteButton [6];
				buttonOffice [i].interactable = false;
				buttonOffice [i].transform.FindChild ("ImageAdd").gameObject.SetActive (false);
				textOfficeValue [i].text = string.Format ("{0:0.0}", gl.UserAirport [0, gl.CityForRoute [i]].office_usage) + "%";
				textOfficeValue [i].color = gl.Yellow;
			}
		}
		if (range_enough) {
			textRange.text = string.Empty;
		}else{
			textRange.text = lang_mgr.getString("not_enough_range");
		}
		if (check_route) {
			buttonOpen.interactable = true;
		} else {
			buttonOpen.interactable = false;
		}

	}

	/// <summary>
	/// sender is a city position from 0 to 2. The selected city and airport are stored in gl before
	/// the panel's parent is destroyed, then the main objects are hidden and the airport objects
	/// shown.
	/// </summary>
	public void AirportFromMakeRoute(int sender){
		gl.PlaySound_OpeningPage ();
		gl.IsAirportView = true;
		gl.IsAirportFromMakeRoute = true;
		gl.SelectedCityforAirport = gl.CityForRoute [sender];
		gl.SelectedAirportforAirport = gl.AirportForRoute [sender];
		Destroy (this.gameObject.transform.parent.gameObject);
		gl.IsAirportView = true;
		SceneLoader.GameMainScene.SetGameMainObject (false, false);
		SceneLoader.AirportScene.SetAirportObject (true);
	}

	/// <summary>
	/// Opens the buy-plane view on top of this panel without destroying it, with
	/// IsBuyPlaneFromSeatOrUpgrade cleared.
	/// </summary>
	public void OrderPlane(){
		gl.PlaySound_OpeningPage ();
		gl.IsBuyPlaneFromSeatOrUpgrade = false;
		GameObject buyplane = (GameObject)Resources.Load ("SubView/BuyPlane/BuyPlaneVC");
		Instantiate (buyplane);
	}

	/// <summary>
	/// Resets the saved scroll index and offset so the plane list opens at its start, then replaces
	/// this panel with it.
	/// </summary>
	public void OpenRoute(){
		gl.PlaySound_OpeningPage ();
		GameObject select_planes = (GameObject)Resources.Load ("SubView/MakeRoute/SelectPlanesVC");
		gl.IsSeatConfigurationFromPlaneDetail = true; //これだけ使えればよい
		gl.SaveSelectPlanesScrollStartIndex = 0;
		gl.SaveSelectPlanesScrollOffset = Vector3.zero; //スクロール位置の初期化
		Instantiate (select_planes);
		Destroy (this.gameObject.transform.parent.gameObject);
	}

	/// <summary>
	/// sender is a leg index, 0 or 1, stored in gl.MakeRouteIdx before the competitor list replaces
	/// this panel.
	/// </summary>
	public void ViewCompetitor(int sender){
		gl.PlaySound_OpeningPage ();
		gl.MakeRouteIdx = sender;
		GameObject competitor_list = (GameObject)Resources.Load ("SubView/CompetitorList/CompetitorListVC");
		Instantiate (competitor_list);
		gl.IsViewCompetitorFromMakeRoute = true;
		Destroy (this.gameObject.transform.parent.gameObject);
	}

	/// <summary>
	/// Adds the help view on top and keeps this panel.
	/// </summary>
	public void Help(){
		gl.PlaySound_HelpButton ();
		GameObject help = (GameObject)Resources.Load ("SubView/HelpVC");
		Instantiate (help);	

	}

	/// <summary>
	/// Clears gl.IsNewRoute, then removes the panel by destroying its parent object.
	/// </summary>
	public void Close(){
		gl.PlaySound_ClosingPage ();
		gl.IsNewRoute = false;
		Destroy (this.gameObject.transform.parent.gameObject);

	}

}

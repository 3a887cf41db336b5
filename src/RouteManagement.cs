/*
 * Shows one route of one company and lets the player edit it, reading and writing gl.Route,
 * gl.RoutePre, gl.Plane and gl.UserAirport. Start and every list step call updateAll, which
 * rebuilds the filtered list of route indices, loads the localized labels, redraws every panel
 * and, when gl.CompanyIndex is 0, collects the planes that could serve the route. updateView turns
 * gl.ItemOrderIndex into gl.SelectedRoute through that list, clamps the fares, and then sets every
 * label, arrow and button. Swapping and closing both run through Response; closing needs a
 * confirmed message box first and ends with a delayed message whose close leaves the screen. A
 * stop-over route is two adjacent gl.Route entries: leg one has stop_over 1 and leg two, the next
 * entry, has stop_over 2.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Route detail screen built on NetworkObject; it overrides that base's message-box hooks
/// ChangeViewByMessageClose and closeMessageYes so that confirmations and notices can drive the
/// close and navigate steps.
/// </summary>
public class RouteManagement : NetworkObject {
	
	/// <summary>
	/// Size of route[]; getRouteByType writes up to one entry per route of the company, so
	/// gl.RouteNum for any company must stay at or below 4000.
	/// </summary>
	const int Max_Route_Number = 4000;

	// GUI
	public Text textTitle;

	public Text textStartCity, textStartAirport;
	public Button buttonStartAirport;
	public Text textEndCity, textEndAirport;
	public Button buttonEndAirport;
	public Image imageStopOver;
	public Image imageCodeShare;
	public Text textDistance, textFlightTime;

	public Button buttonSwap, buttonBack;
	public Button buttonLeft, buttonRight;
	
	public Image imageNewRoute;
	public Text textNewRouteText;

	public Text textProfitText, textProfit;
	public Image imageProfitVariation;
	public Text textProfitVariation;

	public Text textPassengerText, textPassenger;
	public Image imagePassengerVariation;
	public Text textPassengerVariation;

	public Text textSatisfactionText, textSatisfaction;
	
	public Text textOccupancyText, textOccupancy;
	public Image imageOccupancyVariation;
	public Text textOccupancyVariation;

	public Image imageEcoState;
	public Text textEcoPer;
	public Image imageBusState;
	public Text textBusPer;
	public Image imageFirstState;
	public Text textFirstPer;

	public Sprite spriteArrowUp;
	public Sprite spriteArrowDown;
	public Sprite spriteStopOver1;
	public Sprite spriteStopOver2;
	public Sprite spriteCargo;

	public Button buttonSetAirplanes;
	/// <summary>
	/// One text per plane slot; a route holds up to five planes in plane_idx, and updateView fills
	/// or blanks each of these five texts to match.
	/// </summary>
	public Text[] textAirplanes = new Text[5];
	public Text textAirplaneSquad;

	public Button buttonSetSchedules;
	public Text textSchedulesText, textSchedules;
	public Image imageSchedulesVariation;
	public Text textSchedulesVariation;

	public Text textFareText;
	public Image imageEcoCost;
	public Text textEcoCost, textEcoRate;
	public Image imageEcoCostVariation;
	public Text textEcoCostVariation;

	public Image imageBusCost;
	public Text textBusCost, textBusRate;
	public Image imageBusCostVariation;
	public Text textBusCostVariation;

	public Image imageFirstCost;
	public Text textFirstCost, textFirstRate;
	public Image imageFirstCostVariation;
	public Text textFirstCostVariation;

	public Button buttonSetService;
	public GameObject _RouteService;
	public Text textServiceText, textServiceSatisfaction;

	public Button buttonCompetitors;
	public Text textCompetitorsText, textCompetitors;

	public Button buttonFavorite, buttonCloseRoute;
	/// <summary>
	/// Index 0 is the unmarked sprite and index 1 the marked one; updateView tints the marked
	/// sprite by the route's favorite value.
	/// </summary>
	public Sprite[] spriteFavorite = new Sprite[2];

	/// <summary>
	/// Panel of mark choices opened by TabFavorite; OnSetFavoriteMarking hides it again once a mark
	/// is chosen.
	/// </summary>
	public GameObject FrameRouteMarking;

	// Variables
	float range;
	/// <summary>
	/// Number of filled plane slots on the selected route, counted by planeCheck and shown as the
	/// squad size.
	/// </summary>
	int plane_num;
	int changed_schedule;
	/// <summary>
	/// Length of the valid prefix of route[]; entries past it are left over from earlier builds and
	/// are never read.
	/// </summary>
	int total_item_num;
	/// <summary>
	/// Scratch value in checkAvailablePlanes: 0 when the plane's model has seat classes (classnum
	/// &gt; 0), otherwise 1, so it can be compared directly with gl.IsCargo.
	/// </summary>
	int plane_type;
	/// <summary>
	/// Reset on every checkAvailablePlanes call and set to true when any plane now assigned to the
	/// route has the model GameConstants.Concorde_Idx.
	/// </summary>
	bool selected_concorde;
	/// <summary>
	/// Count of valid entries in available_plane_list; SetAirplanes shows a message box and opens
	/// nothing when it is 0.
	/// </summary>
	int available_planes;

	/// <summary>
	/// Maps a position in the filtered list to an index into gl.Route[gl.CompanyIndex]; built by
	/// getRouteByType and read by updateView.
	/// </summary>
	int[] route = new int[Max_Route_Number];
	/// <summary>
	/// Indices into gl.Plane[gl.CompanyIndex]: the route's own planes come first, then free
	/// candidates, and the loop stops at 500 so it never writes past the end.
	/// </summary>
	int[] available_plane_list = new int[500];
	/// <summary>
	/// Action that Response carries out; each caller sets request_idx right before it calls
	/// Response.
	/// </summary>
	private enum REQUEST {
		CLOSE_ROUTE = 0,
		SWAP_CITIES
	};
	private REQUEST request_idx;

	/// <summary>
	/// IsNewRoute is cleared so the screens opened from here treat the route as existing;
	/// viewDidLoad must run before updateAll so updateView can enable again the buttons that
	/// viewDidLoad only disables.
	/// </summary>
	void Start () {
		gl.IsNewRoute = false;
		FrameRouteMarking.SetActive (false);
		
		viewDidLoad ();
		updateAll ();
	}

	/// <summary>
	/// Other companies' routes are read-only, so every edit and navigation button is disabled for
	/// them. When the screen was opened from a plane detail or the game main screen, updateView
	/// does not use the list order, so the left and right steppers are hidden.
	/// </summary>
	void viewDidLoad() {
		if (gl.CompanyIndex != 0) {
			SetGui.SetButtonDisable(buttonSetAirplanes);
			SetGui.SetButtonDisable(buttonSetSchedules);
			SetGui.SetButtonDisable(buttonSetService);
			SetGui.SetButtonDisable(buttonCompetitors);
			buttonCloseRoute.gameObject.SetActive(false);
			SetGui.SetButtonDisable(buttonStartAirport);
			SetGui.SetButtonDisable(buttonEndAirport);
		}
		if (gl.IsRouteDetailFromPlaneDetail || gl.IsRouteDetailFromGameMain) {
			buttonLeft.gameObject.SetActive(false);
			buttonRight.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The order matters: updateView reads route[] and total_item_num from getRouteByType to pick
	/// gl.SelectedRoute, and checkAvailablePlanes then works on that newly chosen route.
	/// </summary>
	void updateAll() {
		getRouteByType ();
		updateText ();
		updateView ();

		if (gl.CompanyIndex == 0) {
			checkAvailablePlanes();
		}
	}

	// 사용중이지 않은 비행기 찾기
	void checkAvailablePlanes() {
		// Rebuilds the plane state for the selected route: gl.SelectedPlanes and
		// gl.SelectedPlaneNum, gl.IsCargo, the trip cities in gl.CityForRoute, and
		// available_plane_list, where the route's current planes come first and are followed by
		// free planes that could be added.
		available_planes = 0;
		selected_concorde = false;
		gl.SelectedPlaneNum = 0;
		
		//선택된 비행기가 있으면
		for (int i=0; i<5; i++) {
			// A slot holds a plane id when it is above 0, and gl.getPlaneArrayIndex turns it into
			// an array index. For example, plane_idx {12, 7, 0, 0, 0} gives gl.SelectedPlaneNum 2,
			// with gl.SelectedPlanes[2] to [4] set to -1.
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i] > 0) {
				gl.SelectedPlanes [i] = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i]);
				if (gl.Plane [gl.CompanyIndex] [gl.SelectedPlanes [i]].model == GameConstants.Concorde_Idx) {
					selected_concorde = true;
				}
				gl.SelectedPlaneNum++;
			}
			else
				gl.SelectedPlanes[i] = -1;
		}
		
		// The route's classify value becomes gl.IsCargo, which both plane loops below and the next
		// getRouteByType call filter on.
		gl.IsCargo = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify;
		
		// gl.CityForRoute gets the whole trip. A direct route gives two cities and -1 in the third
		// slot. Leg one adds the end city of the next entry, and leg two takes its start city from
		// the previous entry. For example, A→B as leg one followed by B→C gives {A, B, C}.
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over == 0) {
			gl.CityForRoute [0] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0];
			gl.CityForRoute [1] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1];
			gl.CityForRoute [2] = -1;
		}
		else if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over == 1) {
			gl.CityForRoute [0] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0];
			gl.CityForRoute [1] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1];
			gl.CityForRoute [2] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute + 1].city [1];
		}
		else {	// gl.Route_.stop_over == 2
			gl.CityForRoute [0] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute - 1].city [0];
			gl.CityForRoute [1] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0];
			gl.CityForRoute [2] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1];
		}
		
		//변경하고자 하는 노선에서 사용중인 비행기 가져오기
		for (int i = 0; i < gl.PlaneNum [gl.CompanyIndex]; i++) {
			// A plane is linked by the route's idx field, not by its array position. Only planes
			// of the same passenger or cargo kind are kept, and at most five, which matches the
			// number of slots.
			if (gl.Plane [gl.CompanyIndex] [i].route_idx == gl.Route [gl.CompanyIndex] [gl.SelectedRoute].idx) {
				if (gl.PlaneInfo [gl.Plane [gl.CompanyIndex] [i].model].classnum > 0) {
					plane_type = 0;
				} else {
					plane_type = 1;
				}
				
				if (plane_type == gl.IsCargo) {
					available_plane_list [available_planes] = i;
					available_planes++;
					
					if (available_planes == 5)
						break;
				}
			}
		}
		
		Debug.Log ("Used plane : " + available_planes);
		
		//비행기 중에서 기존 루트로 변경가능한 비행기 리스트에 추가하기 
		int dist = gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1]);
		if (gl.CityForRoute [2] > -1) {
			if (dist < gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2])) {
				dist = gl.GetDistance (gl.CityForRoute [1], gl.CityForRoute [2]);
			}
		}

		for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++) {
			// A candidate needs enough range on the plane itself, no route (route_idx -1),
			// order_status 0 and some lifetime left.
			if ((gl.Plane [gl.CompanyIndex] [i].flight_range >= dist)
				&& gl.Plane [gl.CompanyIndex] [i].route_idx == -1	// not assigned
				&& gl.Plane [gl.CompanyIndex] [i].order_status == 0 
				&& gl.Plane [gl.CompanyIndex] [i].lifetime_left > 0) {

				// For a stop-over trip a plane is also skipped when its model's listed
				// flight_range in gl.PlaneInfo is below 9800, even if the plane's own range covers
				// the longer leg.
				if (gl.CityForRoute [2] > -1 && gl.PlaneInfo [gl.Plane [gl.CompanyIndex] [i].model].flight_range < 9800) {
					continue;
				}

				if (gl.PlaneInfo [gl.Plane [gl.CompanyIndex] [i].model].classnum > 0) {
					plane_type = 0;
				} else {
					plane_type = 1;
				}
				
				if (plane_type == gl.IsCargo) {
					available_plane_list [available_planes] = i;
					available_planes++;
					
					// The list stops at 500, its array size; any further qualifying planes are
					// left out.
					if (available_planes == 500)
						break;
				}
			}
		}

	}
	
	
	// 선택된 비행기 수 확인하기
	void planeCheck() {
		// Counts only slots above 0, the same test used for the names list and the squad text.
		plane_num = 0;
		
		for (int i = 0; i < 5; i++) {
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i] > 0) {
				plane_num++;
			}
		}
	}
	
	void checkClassSeat() {
		// Clamps each class fare into a band around the basic fare and marks in gl.ClassCheck
		// which classes any assigned plane actually offers. updateView calls it before it draws
		// the fares, so the values drawn are already clamped.
		int originFare = gl.GetBasicFare (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify);
		// The tripling is decided only by the plane in the first slot; updateView repeats the same
		// test, so the rate shown matches this band.
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [0] > 0 && gl.Plane [gl.CompanyIndex] [gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [0])].model == GameConstants.Concorde_Idx)
			originFare = originFare * 3;
		
		int[] minFare = new int[3];
		int[] maxFare = new int[3];
		
		// Economy is allowed 0.4 to 1.6 times the base, business 2.5 times that and first 5 times.
		// For a base of 100 the bands are 40–160, 100–400 and 200–800; a tripled base of 300 gives
		// economy 120–480.
		minFare [0] = (int)(originFare * 0.4f);		//Economy
		maxFare [0] = (int)(originFare * 1.6f);
		minFare [1] = (int)(originFare * 2.5f * 0.4f);	//Business
		maxFare [1] = (int)(originFare * 2.5f * 1.6f);
		minFare [2] = (int)(originFare * 5.0f * 0.4f);	//First
		maxFare [2] = (int)(originFare * 5.0f * 1.6f);
		
		// gl.ClassCheck[i] becomes 1 as soon as one assigned plane has seats in class i. A fare
		// outside the band is pulled to the nearer limit, and the search for that class then
		// stops.
		for (int i = 0; i < 3; i++) {
			gl.ClassCheck [i] = 0;
			
			for (int j = 0; j < 5; j++) {
				if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [j] > 0 && gl.Plane [gl.CompanyIndex] [gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [j])].seat_num [i] > 0) {
					gl.ClassCheck [i] = 1;
					
					if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [i] < minFare [i]) {
						gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [i] = minFare [i];
						break;
					} else if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [i] > maxFare [i]) {
						gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [i] = maxFare [i];
						break;
					}
				}
			}
			
			// When no assigned plane has seats in this class, its fare is set to 0, so a class
			// nobody can fly keeps no price.
			if (gl.ClassCheck [i] == 0) {
				gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [i] = 0;
			}
		}
	}
	
	void getRouteByType() {
		// Refills route[] with the company's route indices that match the list kind gl.IsCargo,
		// the list type gl.RouteListType and, when opened from an airport, the selected airport.
		// It uses gl.IsCargo as it stands; inside updateAll that is before checkAvailablePlanes
		// refreshes it.
		total_item_num = 0;
		
		for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++) {
			int city1 = gl.Route[gl.CompanyIndex][i].city[0];
			int city2 = gl.Route[gl.CompanyIndex][i].city[1];
			int airport1 = gl.Route [gl.CompanyIndex] [i].airport [0];
			int airport2 = gl.Route [gl.CompanyIndex] [i].airport [1];

			int company_num1 = 0;
			int company_num2 = 0;

			if (gl.Route[gl.CompanyIndex][i].classify == gl.IsCargo) {
				company_num1 = gl.RouteSum[city1,city2].company_num[gl.IsCargo];

				// The other leg's company count is looked up only when this leg has at most one
				// company, so a stop-over route counts as shared when either of its legs is
				// shared.
				if (company_num1 <= 1) {
					if (gl.Route [gl.CompanyIndex] [i].stop_over == 1) {
						company_num2 = gl.RouteSum [gl.Route [gl.CompanyIndex] [i + 1].city [0], gl.Route [gl.CompanyIndex] [i + 1].city [1]].company_num [gl.IsCargo];
					} else if (gl.Route [gl.CompanyIndex] [i].stop_over == 2) {
						company_num2 = gl.RouteSum [gl.Route [gl.CompanyIndex] [i - 1].city [0], gl.Route [gl.CompanyIndex] [i - 1].city [1]].company_num [gl.IsCargo];
					}
				}

				// List types: 0 keeps all, 1 keeps shared routes, 2 keeps routes flown by at most
				// one company on both legs, 3 keeps stop-over legs and 4 keeps marked routes. The
				// same test is repeated in the airport branch below.
				if (!gl.IsRouteListFromAirport) {
					if (gl.RouteListType == 0 || 
						    (gl.RouteListType == 1 && company_num1 > 1) || 
						    (gl.RouteListType == 1 && company_num1 <= 1 && company_num2 > 1) || 
						    (gl.RouteListType == 2 && company_num1 <= 1 && company_num2 <= 1) || 
						    (gl.RouteListType == 3 && gl.Route [gl.CompanyIndex] [i].stop_over > 0) || 
						    (gl.RouteListType == 4 && gl.Route [gl.CompanyIndex] [i].favorite > 0) 
				    ) {

						route[total_item_num] = i;
						total_item_num++;
					} 
				}
				else {
					// From an airport list, a route is kept only when either of its ends matches
					// both the selected city and the selected airport.
					if ((city1 == gl.SelectedCityforAirport && airport1 == gl.SelectedAirportforAirport) ||
						(city2 == gl.SelectedCityforAirport && airport2 == gl.SelectedAirportforAirport)) {

						if (gl.RouteListType == 0 || 
					        (gl.RouteListType == 1 && company_num1 > 1) || 
					        (gl.RouteListType == 1 && company_num1 <= 1 && company_num2 > 1) || 
					        (gl.RouteListType == 2 && company_num1 <= 1 && company_num2 <= 1) || 
					        (gl.RouteListType == 3 && gl.Route [gl.CompanyIndex] [i].stop_over > 0) || 
					        (gl.RouteListType == 4 && gl.Route [gl.CompanyIndex] [i].favorite > 0) 
				        ) {

							route[total_item_num] = i;
							total_item_num++;
						}
					}
				}
			} 
		}	
	}
	
	public void updateView() {
		// gl.ItemOrder[i] holds the display position of list item i, so the item whose position
		// equals gl.ItemOrderIndex becomes the selected route. When none matches, gl.SelectedRoute
		// keeps its earlier value.
		if (!gl.IsRouteDetailFromPlaneDetail && !gl.IsRouteDetailFromGameMain) {
			for (int i = 0; i < total_item_num; i++) {
				if (gl.ItemOrder [i] == gl.ItemOrderIndex) {
					gl.SelectedRoute = route [i];
					break;
				}
			}
		}

		//선택된 비행기 수 확인하기
		planeCheck ();	

		// 좌석 등급 확인 및 요금 범위 조정
		checkClassSeat ();	
		
		//신규취항 여부 확인
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].start_turn != gl.TurnNum) {
			// A route opened this turn (start_turn equal to gl.TurnNum) has no history yet, so
			// profit, passenger, occupancy and satisfaction are shown only for older routes.
			imageNewRoute.gameObject.SetActive(false);
			
			textProfitText.gameObject.SetActive (true);
			textProfit.gameObject.SetActive (true);
			textProfitVariation.gameObject.SetActive (true);
			
			textPassengerText.gameObject.SetActive (true);
			textPassenger.gameObject.SetActive (true);
			textPassengerVariation.gameObject.SetActive (true);
			
			textOccupancyText.gameObject.SetActive (true);
			textOccupancy.gameObject.SetActive (true);
			textOccupancyVariation.gameObject.SetActive (true);
			
			textSatisfactionText.gameObject.SetActive (true);
			textSatisfaction.gameObject.SetActive (true);
			
			//여객운송 or 화물운송
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify == 0) {
				// Each language index from 0 to 7 has its own literal; for any other index the
				// label keeps whatever text it had before.
				if(gl.Language == 0) textPassengerText.text = "Passenger";
				else if(gl.Language == 1) textPassengerText.text = "승객";
				else if(gl.Language == 2) textPassengerText.text = "Pasajero";
				else if(gl.Language == 3) textPassengerText.text = "Passagier";
				else if(gl.Language == 4) textPassengerText.text = "乘客";
				else if(gl.Language == 5) textPassengerText.text = "乗客";
				else if(gl.Language == 6) textPassengerText.text = "乘客";
				else if(gl.Language == 7) textPassengerText.text = "Пассажиры";
				imageEcoState.gameObject.SetActive(true);
				imageBusState.gameObject.SetActive(true);
				imageFirstState.gameObject.SetActive(true);
			} else {
				if(gl.Language == 0) textPassengerText.text = "Cargo";
				else if(gl.Language == 1) textPassengerText.text = "화물";
				else if(gl.Language == 2) textPassengerText.text = "Carga";
				else if(gl.Language == 3) textPassengerText.text = "Fracht";
				else if(gl.Language == 4) textPassengerText.text = "貨物";
				else if(gl.Language == 5) textPassengerText.text = "貨物";
				else if(gl.Language == 6) textPassengerText.text = "货物";
				else if(gl.Language == 7) textPassengerText.text = "Грузы";

				imageEcoState.gameObject.SetActive(false);
				imageBusState.gameObject.SetActive(false);
				imageFirstState.gameObject.SetActive(false);
			}
			
			// The entry compared with slot 0 of the profit and passenger history depends on
			// gl.IncrementRoutes, which picks either the neighbouring entry or the one twelve
			// back.
			int history_back;

			if (SceneLoader.gl.IncrementRoutes == 0) {
				history_back=1; // 주간 변화
			} else {
				history_back=12; // 월간 변화
			}
			
			// The sign of current minus past picks the arrow and colour, and the text always shows
			// the size of the change. For example, profit 120 now against 100 before gives an up
			// arrow with 20K in green; equal values hide the arrow.
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].profit [0] - 
			    gl.Route [gl.CompanyIndex] [gl.SelectedRoute].profit [history_back] > 0) {
				
				imageProfitVariation.sprite = spriteArrowUp;
				imageProfitVariation.gameObject.SetActive(true);
				textProfitVariation.text = Currency.currency (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].profit [0] - 
				                                              gl.Route [gl.CompanyIndex] [gl.SelectedRoute].profit [history_back]) + "K";
				textProfitVariation.color = gl.Green;
			} 
			else if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].profit [0] - 
			         gl.Route [gl.CompanyIndex] [gl.SelectedRoute].profit [history_back] < 0) {
				
				imageProfitVariation.sprite = spriteArrowDown;
				imageProfitVariation.gameObject.SetActive(true);
				textProfitVariation.text = Currency.currency (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].profit [history_back] - 
				                                              gl.Route [gl.CompanyIndex] [gl.SelectedRoute].profit [0]) + "K";
				textProfitVariation.color = gl.Red;
			}
			else {
				imageProfitVariation.gameObject.SetActive(false);
			}
			
			
			
			// The passenger change uses GetRoutePassenger with false, and the occupancy block
			// below uses it with true and adds a percent sign; both compare the same two history
			// entries.
			if (Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0]) - 
			    Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [history_back]) > 0) {
				
				imagePassengerVariation.sprite = spriteArrowUp;
				imagePassengerVariation.gameObject.SetActive (true);
				textPassengerVariation.text = Currency.currency (Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0]) - 
				                                                 Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [history_back]));
				textPassengerVariation.color = gl.Green;
			} 
			else if (Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0]) - 
			         Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [history_back]) < 0) {
				
				imagePassengerVariation.sprite = spriteArrowDown;
				imagePassengerVariation.gameObject.SetActive (true);
				textPassengerVariation.text = Currency.currency (Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [history_back]) - 
				                                                 Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0]));
				textPassengerVariation.color = gl.Red;
			}
			else {
				imagePassengerVariation.gameObject.SetActive (false);
			}
			
			
			
			if (Function.GetRoutePassenger (true, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0]) - 
			    Function.GetRoutePassenger (true, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [history_back]) > 0) {

				imageOccupancyVariation.sprite = spriteArrowUp;
				imageOccupancyVariation.gameObject.SetActive (true);
				textOccupancyVariation.text = Currency.currency (Function.GetRoutePassenger (true, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0]) - 
				                                                 Function.GetRoutePassenger (true, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [history_back])) + "%";
				textOccupancyVariation.color = gl.Green;
			} 
			else if (Function.GetRoutePassenger (true, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0]) - 
			         Function.GetRoutePassenger (true, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [history_back]) < 0) {
				
				imageOccupancyVariation.sprite = spriteArrowDown;
				imageOccupancyVariation.gameObject.SetActive (true);
				textOccupancyVariation.text = Currency.currency (Function.GetRoutePassenger (true, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [history_back]) - 
				                                                 Function.GetRoutePassenger (true, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0])) + "%";
				textOccupancyVariation.color = gl.Red;
			}
			else {
				imageOccupancyVariation.gameObject.SetActive (false);
			}
		} else {
			// For a new route the banner is shown, and all the statistics and their arrows are
			// hidden, including the class state images.
			imageNewRoute.gameObject.SetActive(true);
			if(gl.Language == 0) textNewRouteText.text = "Newly Opened Route";
			else if(gl.Language == 1) textNewRouteText.text = "신규 개설 항로";
			else if(gl.Language == 2) textNewRouteText.text = "Abrir nuevas rutas";
			else if(gl.Language == 3) textNewRouteText.text = "Neue offene Flugroute";
			else if(gl.Language == 4) textNewRouteText.text = "打開新航線";
			else if(gl.Language == 5) textNewRouteText.text = "新ルートオープン";
			else if(gl.Language == 6) textNewRouteText.text = "打开新航线";
			else if(gl.Language == 7) textNewRouteText.text = "Недавно открытые маршруты";

			textProfitText.gameObject.SetActive (false);
			textProfit.gameObject.SetActive (false);
			imageProfitVariation.gameObject.SetActive (false);
			textProfitVariation.gameObject.SetActive (false);
			
			textPassengerText.gameObject.SetActive (false);
			textPassenger.gameObject.SetActive (false);
			imagePassengerVariation.gameObject.SetActive (false);
			textPassengerVariation.gameObject.SetActive (false);
			
			textOccupancyText.gameObject.SetActive (false);
			textOccupancy.gameObject.SetActive (false);
			imageOccupancyVariation.gameObject.SetActive (false);
			textOccupancyVariation.gameObject.SetActive (false);
			
			textSatisfaction.gameObject.SetActive (false);
			textSatisfactionText.gameObject.SetActive (false);

			imageEcoState.gameObject.SetActive(false);
			imageBusState.gameObject.SetActive(false);
			imageFirstState.gameObject.SetActive(false);
		}
		
		
		
		//객실/화물 서비스
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify == 0) {	// 여객 운항편
			// For passenger routes all three fare rows and the service panel are shown. Cargo
			// routes reuse the economy row with the cargo sprite and hide the other rows and the
			// service panel.
			if(gl.Language == 0) textFareText.text = "Class Fare";
			else if(gl.Language == 1) textFareText.text = "좌석 요금";
			else if(gl.Language == 2) textFareText.text = "Costo/clase";
			else if(gl.Language == 3) textFareText.text = "Klassentarif";
			else if(gl.Language == 4) textFareText.text = "等級票價";
			else if(gl.Language == 5) textFareText.text = "運賃";
			else if(gl.Language == 6) textFareText.text = "等级票价";
			else if(gl.Language == 7) textFareText.text = "Класс билета";
			imageEcoCost.gameObject.SetActive(true);
			imageBusCost.gameObject.SetActive(true);
			imageFirstCost.gameObject.SetActive(true);
			_RouteService.SetActive(true);
		} else {	// 화물 운항편
			if(gl.Language == 0) textFareText.text = "Freight Fare";
			else if(gl.Language == 1) textFareText.text = "화물 요금";
			else if(gl.Language == 2) textFareText.text = "Costo/carga";
			else if(gl.Language == 3) textFareText.text = "Frachttarif";
			else if(gl.Language == 4) textFareText.text = "貨運票價";
			else if(gl.Language == 5) textFareText.text = "貨物料金";
			else if(gl.Language == 6) textFareText.text = "货运票价";
			else if(gl.Language == 7) textFareText.text = "Класс груза";
			imageEcoCost.sprite = spriteCargo;
			imageBusCost.gameObject.SetActive(false);
			imageFirstCost.gameObject.SetActive(false);
			_RouteService.SetActive(false);
		}
		
		// The airport names are looked up by city index, the same index used for the city names.
		textStartCity.text = gl.City [gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0]].name;
		textStartAirport.text = gl.AirportInfo [gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0]].name;
		textEndCity.text = gl.City [gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1]].name;
		textEndAirport.text = gl.AirportInfo [gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1]].name;
		
		// A stop-over leg shows its leg sprite and disables swapping. A direct route can be
		// swapped only when it belongs to company 0.
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over > 0) {
			imageStopOver.gameObject.SetActive (true);
			SetGui.SetButtonDisable(buttonSwap);
			
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over == 1) {
				imageStopOver.sprite = spriteStopOver1;
			}
			else {
				imageStopOver.sprite = spriteStopOver2;
			}
		}
		else {
			imageStopOver.gameObject.SetActive (false);
			if (gl.CompanyIndex != 0) {
				SetGui.SetButtonDisable(buttonSwap);
			} else {
				SetGui.SetButtonEnable(buttonSwap);
			}
		}
		
		// The distance is always that of this entry's two cities, so a stop-over leg shows only
		// its own leg.
		if (gl.DistanceUnits == 0) {
			textDistance.text = gl.GetDistance (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1]).ToString () + "km ";
		}
		else {
			textDistance.text = gl.Kilometers2Miles (gl.GetDistance (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1])).ToString () + "mi ";
		}
		
		// The time uses the speed of the plane in the first slot and is split into hours and
		// minutes, so 135 gives "EST 2:15". With no plane the text is left as it was.
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [0] > 0) {
			int GO_TIME = gl.GetFlightTime (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1], gl.Plane [gl.CompanyIndex] [gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [0])].speed);
			textFlightTime.text = string.Format ("EST {0}:{1:00}", GO_TIME / 60, GO_TIME % 60);	
		}
		
		textProfit.text = "$" + Currency.currency (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].profit [0]) + "K";
		textOccupancy.text = Function.GetRoutePassenger (true, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0]).ToString() + "%";
		
		// Cargo routes (classify 1) show the amount in tons; passenger routes show a plain count.
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify == 1)
			textPassenger.text = Currency.currency (Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0])) + " ton";
		else
			textPassenger.text = Currency.currency (Function.GetRoutePassenger (false, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].passenger [0]));

		textSatisfaction.text = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].satisfaction.ToString() + "%";
		
		// A satisfaction of 20 or below turns the text red; anything higher is white.
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].satisfaction <= 20)
			textSatisfaction.color = gl.Red;
		else
			textSatisfaction.color = Color.white;
		
		textEcoPer.text = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].occupancy_class [0].ToString() + "%";
		textBusPer.text = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].occupancy_class [1].ToString() + "%";
		textFirstPer.text = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].occupancy_class [2].ToString() + "%";
		
		textAirplaneSquad.text = plane_num.ToString();

		// The route stores plane ids, so each name is reached through gl.getPlaneArrayIndex and
		// then the plane's model entry in gl.PlaneInfo.
		for (int i = 0; i < 5; i++) {
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i] > 0) {
				Debug.Log ("PlaneArrayIndex : " + gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i]));
				textAirplanes [i].text = gl.PlaneInfo [gl.Plane [gl.CompanyIndex] [gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i])].model].name;
			} else {
				textAirplanes [i].text = string.Empty;
			}
		}
		
		textSchedules.text = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].schedule.ToString();
		
		// The schedule ceiling adds up a per-plane maximum from gl.GetMaxSchedule for a direct
		// route or gl.GetMaxScheduleStopOver over all three trip cities, found the same way as in
		// checkAvailablePlanes.
		int max_frequency = 0;
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over == 0) {
			for (int i = 0; i < 5; i++) {
				if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i] >= 0) {
					max_frequency += gl.GetMaxSchedule (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1], gl.Plane [gl.CompanyIndex] [gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i])].speed);
				}
			}
		}
		else if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over == 1) {
			for (int i = 0; i < 5; i++) {
				if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i] >= 0) {
					max_frequency += gl.GetMaxScheduleStopOver (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], 
					                                           gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1], 
					                                           gl.Route [gl.CompanyIndex] [gl.SelectedRoute + 1].city [1], 
					                                           gl.Plane [gl.CompanyIndex] [gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i])].speed);
				}
			}
		}
		else {
			for (int i = 0; i < 5; i++) {
				if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i] >= 0) {
					max_frequency += gl.GetMaxScheduleStopOver (gl.Route [gl.CompanyIndex] [gl.SelectedRoute - 1].city [0], 
					                                            gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], 
					                                            gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1], 
					                                            gl.Plane [gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [i])].speed);
				}
			}
		}
		
		// The schedule text turns green only when the route flies at least the summed ceiling and
		// more than zero flights.
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].schedule >= max_frequency && gl.Route [gl.CompanyIndex] [gl.SelectedRoute].schedule > 0)
			textSchedules.color = new Color (0.0f, .901960f, .196078f); //Green  
		else
			textSchedules.color = new Color (1, 1, 1);					//White
		
		// The change is measured against the route's gl.RoutePre entry. More flights than before
		// gives a green up arrow and fewer gives a red down arrow, each with the absolute
		// difference.
		if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].schedule - gl.Route [gl.CompanyIndex] [gl.SelectedRoute].schedule > 0) {
			imageSchedulesVariation.gameObject.SetActive(true);
			imageSchedulesVariation.sprite = spriteArrowDown;
			textSchedulesVariation.color = gl.Red;
			textSchedulesVariation.text = (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].schedule - gl.Route [gl.CompanyIndex] [gl.SelectedRoute].schedule).ToString();
		} 
		else if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].schedule - gl.Route [gl.CompanyIndex] [gl.SelectedRoute].schedule < 0) {
			imageSchedulesVariation.gameObject.SetActive(true);
			imageSchedulesVariation.sprite = spriteArrowUp;
			textSchedulesVariation.color = gl.Green;
			textSchedulesVariation.text = (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].schedule - gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].schedule).ToString();
		}
		else {
			imageSchedulesVariation.gameObject.SetActive(false);
		}
		
		// This is the same base fare and tripling rule as in checkClassSeat, so the rates shown
		// describe the band the fares were clamped to.
		int origin_fare = gl.GetBasicFare (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify);
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [0] > 0 && gl.Plane [gl.CompanyIndex] [gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [0])].model == GameConstants.Concorde_Idx)
			origin_fare = origin_fare * 3;
		
		// Each rate is the fare divided by its class base. For an origin of 100, an economy fare
		// of 150 shows (1.50) and a business fare of 250 against 250 shows (1.00).
		float factor_fare1 = (float)gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0] / (float)origin_fare;
		float factor_fare2 = (float)gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [1] / (float)(origin_fare * 2.5f);
		float factor_fare3 = (float)gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [2] / (float)(origin_fare * 5.0f);
		
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify == 0) {	// 여객 운항편
			textEcoCost.text = "$" + Currency.currency (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0]);
			textBusCost.text = "$" + Currency.currency (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [1]);
			textFirstCost.text = "$" + Currency.currency (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [2]);
			textEcoRate.text = "(" + factor_fare1.ToString ("0.00") + ")";
			textBusRate.text = "(" + factor_fare2.ToString ("0.00") + ")";
			textFirstRate.text = "(" + factor_fare3.ToString ("0.00") + ")";
		} else {	// 화물 운항편
			// The N format adds group separators and the culture's default decimals, so cargo
			// fares show decimals while passenger fares go through Currency.currency.
			textEcoCost.text = "$" + string.Format ("{0:N}", gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0]) + "/ton";
			textEcoRate.text = "(" + factor_fare1.ToString ("0.00") + ")";
		}
		
		// Fare change arrows are shown only for routes that have a previous turn to compare with;
		// each class row appears only when gl.ClassCheck marks that class as offered.
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].start_turn != gl.TurnNum) {
			// In the passenger layout the economy change arrow sits at the fixed x of 90; the
			// cargo branch below moves it.
			imageEcoCostVariation.GetComponent<RectTransform>().localPosition = new Vector3(90, 0, 0);
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify == 0) {
				imageEcoCost.enabled = true;
				if (gl.ClassCheck [0] == 0) {
					imageEcoState.gameObject.SetActive (false);
					imageEcoCost.gameObject.SetActive (false);
				} else {
					imageEcoState.gameObject.SetActive (true);
					imageEcoCost.gameObject.SetActive (true);
					
					if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [0] - 
					    gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0] > 0) {
						
						imageEcoCostVariation.gameObject.SetActive (true);
						imageEcoCostVariation.sprite = spriteArrowDown;
						textEcoCostVariation.color = gl.Red;
						textEcoCostVariation.text = (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [0] - 
						                             gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0]).ToString ();
					} 
					else if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [0] - 
					         gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0] < 0) {
						
						imageEcoCostVariation.gameObject.SetActive (true);
						imageEcoCostVariation.sprite = spriteArrowUp;
						textEcoCostVariation.color = gl.Green;
						textEcoCostVariation.text = (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0] - 
						                             gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [0]).ToString ();
					} 
					else {
						imageEcoCostVariation.gameObject.SetActive (false);
					}
				}
				
				if (gl.ClassCheck [1] == 0) {
					imageBusState.gameObject.SetActive (false);
					imageBusCost.gameObject.SetActive (false);
				} else {
					imageBusState.gameObject.SetActive (true);
					imageBusCost.gameObject.SetActive (true);
					
					if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [1] - 
					    gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [1] > 0) {
						
						imageBusCostVariation.gameObject.SetActive (true);
						imageBusCostVariation.sprite = spriteArrowDown;
						textBusCostVariation.color = gl.Red;
						textBusCostVariation.text = (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [1] - 
						                             gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [1]).ToString ();
					} 
					else if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [1] - 
					         gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [1] < 0) {
						
						imageBusCostVariation.gameObject.SetActive (true);
						imageBusCostVariation.sprite = spriteArrowUp;
						textBusCostVariation.color = gl.Green;
						textBusCostVariation.text = (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [1] - 
						                             gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [1]).ToString ();
					} 
					else {
						imageBusCostVariation.gameObject.SetActive (false);
					}
				}
				
				if (gl.ClassCheck [2] == 0) {
					imageFirstState.gameObject.SetActive (false);
					imageFirstCost.gameObject.SetActive (false);
				} else {
					imageFirstState.gameObject.SetActive (true);
					imageFirstCost.gameObject.SetActive (true);
					
					if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [2] - 
					    gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [2] > 0) {
						
						imageFirstCostVariation.gameObject.SetActive (true);
						imageFirstCostVariation.sprite = spriteArrowDown;
						textFirstCostVariation.color = gl.Red;
						textFirstCostVariation.text = (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [2] - 
						                               gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [2]).ToString ();
					} 
					else if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [2] - 
					         gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [2] < 0) {
						
						imageFirstCostVariation.gameObject.SetActive (true);
						imageFirstCostVariation.sprite = spriteArrowUp;
						textFirstCostVariation.color = gl.Green;
						textFirstCostVariation.text = (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [2] - 
						                               gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [2]).ToString ();
					} 
					else {
						imageFirstCostVariation.gameObject.SetActive (false);
					}
				}
			} else {
				// The cargo layout hides the economy image and puts the arrow 10 units after the
				// end of the fare text, because that text is longer with its "/ton" suffix.
				imageEcoCost.enabled = false;
				imageEcoCostVariation.GetComponent<RectTransform>().localPosition = new Vector3(textEcoCost.GetComponent<RectTransform>().localPosition.x + textEcoCost.preferredWidth + 10, 0, 0);
				
				if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [0] - 
				    gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0] > 0) {
					
					imageEcoCostVariation.gameObject.SetActive (true);
					imageEcoCostVariation.sprite = spriteArrowDown;
					textEcoCostVariation.color = gl.Red;
					textEcoCostVariation.text = (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [0] - 
					                             gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0]).ToString ();
				} 
				else if (gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [0] - 
				         gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0] < 0) {
					
					imageEcoCostVariation.gameObject.SetActive (true);
					imageEcoCostVariation.sprite = spriteArrowUp;
					textEcoCostVariation.color = gl.Green;
					textEcoCostVariation.text = (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].fare [0] - 
					                             gl.RoutePre [gl.CompanyIndex, gl.SelectedRoute].fare [0]).ToString ();
				} 
				else {
					imageEcoCostVariation.gameObject.SetActive (false);
				}
			} 
		} else {
			// A new route has nothing to compare with, so every change arrow is hidden and the
			// fare images follow gl.ClassCheck alone.
			imageSchedulesVariation.gameObject.SetActive (false);
			imageEcoState.gameObject.SetActive (false);
			imageEcoCostVariation.gameObject.SetActive (false);
			imageBusState.gameObject.SetActive (false);
			imageBusCostVariation.gameObject.SetActive (false);
			imageFirstState.gameObject.SetActive (false);
			imageFirstCostVariation.gameObject.SetActive (false);
			
			if (gl.ClassCheck [0] == 0) {
				imageEcoCost.gameObject.SetActive (false);
			} else {
				imageEcoCost.gameObject.SetActive (true);
			}
			
			
			if (gl.ClassCheck [1] == 0) {
				imageBusCost.gameObject.SetActive (false);
			} else {
				imageBusCost.gameObject.SetActive (true);
			}
			
			if (gl.ClassCheck [2] == 0) {
				imageFirstCost.gameObject.SetActive (false);
			} else {
				imageFirstCost.gameObject.SetActive (true);
			}
		}

		// The service level is shown with one decimal place, so 72.35 becomes "72.4%" (or "72.3%"
		// depending on rounding of the stored float).
		textServiceSatisfaction.text = string.Format ("{0:0.0}", gl.Route [gl.CompanyIndex] [gl.SelectedRoute].service_level) + "%";
		
		
		
		//------------------------------------------
		
		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [0] < 1 || gl.CompanyIndex > 0) {
			SetGui.SetButtonDisable(buttonSetSchedules);
		} else {
			SetGui.SetButtonEnable(buttonSetSchedules);
		}
		
		// Other companies' routes get no edit buttons or flight time. For company 0, the schedule
		// button needs a plane in the first slot.
		if (gl.CompanyIndex > 0) {
			SetGui.SetButtonDisable(buttonSetAirplanes);
			SetGui.SetButtonDisable(buttonSetSchedules);
			SetGui.SetButtonDisable(buttonSetService);
			textFlightTime.gameObject.SetActive(false);
		} else {
			// Planes for a stop-over trip are set from leg one, so leg two disables this button.
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over == 2) {
				SetGui.SetButtonDisable(buttonSetAirplanes);
			} else {
				SetGui.SetButtonEnable (buttonSetAirplanes);
			}
			
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].plane_idx [0] >= 1)
				SetGui.SetButtonEnable(buttonSetSchedules);
			SetGui.SetButtonEnable(buttonSetService);
			textFlightTime.gameObject.SetActive(true);
		}
		
		imageCodeShare.gameObject.SetActive (false);
		
		// The code treats the pair's company and schedule totals as including this route, so it
		// removes one company and this route's own schedule. For example, 3 companies and 20
		// schedules with 6 of its own give "2 Companies, 14 schedules".
		int competitors = gl.RouteSum [gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1]].company_num [gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify];
		int competitors_schedule = gl.RouteSum [gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0], gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1]].schedule_num [gl.Route [gl.CompanyIndex] [gl.SelectedRoute].classify];
		competitors--;
		competitors_schedule -= gl.Route [gl.CompanyIndex] [gl.SelectedRoute].schedule;
		
		if (competitors > 0) {
			SetGui.SetButtonEnable (buttonCompetitors);
		} else {
			SetGui.SetButtonDisable (buttonCompetitors);
		}
		
		if (competitors <= 0) {
			if(gl.Language == 0) textCompetitors.text = "None";
			else if(gl.Language == 1) textCompetitors.text = "없음";
			else if(gl.Language == 2) textCompetitors.text = "Ninguno";
			else if(gl.Language == 3) textCompetitors.text = "Keine";
			else if(gl.Language == 4) textCompetitors.text = "無";
			else if(gl.Language == 5) textCompetitors.text = "なし";
			else if(gl.Language == 6) textCompetitors.text = "无";
			else if(gl.Language == 7) textCompetitors.text = "ни какой";
		} else if (competitors > 0) {
			// The company word and the schedule word are chosen per language; only English
			// switches between singular and plural.
			string s="";
			string ss="";
			if(gl.Language == 0) {
				if(competitors > 1) s="Companies";
				else s="Company";
				ss=" schedules";
			}
			else if(gl.Language == 1) {
				s="개 회사";
				ss="스케줄";
			}
			else if(gl.Language == 2) {
				s="Compañí";
				ss=" horarios";
			}
			else if(gl.Language == 3) {
				s="Firma";
				ss="Zeitplan";
			}
			else if(gl.Language == 4) {
				s="公司";
				ss=" 班期";
			}
			else if(gl.Language == 5) {
				s="会社";
				ss=" スケジュール";
			}
			else if(gl.Language == 6) {
				s="公司";
				ss=" 班期";
			}
			else if(gl.Language == 7) {
				s="Компания";
				ss="Рейсы";
			}

			textCompetitors.text = competitors + " " + s + ", " + competitors_schedule + " " + ss;
		}
		
		
		// The button's child named "Text" holds the caption; it is looked up by name on every
		// redraw.
		if (gl.Language == 0) {
			buttonCloseRoute.transform.Find("Text").GetComponent<Text>().text = "Close Route";
		}
		else if (gl.Language == 1) {
			buttonCloseRoute.transform.Find("Text").GetComponent<Text>().text = "항로 닫기";
		}
		else if (gl.Language == 2) {
			buttonCloseRoute.transform.Find("Text").GetComponent<Text>().text = "Cerrar ruta";
		}
		else if (gl.Language == 3) {
			buttonCloseRoute.transform.Find("Text").GetComponent<Text>().text = "Route schliessen";
		}
		else if (gl.Language == 4) {
			buttonCloseRoute.transform.Find("Text").GetComponent<Text>().text = "關閉航線";
		}
		else if (gl.Language == 5) {
			buttonCloseRoute.transform.Find("Text").GetComponent<Text>().text = "路線閉鎖";
		}
		else if (gl.Language == 6) {
			buttonCloseRoute.transform.Find("Text").GetComponent<Text>().text = "关闭航线";
		}
		else if (gl.Language == 7) {
			buttonCloseRoute.transform.Find("Text").GetComponent<Text>().text = "Закрыть";
		}
		// Leg two of a stop-over trip can't be closed from here; closing leg one removes both legs
		// in Response.
		if (gl.CompanyIndex != 0 || gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over == 2) {
			buttonCloseRoute.gameObject.SetActive (false);
		} else {
			buttonCloseRoute.gameObject.SetActive (true);
		}

		// Favorite 표시 
		if (gl.CompanyIndex == 0) {
			// The favorite control is shown only for company 0. A mark value of 1 to 5 picks a
			// tint, any other positive value leaves the sprite white, and 0 shows the unmarked
			// sprite.
			buttonFavorite.transform.parent.gameObject.SetActive (true);
			Image img = buttonFavorite.GetComponent<Image> ();		
			int fm = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].favorite;
			if (fm > 0) {
				img.sprite = spriteFavorite [1];
				if (fm == 1) {
					img.color = new Color (.941176f, .941176f, .0f);		//Yellow
				} else if (fm == 2) {
					img.color = new Color (.941176f, .235294f, .235294f);	//Red
				} else if (fm == 3) {
					img.color = new Color (.235294f, .235294f, .941176f);	//Blue
				} else if (fm == 4) {
					img.color = new Color (.235294f, .941176f, .235294f);	//Green
				} else if (fm == 5) {
					img.color = new Color (.941176f, .235294f, .941176f);	//Purple
				} else {
					img.color = Color.white; 
				}
			} else {
				img.sprite = spriteFavorite [0];
				img.color = Color.white;
			}
		} else {
			buttonFavorite.transform.parent.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// It returns at once when gl is null. Otherwise it loads the language table named
	/// "routemanagement_" plus the language index and fills the static labels; updateView later
	/// overwrites the new-route banner text with its own per-language literals.
	/// </summary>
	public void updateText() {
		if (gl == null)
			return;

		Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang ("language", "routemanagement_" + gl.Language);
		
		textTitle.text = lang.getString("title");
		
		textSchedulesText.text = lang.getString("schedules");

		textNewRouteText.text = lang.getString("newroute");
		textProfitText.text = lang.getString("profit");
	    textSatisfactionText.text = lang.getString("satisfaction");	    
	    textOccupancyText.text = lang.getString("occupancy");

		textServiceText.text = lang.getString("service");
		textCompetitorsText.text = lang.getString("competitors");
		// The competitor count is placed 20 units after the end of its label, so a longer
		// translated label pushes it to the right; y stays at -284.
		textCompetitors.GetComponent<RectTransform> ().localPosition = new Vector3 (
			(textCompetitorsText.GetComponent<RectTransform> ().localPosition.x + textCompetitorsText.preferredWidth + 20),
		 	-284, 0);
	}
	
	/// <summary>
	/// The swap takes effect at once through Response, without a confirmation box.
	/// </summary>
	public void Swap() {
		gl.PlaySound_ClickButton();
		
		request_idx = REQUEST.SWAP_CITIES;
		Response ();
	}
	
	/// <summary>
	/// Steps back through the display order and wraps from 0 to the last position; with
	/// gl.OrderMaxNum 7, stepping left from 0 lands on 6.
	/// </summary>
	public void Left() {
		gl.PlaySound_NextButton();
		
		gl.ItemOrderIndex--;
		
		if (gl.ItemOrderIndex == -1) {
			gl.ItemOrderIndex = gl.OrderMaxNum - 1;
		}
		updateAll ();
	}
	
	/// <summary>
	/// Steps forward and wraps from gl.OrderMaxNum back to 0.
	/// </summary>
	public void Right() {
		gl.PlaySound_NextButton();
		
		gl.ItemOrderIndex++;
		
		if (gl.ItemOrderIndex == gl.OrderMaxNum) {
			gl.ItemOrderIndex = 0;
		}
		updateAll();
	}
	
	/// <summary>
	/// Records this route's start city and airport as the airport to show, then switches the views
	/// through SceneLoader with the route list object found by its clone name.
	/// </summary>
	public void SelectStartAirport() {
		gl.PlaySound_ClickButton();
		
		gl.SelectedCityforAirport = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0];
		gl.SelectedAirportforAirport = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].airport [0];
		gl.IsAirportView = true;
		
		GameObject Route = GameObject.Find("RouteListVC(Clone)");

		SceneLoader.GameMainScene.SetGameMainObject(transform.parent.gameObject, Route);
		SceneLoader.AirportScene.SetAirportObject(true);
	}
	
	/// <summary>
	/// Same as SelectStartAirport, but it uses the route's end city and airport.
	/// </summary>
	public void SelectEndAirport() {
		gl.PlaySound_ClickButton();
		
		gl.SelectedCityforAirport = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1];
		gl.SelectedAirportforAirport = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].airport [1];
		
		gl.IsAirportView = true;

		GameObject Route = GameObject.Find("RouteListVC(Clone)");

		SceneLoader.GameMainScene.SetGameMainObject(transform.parent.gameObject, Route);
		SceneLoader.AirportScene.SetAirportObject(true);
	}
	
	/// <summary>
	/// The trend view is opened on top of this screen, which stays alive.
	/// </summary>
	public void RouteTrend() {
		gl.PlaySound_OpeningPage();
		Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteTrendVC"));
	}
	
	/// <summary>
	/// available_planes is filled only for company 0, which is also the only company for which this
	/// button is enabled. This screen is destroyed after the plane picker opens.
	/// </summary>
	public void SetAirplanes() {
		if (available_planes == 0) {
			showMessageBox(2, 205);
			return;
		}
		
		gl.IsNewRoute = false;
		GameObject prefab = Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC");
		Instantiate(prefab);
		
		prefab = null;
		Destroy (gameObject.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Opens the service screen for the same gl.SelectedRoute and destroys this screen.
	/// </summary>
	public void SetService() {
		gl.PlaySound_OpeningPage();
		
		gl.IsNewRoute = false;
		GameObject prefab = Resources.Load<GameObject>("SubView/MakeRoute/SelectServiceVC");
		Instantiate(prefab);
		
		prefab = null;
		Destroy (gameObject.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Opens the schedule and fare screen for gl.SelectedRoute and destroys this screen.
	/// </summary>
	public void SetSchedules() {
		gl.PlaySound_OpeningPage();
		
		gl.IsNewRoute = false;

		GameObject screen = Resources.Load<GameObject> ("SubView/MakeRoute/ScheduleFareVC");
		Instantiate (screen);

		screen = null;
		Destroy (gameObject.transform.parent.gameObject);
	}
	
	/// <summary>
	/// The flag is cleared before opening the competitor list, and this screen is then destroyed.
	/// </summary>
	public void ViewCompetitor() {
		gl.PlaySound_OpeningPage();
		
		gl.IsViewCompetitorFromMakeRoute = false;
		
		GameObject prefab = Resources.Load<GameObject>("SubView/CompetitorList/CompetitorListVC");
		Instantiate(prefab);

		prefab = null;
		Destroy (gameObject.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Pressing the button on a marked route removes the mark. On an unmarked route it opens the
	/// mark panel, or closes the panel if it is already open.
	/// </summary>
	public void TabFavorite() {
		gl.PlaySound_ClickButton ();

		if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].favorite > 0) {
			gl.Route [gl.CompanyIndex] [gl.SelectedRoute].favorite = 0;
		}else if (FrameRouteMarking.activeSelf) {
			FrameRouteMarking.SetActive (false);
		}else{
			FrameRouteMarking.SetActive (true);
		}

		// The list is not rebuilt: gl.ItemOrder still holds its order, so the detail stays on its
		// route even when the mark takes it out of the marked list.
		updateView ();
	}

	/// <summary>
	/// Stores the chosen mark, 1 to 5 in updateView's colour table, and closes the panel.
	/// </summary>
	public void OnSetFavoriteMarking(int btn_idx){
		gl.Route [gl.CompanyIndex] [gl.SelectedRoute].favorite = btn_idx;
		FrameRouteMarking.SetActive (false);
		updateView ();
	}

	/// <summary>
	/// Only opens the confirmation; the route is removed in Response after closeMessageYes sees
	/// that message.
	/// </summary>
	public void CloseRoute() {
		gl.PlaySound_ClickButton();
		
		showMessageBox(3, 34);
	}
	
	/// <summary>
	/// Returns to whichever screen opened this one and clears that origin flag. A rebuilt route
	/// list gets SetView and has its animator turned off before this screen is destroyed.
	/// </summary>
	public void Back() {
		gl.PlaySound_BackButton();
		
		if (gl.IsRouteDetailFromPlaneDetail) {
			gl.IsRouteDetailFromPlaneDetail = false;
			
			GameObject prefab = Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC");
			Instantiate(prefab);
			prefab = null;
		}
		else if (gl.IsRouteDetailFromGameMain) {
			gl.IsRouteDetailFromGameMain = false;
		}
		else {
			GameObject screen = Instantiate (Resources.Load<GameObject> ("SubView/RouteListVC"));			
			GameObject subPanel = screen.transform.FindChild("RouteList").gameObject;
			subPanel.SendMessage("SetView", SendMessageOptions.DontRequireReceiver);
			subPanel.GetComponent<Animator>().enabled = false;
		}
		
		Destroy (gameObject.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Clears both origin flags so later screens don't act as if they were opened from a plane
	/// detail, and then destroys this screen.
	/// </summary>
	public void Close() {
		gl.PlaySound_ClosingPage();
		
		gl.IsPlaneDetailFromSelectPlanes = false;
		gl.IsRouteDetailFromPlaneDetail = false;
		
		Destroy (gameObject.transform.parent.gameObject);
	}
	
	/// <summary>
	/// Sets the help page index before the help view is created, so that view opens on this topic.
	/// </summary>
	public void Help() {
		gl.HelpNum = 4;
		gl.PlaySound_HelpButton ();
		
		GameObject prefab = Resources.Load<GameObject>("SubView/HelpVC");
		Instantiate(prefab);
	}
	
	/// <summary>
	/// After the notice raised at the end of a route close, the screen leaves by the same origin
	/// rules as Back, because the route it showed no longer exists.
	/// </summary>
	protected override void ChangeViewByMessageClose() {
		base.ChangeViewByMessageClose();
		
		if (gl.MessageIndex == 35) {
			if (gl.IsRouteDetailFromPlaneDetail) {
				GameObject prefab = Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC");
				Instantiate(prefab);
				prefab = null;
				
				Destroy (gameObject.transform.parent.gameObject);
			}
			else if (gl.IsRouteDetailFromGameMain) {
				Destroy (gameObject.transform.parent.gameObject);
			}
			else {
				GameObject screen = Instantiate (Resources.Load<GameObject> ("SubView/RouteListVC"));			
				GameObject subPanel = screen.transform.FindChild("RouteList").gameObject;
				subPanel.GetComponent<Animator>().enabled = false;
				
				Destroy (gameObject.transform.parent.gameObject);
			}
		}
	}

	/// <summary>
	/// Runs the close only when the confirmed box is the one CloseRoute opened.
	/// </summary>
	protected override void closeMessageYes() {
		base.closeMessageYes ();

		if (gl.MessageIndex == 34) {
			request_idx = REQUEST.CLOSE_ROUTE;
			Response ();
		}
	}
	
	/// <summary>
	/// Carries out request_idx on gl.SelectedRoute: either swaps the route's ends, or removes the
	/// route and, for a stop-over route, both of its legs.
	/// </summary>
	private void Response() {
		if (request_idx == REQUEST.SWAP_CITIES) {
			// The cities and the airports are swapped together, so each airport stays paired with
			// its city.
			int tempCity = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0];
			gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [0] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1];
			gl.Route [gl.CompanyIndex] [gl.SelectedRoute].city [1] = tempCity;
			
			tempCity = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].airport [0];
			gl.Route [gl.CompanyIndex] [gl.SelectedRoute].airport [0] = gl.Route [gl.CompanyIndex] [gl.SelectedRoute].airport [1];
			gl.Route [gl.CompanyIndex] [gl.SelectedRoute].airport [1] = tempCity;
			
			// Redraws the whole screen so the names, the distance and the filtered list reflect
			// the new direction.
			updateAll ();
		} else if (request_idx == REQUEST.CLOSE_ROUTE) {
			//루트 중복여부 확인
			int remove_route_num = 0;
			// Holds the first and, for a stop-over route, the second entry to remove. Leg one
			// removes itself and the next entry; leg two removes the previous entry and itself.
			// For example, leg two at index 8 removes 7 and 8.
			int[] remove_route_id = new int[2];
			
			if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over > 0) {
				//선택된 노선이 경유편일 경우
				remove_route_num = 2;
				
				if (gl.Route [gl.CompanyIndex] [gl.SelectedRoute].stop_over == 1) {
					remove_route_id [0] = gl.SelectedRoute;
					remove_route_id [1] = gl.SelectedRoute + 1;			
				}
				else {
					remove_route_id [0] = gl.SelectedRoute - 1;
					remove_route_id [1] = gl.SelectedRoute;			
				}
			} 
			else {
				remove_route_num = 1;
				remove_route_id [0] = gl.SelectedRoute;
			}

			//경고 리스트 삭제
			for (int i = gl.AlarmNum - 1; i >= 0; i--) {
				// The list is walked backwards so RemoveAt does not shift entries that are still
				// to be checked; alarms with msg_index 19 are dropped when their first argument
				// equals the first removed entry's idx.
				if (gl.Alarm [i].msg_index == 19 && gl.Alarm [i].arg [0] == gl.Route [0] [remove_route_id [0]].idx) {
					gl.Alarm.RemoveAt (i);
					gl.AlarmNum--;
				}
			}
			
			//루트에서 사용중인 비행기와 노선 개설관계 재설정
			for (int i = 0; i < 5; i++) {
				// The planes listed on the first removed entry get route_idx -1, so
				// checkAvailablePlanes will offer them again as free planes.
				if (gl.Route [gl.CompanyIndex] [remove_route_id [0]].plane_idx [i] > 0) {
					//해당 ID를 가진 비행기를 찾아서, route_idx를 -1로 만든다.
					gl.Plane [gl.CompanyIndex] [gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex] [remove_route_id [0]].plane_idx [i])].route_idx = -1;
				}
			}
			
			//공항 슬롯 환불
			for (int i = 0; i < remove_route_num; i++) {
				// Each removed leg gives back its schedule count at both of its end airports.
				gl.UserAirport [gl.CompanyIndex, gl.Route [gl.CompanyIndex] [remove_route_id [i]].city [0]].used_slot -= gl.Route [gl.CompanyIndex] [remove_route_id [i]].schedule;
				gl.UserAirport [gl.CompanyIndex, gl.Route [gl.CompanyIndex] [remove_route_id [i]].city [1]].used_slot -= gl.Route [gl.CompanyIndex] [remove_route_id [i]].schedule;
			}

			// The kind is read before the shift below overwrites this entry.
			int removed_classify = gl.Route [gl.CompanyIndex] [remove_route_id[0]].classify;
			
			//선택된 루트이후에 루트를 하나씩 당김
			for (int i = remove_route_id[0]; i < gl.RouteNum [gl.CompanyIndex] - remove_route_num; i++) {
				// The later entries are pulled forward over the removed ones. For example, with 10
				// routes and two removed from index 3, entries 5 to 9 move to 3 to 7 and the count
				// drops to 8.
				gl.CopyRouteData (0, i, i + remove_route_num);
				gl.CopyRoutePreData (0, i, i + remove_route_num);
			}
			
			//루트 하나가 지워지므로 하나를 감소
			gl.RouteNum [gl.CompanyIndex] -= remove_route_num;
			
			// Map curves are redrawn only when the removed route is of the kind currently shown.
			if (gl.ShowCargoRoute == removed_classify) {
				SceneLoader.Pmgr.ReDrawCurve ();
			}
			
			SceneLoader.Cmgr.SetCityLabel ();
			
			// When this delayed notice closes, ChangeViewByMessageClose leaves the screen.
			showDelayMessageBox (1, 35, 1);
		}
	}
}

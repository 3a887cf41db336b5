/* airport(in MakeRoute)에서 사용 */
public class EndMakeRoute : NetworkObject {
	/// <summary>
	/// String table for this popup, created in Start; any getString call before Start has run would
	/// hit a null reference.
	/// </summary>
	Etc.Classes.Lang.Lang lang_mgr;

	/* UI */
	public UnityEngine.UI.Text textTitle;
	public UnityEngine.UI.Text textMessage;
	public UnityEngine.UI.Text textRoute;
	public UnityEngine.UI.Button buttonOK;

	/// <summary>
	/// Loads the table named "makeroute_" plus the language number (for example "makeroute_1"),
	/// fills the labels, shows the route and then advances the tutorial if it is at its matching
	/// step.
	/// </summary>
	void Start () {
        lang_mgr = new Etc.Classes.Lang.Lang("language", "makeroute_" + gl.Language);

        textTitle.text = lang_mgr.getString("end_make_route");
        textMessage.text = lang_mgr.getString("success");
        buttonOK.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = lang_mgr.getString("ok");

		UpdateView();

        UnityEngine.Debug.Log("gl.TutorialIdx" + gl.TutorialIdx);
        // The tutorial moves on only when it is active and sitting at step 28; at any other step,
        // opening this popup leaves the tutorial where it is.
        if (gl.TutorialOn && gl.TutorialIdx == 28)
        {
            SceneLoader.tutorialMgr.Next();
        }
    }

	/// <summary>
	/// CityForRoute holds up to three city indices, and -1 in slot 2 marks a two-city route; for
	/// example [3, 7, -1] prints the names of cities 3 and 7 joined by " - ", while [3, 7, 9] adds
	/// a third name.
	/// </summary>
	void UpdateView() {
		if (gl.CityForRoute[2] == -1) {
			textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name;
		}
		else {
			textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name + " - " + gl.City[gl.CityForRoute[2]].name;
		}
	}

	public void Close() {
		// Number of routes the current company owns, compared against the quest thresholds below.
		int route_num = gl.RouteNum[gl.CompanyIndex];
		// Scans the first five quest thresholds and stops at the first one the route count reaches
		// whose index is not yet covered by QuestComplete[0]; with QuestComplete[0] = 2, only i =
		// 2, 3 or 4 can set the flag, since 1 < i must hold.
		for (int i = 0; i < 5; i++)
        {
			if (route_num >= gl.QuestRouteNum[i] && gl.QuestComplete[0] - 1 < i)
            {
			    gl.IsNewQuestComplete = true;
			    break;
            }
        }
		// Runs after the loop so the quest mark reflects a flag that may have just been set.
		SceneLoader.MainButtonMgr.UpdateNewQuestMark();

		/* 터치로 띄웠던 정보창 닫기 */
		if (gl.CityInfoOn) {
			// Clears the route info that was opened by touch; argument 0 is passed as is.
			SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
		}

		/* popup 내용물 닫기 */
        UnityEngine.Object.Destroy(gameObject.transform.parent.gameObject);
	}
}


/* airport(in AirportView)에서 사용 */
public class MakeRoute : NetworkObject {
	/// <summary>
	/// String table for this popup, created in Start before GetAvailablePlanes uses it for the
	/// "and_more" text.
	/// </summary>
	Etc.Classes.Lang.Lang lang_mgr;

    /// <summary>
    /// Each two-element array is per endpoint: index 0 is CityForRoute[0] (origin) and index 1 is
    /// CityForRoute[1] (destination).
    /// </summary>
    public UnityEngine.UI.Text[] textAirport = new UnityEngine.UI.Text[2];
	public UnityEngine.UI.Text[] textCity = new UnityEngine.UI.Text[2];
	public UnityEngine.UI.Text[] textSlot = new UnityEngine.UI.Text[2];
	public UnityEngine.UI.Text[] textSlotValue = new UnityEngine.UI.Text[2];
	public UnityEngine.UI.Text[] textCounter = new UnityEngine.UI.Text[2];
	public UnityEngine.UI.Text[] textCounterValue = new UnityEngine.UI.Text[2];
	public UnityEngine.UI.Text[] textOffice = new UnityEngine.UI.Text[2];
	public UnityEngine.UI.Text[] textOfficeValue = new UnityEngine.UI.Text[2];
	public UnityEngine.UI.Text textDistance;
	public UnityEngine.UI.Text textFlightTime;
	public UnityEngine.UI.Button[] buttonSlot = new UnityEngine.UI.Button[2];
	public UnityEngine.UI.Button[] buttonCounter = new UnityEngine.UI.Button[2];
	public UnityEngine.UI.Button[] buttonOffice = new UnityEngine.UI.Button[2];
    public UnityEngine.UI.Text textPlane;
    public UnityEngine.UI.Text textPlaneValue;
	public UnityEngine.UI.Button buttonPlane;
	public UnityEngine.UI.Text textRange;
    public UnityEngine.UI.Text textTitle;
	public UnityEngine.UI.Image imageIcon;
	public UnityEngine.UI.Text textCompany;
	public UnityEngine.UI.Text textSchedule;
	public UnityEngine.UI.Button buttonCompetitor;
	public UnityEngine.UI.Button buttonOpen;
	/// <summary>
	/// spriteIcon is indexed by gl.IsCargo, and spriteButton is read only at indices 2, 3, 4, 5 and
	/// 13 in UpdateView.
	/// </summary>
	public UnityEngine.Sprite[] spriteIcon = new UnityEngine.Sprite[3];
	public UnityEngine.Sprite[] spriteStopOver = new UnityEngine.Sprite[2];
	public UnityEngine.Sprite[] spriteButton = new UnityEngine.Sprite[14];

	/// <summary>
	/// Languages 0, 2 and 3 get the larger size 30; every other language uses 25.
	/// </summary>
	const int ASCII_FONT_SIZE = 30;
	const int UNICODE_FONT_SIZE = 25;

	/// <summary>
	/// Count and name summary filled by GetAvailablePlanes and read by UpdateView, so
	/// GetAvailablePlanes has to run first.
	/// </summary>
	int available_planes = 0;
	string available_planes_name = string.Empty;
	int plane_type = 0;

	/// <summary>
	/// Reset to true at the start of UpdateView and cleared by any missing requirement; its final
	/// value enables or disables the open button.
	/// </summary>
	bool check_route = true;
	/// <summary>
	/// Set to true by GetAvailablePlanes when any unassigned plane can cover the distance, whatever
	/// its type or status.
	/// </summary>
	bool range_enough = false;

    void Start () {
        lang_mgr = new Etc.Classes.Lang.Lang("language", "makeroute_" + gl.Language);

		int font_size = UNICODE_FONT_SIZE;
        if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3)
		{
			font_size = ASCII_FONT_SIZE;
		}

        textTitle.text = lang_mgr.getString("new_route_open");

        for(int i = 0; i < 2; i++) {
            textSlot[i].text = lang_mgr.getString("available_slot");
            textCounter[i].text = lang_mgr.getString("counter");
            textOffice[i].text = lang_mgr.getString("office");

			textCity[i].fontSize = font_size;
			textSlot[i].fontSize = font_size;
			textCounter[i].fontSize = font_size;
			textOffice[i].fontSize = font_size;
			textSlotValue[i].fontSize = font_size;
			textCounterValue[i].fontSize = font_size;
			textOfficeValue[i].fontSize = font_size;
		}

        textPlane.text = lang_mgr.getString("available_planes");
        textPlane.fontSize = font_size;
        buttonOpen.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = lang_mgr.getString("open_route");

        // gl.HelpNum is set to 2 here while this popup is open.
        gl.HelpNum = 2;
		// Order matters: UpdateView reads available_planes and range_enough, which this call
		// fills.
		GetAvailablePlanes();
		UpdateView();

        // Placed after UpdateView because UpdateView re-enables the slot buttons; in the tutorial
        // the origin's buttons are locked, and at step 23 the destination's are locked too.
        if (gl.TutorialOn)
        {
            buttonSlot[0].interactable = false;
            buttonOffice[0].interactable = false;
            buttonCounter[0].interactable = false;

            if (gl.TutorialIdx == 23)
            {
                buttonSlot[1].interactable = false;
                buttonOffice[1].interactable = false;
                buttonCounter[1].interactable = false;
            }
        }
	}

	/// <summary>
	/// Walks the player's planes (gl.Plane[0]) and skips any already on a route (route_idx other
	/// than -1). A model with classnum &gt; 0 is type 0 and otherwise type 1, and only the type
	/// equal to gl.IsCargo counts. A plane is counted when it also has order_status 0, lifetime
	/// left and enough range. For planes A, B, C the summary is "A, B" plus the "and_more" text,
	/// and a fourth plane adds nothing.
	/// </summary>
	public void GetAvailablePlanes() {
		available_planes = 0;
		available_planes_name = string.Empty;

		// Straight distance between origin and destination, compared directly with each plane's
		// flight_range.
		int distance = gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1]);

		for (int i = 0; i < gl.PlaneNum [0]; i++) {
			if (gl.Plane [0] [i].route_idx == -1) {
				if (gl.Plane [0] [i].flight_range >= distance) {
					range_enough = true;
				}

				if (gl.PlaneInfo [gl.Plane [0] [i].model].classnum > 0) {
					plane_type = 0;
				} else {
					plane_type = 1;
				}

				if (plane_type == gl.IsCargo && gl.Plane [0] [i].order_status == 0 && gl.Plane [0] [i].lifetime_left > 0) {
					if (gl.Plane [0] [i].flight_range >= distance) {
						available_planes++;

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
		}
	}

	public void UpdateView() {
		check_route = true;

		imageIcon.sprite = spriteIcon [gl.IsCargo];

		// DistanceUnits 0 shows kilometres; any other value converts the same distance to miles.
		if (gl.DistanceUnits == 0) {
			textDistance.text = gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1]).ToString () + "km";
		}
		else {
			textDistance.text = gl.Kilometers2Miles (gl.GetDistance (gl.CityForRoute [0], gl.CityForRoute [1])).ToString () + "mile";
		}

		// The result is split by 60 into hours and zero-padded minutes, so 135 shows as "EST
		// 2:15".
		int fly_time = gl.GetFlightTime (gl.CityForRoute [0], gl.CityForRoute [1], 0.8f); // 0.8 = block time
		textFlightTime.text = "EST " + (fly_time / 60) + ":" + string.Format ("{0:00}", fly_time % 60);

		// The add-plane button is usable only when no plane qualifies, and that case also blocks
		// opening the route.
		if (available_planes > 0) {
			textPlaneValue.text = available_planes_name;
			buttonPlane.interactable = false;
			buttonPlane.transform.FindChild ("ImageAdd").gameObject.SetActive (false);
		}
		else {
			textPlaneValue.text = lang_mgr.getString("no");
			buttonPlane.interactable = true;
			buttonPlane.transform.FindChild ("ImageAdd").gameObject.SetActive (true);
			check_route = false;
		    UnityEngine.Debug.Log("no plane");
		}

		for (int i = 0; i < 2; i++) {
			textCity [i].text = gl.City [gl.CityForRoute [i]].name;
			textAirport [i].text = gl.AirportInfo [gl.CityForRoute [i]].name;

			// The slot button stays usable at both endpoints no matter how many slots are free.
			buttonSlot [i].interactable = true;
			buttonSlot [i].transform.FindChild ("ImageAdd").gameObject.SetActive (true);

			// Free slots are owned minus used: owned 4 and used 3 shows a yellow "1", while 0 or
			// less shows a red "no" and blocks the route.
			if (gl.UserAirport [0, gl.CityForRoute [i]].owned_slot - gl.UserAirport [0, gl.CityForRoute [i]].used_slot > 0) {
				textSlotValue[i].text = string.Empty + (gl.UserAirport [0, gl.CityForRoute [i]].owned_slot - gl.UserAirport [0, gl.CityForRoute [i]].used_slot);
				textSlotValue [i].color = gl.Yellow;
			}
			else {
				textSlotValue [i].text = lang_mgr.getString("no");
				textSlotValue [i].color = gl.Red;
				check_route = false;
                UnityEngine.Debug.Log("no slot(city" + i + ")");
			}

			// In passenger mode a counter value of 0 shows "not_yet" and 100 shows "100%"; both
			// keep the button usable and block the route, and any other value shows counter_usage
			// with one decimal.
			if (gl.IsCargo == 0) {
				if (gl.UserAirport [0, gl.CityForRoute [i]].counter == 0 || gl.UserAirport [0, gl.CityForRoute [i]].counter == 100) {
					buttonCounter [i].interactable = true;
					buttonCounter [i].image.sprite = spriteButton [3];
					buttonCounter [i].transform.FindChild ("ImageAdd").gameObject.SetActive (true);

					if (gl.UserAirport [0, gl.CityForRoute [i]].counter == 0) {
						textCounterValue [i].text = lang_mgr.getString("not_yet");
					}
					else {
						textCounterValue [i].text = "100%";
					}

					textCounterValue [i].color = gl.Red;
					check_route = false;
				    UnityEngine.Debug.Log("no counter(city" + i + ")");
				}
				else {
					buttonCounter [i].interactable = false;
					buttonCounter [i].image.sprite = spriteButton [2];
					buttonCounter [i].transform.FindChild ("ImageAdd").gameObject.SetActive (false);
					textCounterValue [i].text = string.Format ("{0:0.0}", gl.UserAirport [0, gl.CityForRoute [i]].counter_usage) + "%";
					textCounterValue [i].color = gl.Yellow;
				}
			}
			else {
				// In cargo mode the counter row is relabelled as cargo storage, and only warehouse
				// == 1 counts as running.
				textCounter [i].text = lang_mgr.getString("cargo_storage");

				if (gl.UserAirport[0, gl.CityForRoute[i]].warehouse == 1) {
					buttonCounter [i].interactable = false;
					buttonCounter [i].image.sprite = spriteButton [4];
					buttonCounter [i].transform.FindChild ("ImageAdd").gameObject.SetActive (false);
					textCounterValue [i].text = lang_mgr.getString("running");
					textCounterValue [i].color = gl.Yellow;
				}
				else {
					buttonCounter [i].interactable = true;
					buttonCounter [i].image.sprite = spriteButton [5];
					buttonCounter [i].transform.FindChild ("ImageAdd").gameObject.SetActive (true);
					textCounterValue [i].text = lang_mgr.getString("not_yet");
					textCounterValue [i].color = gl.Red;
					check_route = false;
				    UnityEngine.Debug.Log("no warehouse(city" + i + ")");
				}
			}

			// The office follows the same rule as the counter: 0 or 100 blocks the route, and any
			// other value shows office_usage.
			if (gl.UserAirport [0, gl.CityForRoute [i]].office == 0 || gl.UserAirport [0, gl.CityForRoute [i]].office == 100) {
				buttonOffice [i].interactable = true;
				buttonOffice [i].transform.FindChild ("ImageAdd").gameObject.SetActive (true);

				if (gl.UserAirport [0, gl.CityForRoute [i]].office == 0) {
					textOfficeValue [i].text = lang_mgr.getString("not_yet");
				}
				else {
					textOfficeValue [i].text = "100%";
				}

				textOfficeValue [i].color = gl.Red;
				check_route = false;
			    UnityEngine.Debug.Log("no office(city" + i + ")");
			}
			else {
				buttonOffice [i].interactable = false;
				buttonOffice [i].transform.FindChild ("ImageAdd").gameObject.SetActive (false);
				textOfficeValue [i].text = string.Format ("{0:0.0}", gl.UserAirport [0, gl.CityForRoute [i]].office_usage) + "%";
				textOfficeValue [i].color = gl.Yellow;
			}
		}

		if (range_enough) {
			textRange.text = string.Empty;
		}
		else {
			textRange.text = lang_mgr.getString("not_enough_range");
		}

		// RouteSum is indexed by [origin, destination] and split by gl.IsCargo; the competitor
		// button is enabled only outside the tutorial and only when at least one company already
		// flies this pair.
		if (gl.RouteSum[gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] > 0)
        {
			if (!gl.TutorialOn) { buttonCompetitor.interactable = true; }
			else { buttonCompetitor.interactable = false; }
            buttonCompetitor.image.sprite = spriteButton[13];

			if (gl.RouteSum[gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] == 1)
            {
				textCompany.text = gl.RouteSum[gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] + lang_mgr.getString("company");
				textSchedule.text = gl.RouteSum[gl.CityForRoute[0], gl.CityForRoute[1]].schedule_num[gl.IsCargo] + lang_mgr.getString("schedules");
			}
            else
            {
				textCompany.text = gl.RouteSum[gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo] + lang_mgr.getString("company");
                textSchedule.text = gl.RouteSum[gl.CityForRoute[0], gl.CityForRoute[1]].schedule_num[gl.IsCargo] + lang_mgr.getString("schedules");
            }
        }
        else
        {
			textCompany.text = string.Empty;
			textSchedule.text = string.Empty;
	        buttonCompetitor.interactable = false;
	    }

		// Decided only after every check above has had its chance to clear check_route.
		if (check_route) {
			SetGui.SetButtonEnable (buttonOpen);
		}
		else {
			SetGui.SetButtonDisable (buttonOpen);
		}
	}

	/* airport in route(내가 있는 공항으로 갈 수 없으므로 공항으로 이동) */
	public void AirportFromMakeRoute(int sender) {
        // sender picks the endpoint: 0 for the origin and 1 for the destination, matching
        // CityForRoute and AirportForRoute.
        gl.PlaySound_OpeningPage();
        gl.IsAirportView = true;
        gl.IsAirportFromMakeRoute = true;
        gl.SelectedCityforAirport = gl.CityForRoute[sender];
		gl.SelectedAirportforAirport = gl.AirportForRoute[sender];

		/* 이동 전 닫기 */
        UnityEngine.Object.Destroy(gameObject.transform.parent.gameObject);

        // Tutorial step 18 advances only after the popup has been scheduled for destruction.
        if (gl.TutorialOn && gl.TutorialIdx == 18)
        {
            SceneLoader.tutorialMgr.Next();
		}

		/* 이동하기 */
		gl.IsAirportView = true;
		// Hides the main game objects and shows the airport scene objects for the selected
		// endpoint.
		SceneLoader.GameMainScene.SetGameMainObject(false, false);
		SceneLoader.AirportScene.SetAirportObject(true);
	}

	/* Competitor */
	public void ViewCompetitor() {
        gl.PlaySound_OpeningPage();
        // MakeRouteIdx is reset to 0, and IsViewCompetitorFromMakeRoute records that the
        // competitor list was opened from this popup.
        gl.MakeRouteIdx = 0;
        UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("SubView/CompetitorList/CompetitorListVC"));
        gl.IsViewCompetitorFromMakeRoute = true;

		/* 이동 전 닫기 */
        UnityEngine.Object.Destroy(gameObject.transform.parent.gameObject);
    }

	/* Order Plane */
	public void OrderPlane() {
        gl.PlaySound_OpeningPage();
        // Unlike the other actions, this one leaves the popup open behind the purchase view.
        gl.IsBuyPlaneFromSeatOrUpgrade = false;

        UnityEngine.GameObject prefab_component = UnityEngine.Resources.Load<UnityEngine.GameObject>("SubView/BuyPlane/BuyPlaneVC");
        UnityEngine.Object.Instantiate(prefab_component);
    }

	/* Open Route(팝업창 열기) */
	public void OpenRoute() {
        gl.PlaySound_OpeningPage();

        UnityEngine.GameObject prefab_component = UnityEngine.Resources.Load<UnityEngine.GameObject>("SubView/MakeRoute/SelectPlanesVC");
        // The saved scroll index and offset are reset so the plane selection list starts from its
        // beginning.
        gl.IsSeatConfigurationFromPlaneDetail = true;
        gl.SaveSelectPlanesScrollStartIndex = 0;
        gl.SaveSelectPlanesScrollOffset = UnityEngine.Vector3.zero;

        UnityEngine.Object.Instantiate(prefab_component);

		/* 이동 전 닫기 */
		UnityEngine.Object.Destroy(gameObject.transform.parent.gameObject);
	}

	public void Help() {
        gl.PlaySound_HelpButton();

        UnityEngine.GameObject prefab_component  = UnityEngine.Resources.Load<UnityEngine.GameObject>("SubView/HelpVC");
        UnityEngine.Object.Instantiate(prefab_component);
    }

	public void Close() {
        // During the tutorial only the sound plays and the popup stays open; otherwise the map
        // view flag is set, the new-route flag is cleared and the popup is removed.
        gl.PlaySound_ClosingPage();

        if (gl.TutorialOn)
            return;

        gl. IsMapView = true;
        gl.IsNewRoute = false;
        UnityEngine.Object.Destroy(gameObject.transform.parent.gameObject);
	}

	protected override void closeMessageYes()
	{
		// Defers entirely to the NetworkObject behaviour.
		base.closeMessageYes();
	}
}

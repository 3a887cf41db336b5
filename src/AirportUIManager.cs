/*
 * Drives the airport screen. It fills the facility panel (slots, counters, offices, fuel tanks,
 * warehouse, maintenance depot and lounge) for gl.SelectedCityforAirport, reading gl.UserAirport
 * row 0 and gl.AirportInfo, and opens sub-view prefabs when its buttons are pressed. When enabled,
 * it shows either that panel or, outside airport view, a route-open notice built from
 * gl.CityForRoute. countFuelTank must run before updateView, because the tank percentage divides
 * by its total. updateTotalView does both and also refreshes the two info panels and
 * AirportManager.
 */
using UnityEngine;
using Etc.Classes.Lang;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AirportUIManager : BaseObject
{
	/// <summary>
	/// Fetched in Awake and used only by AirportDesign, which writes design mode into its IsUIHide
	/// parameter.
	/// </summary>
	private Animator _uiAnimator;

	//-------------------------
	// 0번 UI 
	public AirportManager _AirportManager;
	public AirportInfoManager _AirportInfoManager;
	public CItyInfoManager _CItyInfoManager;
	public GameObject _ButtonFrame;
	public GameObject _Background;
	//-------------------------

	// 1번 UI ( 슬롯 )
	public Button buttonSlot;
	public Text textSlotText;
	public Text textSlotCost;
	public Text textUsedSlot;
	public Text textOwnedSlot;
	public Slider sliderSlotPer;
	public Text textSlotPer;
	public Image imageSlotPer;
	public Sprite spriteSlotOn;
	public Sprite spriteSlotOff;

	// 2번 UI ( 카운터 )
	public Button buttonCounter;
	public Text textCounterNum;
	public Slider sliderCounterPer;
	public Text textCounterPer;
	public Image imageCounterPer;
	public Text textCounterCost;
	public Sprite spriteCounterOn;
	public Sprite spriteCounterOff;

	// 3번 UI ( 사무실 )
	public Button buttonOffice;
	public Text textOfficeNum;
	public Slider sliderOfficePer;
	public Text textOfficePer;
	public Image imageOfficePer;
	public Text textOfficeCost;
	public Sprite spriteOfficeOn;
	public Sprite spriteOfficeOff;

	// 4번 UI ( 연료탱크 )
	public Button buttonTank;
	public Text textTankNum;
	public Slider sliderTankPer;
	public Text textTankPer;
	public Image imageTankPer;
	public Text textTankCost;
	public Sprite spriteTankOn;
	public Sprite spriteTankOff;
	/// <summary>
	/// Sum of fuel_tank over every city's airport in row 0. It is filled by countFuelTank and read
	/// only by the tank percentage in updateView.
	/// </summary>
	private int totalFuelTank;

	// 5번 UI ( 화물창고 )
	public Button buttonCargo;
	public Text textCargoCost;
	public Sprite spriteCargoOn;
	public Sprite spriteCargoOff;

	// 6번 UI ( 정비고 )
	public Button buttonMaintenance;
	public Text textMaintenanceCost;
	public Sprite spriteMaintenanceOn;
	public Sprite spriteMaintenanceOff;

	// 7번 UI ( 라운지 )
	public Button buttonLounge;
	public Text textLoungeCost;
	public Sprite spriteLoungeOn;
	public Sprite spriteLoungeOff;

	// 공항노선 오픈 팝업 UI
	public Image imageRouteOpenFrame;
	public Text textRouteOpenTitle;
	public Text textRouteOpenMessage;
	public Text textRouteOpenCitys;
	public Text textButton;

	protected override void Awake()
	{
		base.Awake();
		_uiAnimator = GetComponent<Animator>();
	}

	void OnEnable()
	{
		// In airport view, the info panels and facility buttons are shown and refreshed. Otherwise
		// the buttons are hidden and the background appears with the route-open notice, except at
		// end of turn, when neither is shown.
		if (gl.IsAirportView)
		{
			_AirportInfoManager.gameObject.SetActive(true);
			_CItyInfoManager.gameObject.SetActive(true);
			
			_ButtonFrame.SetActive(true);
			_Background.SetActive(false);
			// Must come before updateView, whose tank percentage divides by totalFuelTank.
			countFuelTank();
			updateView();
		}
		else
		{
			_AirportInfoManager.gameObject.SetActive(false);
			_CItyInfoManager.gameObject.SetActive(false);

			_ButtonFrame.SetActive(false);
			if (gl.IsEndTurn == true)
				_Background.SetActive(false);
			else
			{
				_Background.SetActive(true);
				updateRouteOpenFrame();
			}
		}
	}

	// 보유 공항 시설물 유류 탱크 용량 합계 구함
	private void countFuelTank()
	{
		// Reset first, so repeated calls recount instead of accumulating.
		totalFuelTank = 0;
		// Covers all Global.CITY_NUM cities, not only the selected one, so the tank bar compares
		// held fuel with the capacity across every owned airport.
		for (int i = 0; i < Global.CITY_NUM; ++i)
		{
			totalFuelTank += gl.UserAirport[0, i].fuel_tank;
		}
	}

	/// <summary>
	/// Full refresh: tank capacity is recounted first, then both info panels, this panel, and
	/// AirportManager's sub-building and sub-business displays.
	/// </summary>
	public void updateTotalView()
	{
		countFuelTank();
		_AirportInfoManager.updateView();
		_CItyInfoManager.updateView();
		updateView();
		_AirportManager.updateSubBuiding();
		_AirportManager.updateSubBusiness();
	}

	private void updateView(){

		if (gl == null) return;

		// Labels come from the language table named airport_ui_ followed by the current
		// gl.Language value.
		Lang _lang = new Lang("language", "airport_ui_" + gl.Language);												// 54~61번째 단어들
		//-------------------------------------
		// 슬롯
		//-------------------------------------
		buttonSlot.transform.FindChild("TextSlotText").GetComponent<Text> ().text = _lang.getString("slot");					//  54
		// Outside the tutorial, the slot button is always usable. While no slot is owned, each
		// facility button is enabled only if that facility already has a count above zero; owning
		// any slot enables them all.
		if (gl.TutorialOn == false)
		{
			SetGui.SetButtonEnable(buttonSlot);
			if (gl.UserAirport[0, gl.SelectedCityforAirport].owned_slot == 0)
			{
				if (gl.UserAirport[0, gl.SelectedCityforAirport].counter == 0)
					SetGui.SetButtonDisable(buttonCounter);
				else
					SetGui.SetButtonEnable(buttonCounter);

				if (gl.UserAirport[0, gl.SelectedCityforAirport].office == 0)
					SetGui.SetButtonDisable(buttonOffice);
				else
					SetGui.SetButtonEnable(buttonOffice);

				if (gl.UserAirport[0, gl.SelectedCityforAirport].lounge == 0)
					SetGui.SetButtonDisable(buttonLounge);
				else
					SetGui.SetButtonEnable(buttonLounge);

				if (gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank == 0)
					SetGui.SetButtonDisable(buttonTank);
				else
					SetGui.SetButtonEnable(buttonTank);

				if (gl.UserAirport[0, gl.SelectedCityforAirport].warehouse == 0)
					SetGui.SetButtonDisable(buttonCargo);
				else
					SetGui.SetButtonEnable(buttonCargo);

				if (gl.UserAirport[0, gl.SelectedCityforAirport].mnt_depot == 0)
					SetGui.SetButtonDisable(buttonMaintenance);
				else
					SetGui.SetButtonEnable(buttonMaintenance);
			}
			else
			{
				SetGui.SetButtonEnable(buttonCounter);
				SetGui.SetButtonEnable(buttonOffice);
				SetGui.SetButtonEnable(buttonLounge);
				SetGui.SetButtonEnable(buttonTank);
				SetGui.SetButtonEnable(buttonCargo);
				SetGui.SetButtonEnable(buttonMaintenance);
			}
		}
		else
		{
			Debug.Log("Tutorial : " + gl.TutorialIdx);
			// During the tutorial every facility button is disabled, and the slot button is
			// enabled only at step 19, the same step that Slot() advances from.
			if(gl.TutorialIdx == 19)
				SetGui.SetButtonEnable(buttonSlot);
			else
				SetGui.SetButtonDisable(buttonSlot);

			SetGui.SetButtonDisable(buttonCounter);
			SetGui.SetButtonDisable(buttonOffice);
			SetGui.SetButtonDisable(buttonLounge);
			SetGui.SetButtonDisable(buttonTank);
			SetGui.SetButtonDisable(buttonCargo);
			SetGui.SetButtonDisable(buttonMaintenance);
		}
		// 청약한 시설이면 ON으로
		if (gl.UserAirport[0, gl.SelectedCityforAirport].owned_slot > 0)
		{
			buttonSlot.image.sprite = spriteSlotOn;

			// A slot_cost of 12 shows as 12K/ followed by the localized month word.
			textSlotCost.text = string.Format("{0}K/{1}", gl.AirportInfo[gl.SelectedCityforAirport].slot_cost, _lang.getString("month"));	//  60
			textUsedSlot.text = string.Format("{0}", gl.UserAirport[0, gl.SelectedCityforAirport].used_slot);
			textOwnedSlot.text = string.Format("/{0}", gl.UserAirport[0, gl.SelectedCityforAirport].owned_slot);
			sliderSlotPer.gameObject.SetActive(true);
			// The slider is enabled only while its value is written and is disabled again
			// afterwards, so it shows the ratio without taking pointer input.
			sliderSlotPer.enabled = true;
			if (gl.UserAirport[0, gl.SelectedCityforAirport].used_slot > 0)
			{
				// Used over owned: 3 used of 4 owned gives 0.75 and the text 75.0%. owned_slot is
				// above zero in this branch, so the divisor is never zero.
				sliderSlotPer.value = (float)gl.UserAirport[0, gl.SelectedCityforAirport].used_slot / (float)gl.UserAirport[0, gl.SelectedCityforAirport].owned_slot;
				textSlotPer.text = string.Format("{0}%", string.Format("{0:f1}", sliderSlotPer.value * 100));
			}
			else
			{
				sliderSlotPer.value = 0;
				textSlotPer.text = "0%";
			}
			sliderSlotPer.enabled = false;

		}
		else
		{
			buttonSlot.image.sprite = spriteSlotOn;
			// With no slot owned, fixed zero texts are shown instead of reading the airport data.
			textSlotCost.text = "0 /mo";
			textUsedSlot.text = "0";
			textOwnedSlot.text = "/ 0";
			sliderSlotPer.gameObject.SetActive(true);
			sliderSlotPer.value = 0;														// 없다면 %리셋
			textSlotPer.text = "0%";
		}

		//-------------------------------------
		// 카운터
		//-------------------------------------
		textCounterCost.text = string.Format("{0}K/{1}", gl.AirportInfo[gl.SelectedCityforAirport].counter_cost, _lang.getString("month"));	// (st) 59-2. 비용 월 부분
		// The counter cost is shown whether or not any counter is owned; only the count and the
		// bar depend on ownership.
		if (gl.UserAirport[0, gl.SelectedCityforAirport].counter > 0)
		{
			buttonCounter.image.sprite = spriteCounterOn;
			textCounterNum.text = string.Format("{0}", gl.UserAirport[0, gl.SelectedCityforAirport].counter);

			sliderCounterPer.gameObject.SetActive(true);
			sliderCounterPer.enabled = true;
			if (gl.UserAirport[0, gl.SelectedCityforAirport].counter_usage == 0)
			{
				sliderCounterPer.value = 0;
				textCounterPer.text = "0%";
			}
			else
			{
				// counter_usage is treated as a percentage: 45 gives a slider value of 0.45 and
				// the text 45.0%.
				sliderCounterPer.value = (float)gl.UserAirport[0, gl.SelectedCityforAirport].counter_usage / 100;
				textCounterPer.text = string.Format("{0}%", string.Format("{0:f1}", gl.UserAirport[0, gl.SelectedCityforAirport].counter_usage));			// (e) 59-2. 비용 월 부
				// Colour thresholds rise with gl.EmployeeRate[0]. At a rate of 2 they are 90 and
				// 70, so a usage of 95 gets the red tone, 80 the middle tone and 60 the good tone.
				if( gl.UserAirport[0, gl.SelectedCityforAirport].counter_usage > (gl.EmployeeRate[0] * 5) + 80) 
					imageCounterPer.color = new Color(1, (float)0x32/ 255, (float)0x32/255);		// 붉은 톤
				else if (gl.UserAirport[0, gl.SelectedCityforAirport].counter_usage > (gl.EmployeeRate[0] * 5) + 60)
					imageCounterPer.color = new Color(1, (float)0xE6 / 255, 0);														// 보통 톤
				else
					imageCounterPer.color = new Color((float)0xA0/ 255, 1, 0);														// 양호 톤
			}
			sliderCounterPer.enabled = false;
		}
		else
		{
			// Without counters, the count text is cleared and the whole bar object is hidden.
			buttonCounter.image.sprite = spriteCounterOff;
			textCounterNum.text = string.Empty;
			sliderCounterPer.gameObject.SetActive(false);
		}

		//-------------------------------------
		// 사무실
		//-------------------------------------
		textOfficeCost.text = string.Format("{0}K/{1}", gl.AirportInfo[gl.SelectedCityforAirport].office_cost, _lang.getString("month"));				// (st) 59-3. 비용 월 부분
		if (gl.UserAirport[0, gl.SelectedCityforAirport].office > 0)
		{
			buttonOffice.image.sprite = spriteOfficeOn;
			textOfficeNum.text = string.Format("{0}", gl.UserAirport[0, gl.SelectedCityforAirport].office);

			sliderOfficePer.gameObject.SetActive(true);
			sliderOfficePer.enabled = true;
			// Same percentage and threshold rules as the counter bar, applied to office_usage.
			if (gl.UserAirport[0, gl.SelectedCityforAirport].office_usage == 0)
			{
				sliderOfficePer.value = 0;
				textOfficePer.text = "0%";
			}
			else
			{
				sliderOfficePer.value = (float)gl.UserAirport[0, gl.SelectedCityforAirport].office_usage / 100;
				textOfficePer.text = string.Format("{0}%", string.Format("{0:f1}", gl.UserAirport[0, gl.SelectedCityforAirport].office_usage));	// (e) 59-3. 비용 월 부
				if (gl.UserAirport[0, gl.SelectedCityforAirport].office_usage > (gl.EmployeeRate[0] * 5) + 80)
					imageOfficePer.color = new Color(1, (float)0x32 / 255, (float)0x32 / 255);		// 붉은 톤
				else if (gl.UserAirport[0, gl.SelectedCityforAirport].office_usage > (gl.EmployeeRate[0] * 5) + 60)
					imageOfficePer.color = new Color(1, (float)0xE6 / 255, 0);																	// 보통 톤
				else
					imageOfficePer.color = new Color((float)0xA0 / 255, 1, 0);																	// 양호 톤
			}
			sliderOfficePer.enabled = false;
		}
		else
		{
			// Without offices, the count text is cleared and the bar hidden, as for counters.
			buttonOffice.image.sprite = spriteOfficeOff;
			textOfficeNum.text = string.Empty;
			sliderOfficePer.gameObject.SetActive(false);
		}

		//-------------------------------------
		// 연료탱크
		//-------------------------------------
		textTankCost.text = string.Format("{0}K/{1}", gl.AirportInfo[gl.SelectedCityforAirport].fueltank_cost, _lang.getString("month"));				// (st) 59-4. 비용 월 부분
		if (gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank > 0)
		{
			buttonTank.image.sprite = spriteTankOn;
			textTankNum.text = string.Format("{0}", gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank);

			sliderTankPer.gameObject.SetActive(true);
			sliderTankPer.enabled = true;
			// A zero in either held fuel or the divisor shows 0% without dividing.
			if (gl.HoldingFuel[0] == 0 || (40 * totalFuelTank) == 0)
			{
				sliderTankPer.value = 0;
				textTankPer.text = "0%";
			}
			else
			{
				// The divisor is 40 times totalFuelTank, for example 200 when the total across all
				// airports is 5.
				sliderTankPer.value = gl.HoldingFuel[0] / (40 * totalFuelTank);
				textTankPer.text = string.Format("{0}%", string.Format("{0:f1}", (gl.HoldingFuel[0] / (40 * totalFuelTank) * 100)));		// (e) 59-4. 비용 월 부
			}
			sliderTankPer.enabled = false;
		}
		else
		{
			buttonTank.image.sprite = spriteTankOff;
			textTankNum.text = string.Empty;
			// Without tanks at this airport, the bar is hidden even if other airports hold tank
			// capacity.
			sliderTankPer.gameObject.SetActive(false);
		}

		//-------------------------------------
		// 화물창고
		//-------------------------------------
		textCargoCost.text = string.Format("{0}K/{1}", gl.AirportInfo[gl.SelectedCityforAirport].warehouse_cost, _lang.getString("month"));				// (st) 59-5. 비용 월 부분
		// Warehouse, maintenance depot and lounge only switch between on and off sprites; they
		// have no count or bar.
		if (gl.UserAirport[0, gl.SelectedCityforAirport].warehouse > 0)
		{
			buttonCargo.image.sprite = spriteCargoOn;
		}
		else
		{
			buttonCargo.image.sprite = spriteCargoOff;
		}

		//-------------------------------------
		// 정비고
		//-------------------------------------
		textMaintenanceCost.text = string.Format("{0}K/{1}", gl.AirportInfo[gl.SelectedCityforAirport].mnt_depot_cost, _lang.getString("month"));		// (st) 59-6. 비용 월 부분
		if (gl.UserAirport[0, gl.SelectedCityforAirport].mnt_depot > 0)
		{
			buttonMaintenance.image.sprite = spriteMaintenanceOn;
		}
		else
		{
			buttonMaintenance.image.sprite = spriteMaintenanceOff;
		}

		//-------------------------------------
		// 라운지
		//-------------------------------------
		textLoungeCost.text = string.Format("{0}K/{1}", gl.AirportInfo[gl.SelectedCityforAirport].lounge_cost, _lang.getString("month"));		// (st) 59-7. 비용 월 부분
		if (gl.UserAirport[0, gl.SelectedCityforAirport].lounge > 0)
		{
			buttonLounge.image.sprite = spriteLoungeOn;
		}
		else
		{
			buttonLounge.image.sprite = spriteLoungeOff;
		}

	}

	#region Button Action

	#region Button Action : ButtonFrame
	/// <summary> 공항 슬롯 청약 </summary>
	public void Slot()
	{
		// Facility 0 is stored before the slot request view is created, while RequestSub and
		// BuildSub take their facility number from a button tag.
		gl.SelectedFacility = 0;
		gl.PlaySound_OpeningPage();
		gl.IsAirportSubView = true;
		GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSlotsVC"));
		// Parented under this UI's parent, beside this panel, as are the other airport sub-views.
		touchObj.transform.SetParent(transform.parent);

		if (gl.TutorialOn == true)
		{
			// Pressing the slot button at tutorial step 19, the only step where updateView enables
			// it, advances the tutorial.
			if(gl.TutorialIdx == 19)
				SceneLoader.tutorialMgr.Next();
		}

	}

	/// <summary> 공항 청약 </summary>
	public void RequestSub()
	{
		gl.PlaySound_OpeningPage();
		// The facility number comes from the pressed button's tag, so each facility button must
		// carry an integer tag; int.Parse throws otherwise.
		string buttonName = EventSystem.current.currentSelectedGameObject.tag;
		gl.SelectedFacility = int.Parse(buttonName);
		gl.IsAirportSubView = true;
		GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSubVC"));
		touchObj.transform.SetParent(transform.parent);
	}

	/// <summary> 공항 건축 </summary>
	public void BuildSub()
	{
		gl.PlaySound_OpeningPage();
		string buttonName = EventSystem.current.currentSelectedGameObject.tag;
		// Same tag-to-facility mapping as RequestSub, but it opens the build view.
		gl.SelectedFacility = int.Parse(buttonName);
		gl.IsAirportSubView = true;
		GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/BuildSubVC"));
		touchObj.transform.SetParent(transform.parent);
	}
	#endregion
	#region Button Action : Etc.
	/// <summary> 공항 관리 팝업 화면 </summary>
    public void AirportManagement()
    {
        gl.PlaySound_OpeningPage();
        gl.IsAirportSubView = true;
        GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/AirportManagementVC"));
        touchObj.transform.SetParent(transform.parent);
    }

    // 노선 조회
    /// <summary> 공항이 가지고 있는 노선 조회 팝업창 </summary>
    public void ViewRoute() 
    {
        // Leaves the airport entirely: the airport flags are cleared, the airport objects are
        // hidden and the main scene is shown before the route list opens. IsRouteListFromAirport
        // is set while both route-detail origin flags are cleared.
        gl.PlaySound_ClickButton();
        gl.IsRouteListFromAirport   = true;
        gl.IsAirportSubView         = false;
        gl.IsAirportView            = false;
        gl.IsRouteDetailFromGameMain = false;
        gl.IsRouteDetailFromPlaneDetail = false;

        SceneLoader.AirportScene.SetAirportObject(false);

        SceneLoader.GameMainScene.SetGameMainObject(true, true);

        // Created without a parent, unlike the airport sub-views.
        GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/RouteListVC"));
    }	

	public void CompanyList() 
	{
		gl.PlaySound_OpeningPage();
		gl.IsAirportSubView = true;
		GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/CompanyListVC"));
		touchObj.transform.SetParent(transform.parent);
	}

	/// <summary> 공항 붙이기 </summary>
	public void BuyAirport()
	{

		// 청약한 공항이거나 보유공항이면 건축으로
		if (gl.AirportInfo[gl.SelectedCityforAirport].own == gl.CompanyIndex + 1)
		{
			// own holds the owning company index plus one, so with CompanyIndex 0 an own value of
			// 1 leads to the upgrade view instead of the purchase view.
			gl.PlaySound_OpeningPage();
			gl.IsAirportSubView = true;
			GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/UpgradeAirportVC"));
			touchObj.transform.SetParent(transform.parent);
		}
		
		else
		{
			bool isAirportAlreadyExist = false;
			if (gl.AirportInfo[gl.SelectedCityforAirport].own == gl.CompanyIndex + 1)
				isAirportAlreadyExist = true;
			
	        if (isAirportAlreadyExist)
	        {
				showMessageBox(1, 113);
	        }
	        else
	        {
				// An airport whose own value differs from this company's opens the purchase view.
				gl.PlaySound_OpeningPage();
				gl.IsAirportSubView = true;
				GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/BuyAirportVC"));
				touchObj.transform.SetParent(transform.parent);
			}
		}
	}

	public void SubBusiness()
	{
		gl.PlaySound_OpeningPage();
		gl.IsAirportSubView = true;
		GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/SubBusinessVC"));
		touchObj.transform.SetParent(transform.parent);
	}

	/// <summary> 공항 모드 전환  </summary>
	public void AirportDesign()
	{
		// 디자인 모드 1인 경우 일반 모드로 전환
		_AirportManager.isAirportDesingMode = !_AirportManager.isAirportDesingMode;
		// The toggled design flag is passed to IsUIHide, so design mode on means IsUIHide is true;
		// pressing again sets it back.
		_uiAnimator.SetBool ("IsUIHide", _AirportManager.isAirportDesingMode);

		Debug.Log ("Design Mode State :" + _AirportManager.isAirportDesingMode);
	}

    /// <summary> 노선 서브 화면으로 돌리기 </summary>
    public void Back()
    {
        // Both airport flags are cleared before the airport objects are hidden and the main scene
        // is shown again.
        gl.PlaySound_BackButton();
        gl.IsAirportSubView = false;
        gl.IsAirportView = false;

        SceneLoader.AirportScene.SetAirportObject(false);
        SceneLoader.GameMainScene.SetGameMainObject(true, false);

        // 훈련 시스템
		if (gl.TutorialOn == true)
		{
			// Step 22 is the only tutorial step at which CItyInfoManager enables the back button,
			// and going back there advances the tutorial.
			if(gl.TutorialIdx == 22)
				SceneLoader.tutorialMgr.Next();
		}


        // When the airport was opened from route creation, the route view is rebuilt: -1 in the
        // third city slot means a direct two-city route, otherwise the stopover view opens. The
        // flag is cleared so later Back presses return only to the main scene.
        if (gl.IsAirportFromMakeRoute == true)
        {
            if (gl.CityForRoute[2] == -1)
            {
                GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC"));
            }
            else
            {
                GameObject touchObj = GameObject.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteStopOverVC"));
            }
            gl.IsAirportFromMakeRoute = false;
        }

    }
	#endregion

	public void updateRouteOpenFrame()
	{
		if (gl == null) return;
		// Labels come from the language table named routeopenframe_ followed by gl.Language.
		Lang _lang = new Lang("language", "routeopenframe_" + gl.Language);		//	62-65번 단어들
		textRouteOpenTitle.text = _lang.getString("title");
		textRouteOpenMessage.text = _lang.getString("message");
		// -1 in the third slot gives two names, as in A - B; otherwise three, as in A - B - C.
		if (gl.CityForRoute[2] == -1)
			textRouteOpenCitys.text = string.Format("{0} - {1}", gl.City[gl.CityForRoute[0]].name, gl.City[gl.CityForRoute[1]].name);
		else
			textRouteOpenCitys.text = string.Format("{0} - {1} - {2}", gl.City[gl.CityForRoute[0]].name, gl.City[gl.CityForRoute[1]].name, gl.City[gl.CityForRoute[2]].name);
		textButton.text = _lang.getString("button");

	}

	/// <summary>
	/// Closes the route-open notice: clears the airport flags, checks the route quests, refreshes
	/// the quest mark and city labels, advances the tutorial if needed, and hides the airport
	/// objects last.
	/// </summary>
	public void BackForRouteOpen()
	{
		gl.PlaySound_ClosingPage();
		gl.IsAirportSubView = false;
		gl.IsAirportView = false;

		// 퀘스트 체크 : 노선 오픈( 신규추가 )
		int routeCount = gl.RouteNum [gl.CompanyIndex];
		// Scans the five route-count quest tiers; tier i qualifies only if i exceeds
		// QuestComplete[0] - 1. With QuestComplete[0] = 2, only tiers 2 to 4 count, so having
		// QuestRouteNum[2] routes sets the flag. The first match ends the scan.
		for (int i = 0; i < 5; i++)
		{
			if(routeCount >= gl.QuestRouteNum[i] && gl.QuestComplete [0] - 1 < i)
			{
				gl.IsNewQuestComplete = true;
				break;
			}
		}
		// Runs whether or not a tier matched, so the mark follows the current IsNewQuestComplete
		// value.
		SceneLoader.MainButtonMgr.UpdateNewQuestMark();


		// 노선보유숫자 표시해 주는 기능
		SceneLoader.Cmgr.SetCityLabel ();

		// 공항관리용 튜토리얼
		if (gl.TutorialOn == true && gl.TutorialIdx == 29) {
			// At tutorial step 29, closing this notice advances the tutorial.
			SceneLoader.tutorialMgr.Next ();
		}

		SceneLoader.AirportScene.SetAirportObject(false);
	}

	#endregion

}

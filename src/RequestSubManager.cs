/*
 * Drives a panel for changing how many counters, offices or fuel tanks the player rents at the
 * selected airport. Start reads the shared game state in gl and notes whether a route of classify
 * 0 or 1 ends at this airport. It then fills the view, and the count it loads is both the value
 * being edited and the baseline for the request button. A held plus or minus button steps the
 * count through Plus and Minus, repeated by coroutines until release, and each step runs
 * updateSetRequest to reproject the usage rate and re-gate the buttons. RequestSub writes the
 * count back to gl, charging credits for added tanks, then refreshes the airport UI and destroys
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Etc.Classes.Lang;
using UnityEngine.EventSystems;

public class RequestSubManager : NetworkObject
{
    /// <summary>
    /// Only one request kind exists; response branches on it.
    /// </summary>
    enum REQUEST
    {
        REQUEST_FACILITY = 0
    }

    AirportUIManager _AirportUIManager;
    public Image imageTitle;
    public Sprite spriteCounter;
    public Sprite spriteOffice;
    public Sprite spriteTank;
    public Text textTitle;
    public Text textMonthlyChargeText;
    public Text textMonthlyCharge;
    public Text textUsingCounterText;
    public Text textUsingCounter;
    public Button buttonMinus;
    public Button buttonPlus;
    public Text textUsingRateText;
    public Text textUsingRate;
    public Image imageIcon;
    public Sprite spriteCash;
    public Sprite spriteCredit;
    public Text textTotalMonthlyCostText;
    public Text textTotalMonthlyCost;
    public Text textMonthly;
    public Button buttonRequest;
    /// <summary>
    /// True while a press on plus or minus is held; the repeat coroutines loop on it and
    /// stopChangeValue clears it.
    /// </summary>
    bool _isButtonTouchState = false;
    /// <summary>
    /// Credits charged for each fuel tank added beyond those already rented; see response.
    /// </summary>
    const int creditFacility = 6;
    /// <summary>
    /// Set in Start when a route of classify 0 ends at this airport; it keeps counters and offices
    /// from dropping below one.
    /// </summary>
    bool isOpenRoute;
    /// <summary>
    /// Set for a route of classify 1 at this airport; consulted only when isOpenRoute is false.
    /// </summary>
    bool isCargoRoute;
    int totalFuelTank;
    /// <summary>
    /// Per-unit monthly cost of the selected facility; updateSetRequest multiplies it by setNum for
    /// the total.
    /// </summary>
    int monthlyCharge;
    /// <summary>
    /// Count being edited; gl is not changed until response runs.
    /// </summary>
    int setNum;
    /// <summary>
    /// Usage rate projected for setNum; response stores it for counters and offices.
    /// </summary>
    float newUsageRate;
    /// <summary>
    /// preNum and preUsageRate hold the count and usage rate when the panel opened, the base of
    /// every projection.
    /// </summary>
    int preNum;
    float preUsageRate;
    /// <summary>
    /// Opening count; the request button is enabled only while setNum differs from it.
    /// </summary>
    int tempNum;
    /// <summary>
    /// Hold time accumulated by the repeat coroutines; each new press resets it to 0.
    /// </summary>
    float buttonDelayTime;

    REQUEST request_idx;

    void Start()
    {
        // Setup Component
        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();


		// Route flags matter only for counters and offices; for tanks they stay false.
		if (gl.SelectedFacility == 1 || gl.SelectedFacility == 2) {
			isOpenRoute = false;
			isCargoRoute = false;

			// A route matches when either endpoint, index 0 or 1, is this city and airport. Only
			// gl.Route[0] up to gl.RouteNum[0] is scanned.
			for (int i = 0; i < gl.RouteNum[0]; i++) {
				if ((gl.Route [0] [i].city [0] == gl.SelectedCityforAirport && gl.Route [0] [i].airport [0] == gl.SelectedAirportforAirport && gl.Route [0] [i].classify == 0) ||
				    (gl.Route [0] [i].city [1] == gl.SelectedCityforAirport && gl.Route [0] [i].airport [1] == gl.SelectedAirportforAirport && gl.Route [0] [i].classify == 0)) {
					isOpenRoute = true;
					break;
				}
			}

			for (int i = 0; i < gl.RouteNum[0]; i++) {
				if ((gl.Route [0] [i].city [0] == gl.SelectedCityforAirport && gl.Route [0] [i].airport [0] == gl.SelectedAirportforAirport && gl.Route [0] [i].classify == 1) ||
				    (gl.Route [0] [i].city [1] == gl.SelectedCityforAirport && gl.Route [0] [i].airport [1] == gl.SelectedAirportforAirport && gl.Route [0] [i].classify == 1)) {
					isCargoRoute = true;
					break;
				}
			}
		}

        // Starts disabled; updateSetRequest enables it only once setNum departs from the opening
        // count.
        SetGui.SetButtonDisable(buttonRequest);

        // Must run before updateView, which reads totalFuelTank for the tank usage rate.
        countFuelTank();

        updateView();

        updateText();

    }

    void Update()
    {
        // Update takes the first step on press; the coroutines repeat it after the hold delay and
        // LateUpdate ends them on release. The pressed button is found through the EventSystem's
        // selected object.
        if (Input.GetButtonDown("Fire1"))
        {
            if (_isButtonTouchState == false)
            {
                Debug.Log("Begin");
                if (buttonMinus.gameObject == EventSystem.current.currentSelectedGameObject)
                {
                    buttonDelayTime = 0;

                    // These checks repeat Minus's own guards, so the touch state and coroutine
                    // start only when a step really happens.
                    if(setNum > 0)
                   {
                        if (gl.SelectedFacility == 3)
                        {
							// Each tank holds 40 fuel, and a step is allowed only if the tanks
							// left afterwards still hold gl.HoldingFuel[0]. Example: fuel 100
							// needs ceil(2.5) = 3 tanks; with 4 tanks in all, 2 here and setNum 2,
							// the remaining 2 + 1 = 3 suffice.
							if (Mathf.Ceil(gl.HoldingFuel[0] / 40f) <= (totalFuelTank - gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank) + (setNum - 1))
                            {
                                Minus();
                                _isButtonTouchState = true;
								StartCoroutine("OnMinus");

							}
                        }
						else
                        {
                            if (isOpenRoute == false)
                            {
                                Minus();
                                _isButtonTouchState = true;
								StartCoroutine("OnMinus");
                                
                            }
                            else
                            {
                                // With a route of classify 0 the count may not drop to 0, nor so
                                // far that projected usage reaches 100%. Example: 60% over 3 units
                                // at setNum 3 gives 60 * 3/2 = 90, allowed; at setNum 2 it gives
                                // 180, refused.
                                if (setNum - 1 > 0 && ((preUsageRate * ((float)preNum / (setNum - 1))) < 100.0f))
                                {
                                    Minus();
															_isButtonTouchState = true;
															StartCoroutine("OnMinus");
                                }
                            }
                        }
                        	
						
                    }

                    
                }
                else if (buttonPlus.gameObject == EventSystem.current.currentSelectedGameObject)
                {
                    buttonDelayTime = 0;

					// Counters and offices may rise at most 3 above the number rented now; tanks
					// are capped at 3 at this airport.
					if ((gl.SelectedFacility == 1 && (setNum < gl.UserAirport[0, gl.SelectedCityforAirport].counter + 3))
					   || (gl.SelectedFacility == 2 && (setNum < gl.UserAirport[0, gl.SelectedCityforAirport].office + 3))
						|| (gl.SelectedFacility == 3 && setNum < 3))
                    {
                        Plus();
                        _isButtonTouchState = true;
						StartCoroutine("OnPlus");
                    }                  
                }
            }
        }
    }

    void LateUpdate()
    {
        // LateUpdate runs after Update in the same frame, so a press and release in one frame
        // still ends the hold.
        if (Input.GetButtonUp("Fire1") && _isButtonTouchState == true)
        {
            Debug.Log("END");

			stopChangeValue();
        }
    }

	void stopChangeValue(){
		_isButtonTouchState = false;
		// The repeat coroutines are started and stopped by name, so a release ends them at once.
		StopCoroutine("OnMinus");
		StopCoroutine("OnPlus");
		// Clearing the selection means a later press counts only if it selects a button again.
		EventSystem.current.SetSelectedGameObject(null);
	}

	/// <summary>
	/// A step plays the sound, moves setNum by one and refreshes via updateSetRequest; a refused
	/// step does nothing, which the held coroutines rely on.
	/// </summary>
	void Minus(){
		if(setNum > 0)
		{
			if (gl.SelectedFacility == 3)
			{
				if (Mathf.Ceil(gl.HoldingFuel[0] / 40f) <= (totalFuelTank - gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank) + (setNum - 1))
				{
					gl.PlaySound_PlusMinus();
					setNum--;
					updateSetRequest();
				}
			}
			else
			{
				if (isOpenRoute == false)
				{
					gl.PlaySound_PlusMinus();
					setNum--;
					updateSetRequest();	
				}
				else
				{
					if ((setNum - 1) > 0 && ((preUsageRate * ((float)preNum / (setNum - 1))) < 100.0f))
					{
						gl.PlaySound_PlusMinus();
						setNum--;
						updateSetRequest();
					}
				}
			}
		}
	}

	/// <summary>
	/// Same limits as the press check in Update; a refused step changes nothing.
	/// </summary>
	void Plus(){
		if ((gl.SelectedFacility == 1 && (setNum < gl.UserAirport[0, gl.SelectedCityforAirport].counter + 3))
			|| (gl.SelectedFacility == 2 && (setNum < gl.UserAirport[0, gl.SelectedCityforAirport].office + 3))
			|| (gl.SelectedFacility == 3 && setNum < 3))
		{
			gl.PlaySound_PlusMinus();
			setNum++;
			updateSetRequest(); 
		}
	}

	/// <summary>
	/// Waits about 0.5 s, ten ticks of 0.05 s, before repeating, then steps once per tick until the
	/// hold ends.
	/// </summary>
	IEnumerator OnMinus(){
		while(_isButtonTouchState){
			yield return new WaitForSeconds(.05F);
			if(buttonDelayTime < 0.5f){
				buttonDelayTime += 0.05f;
			}else{
				Minus();
			}
		}
	}

	IEnumerator OnPlus(){
		while(_isButtonTouchState){
			yield return new WaitForSeconds(.05F);
			if(buttonDelayTime < 0.5f){
				buttonDelayTime += 0.05f;
			}else{
				Plus();
			}
		}
	}

    /// <summary>
    /// Called at start and again after tanks are rented, because the usage rate and the Minus check
    /// depend on the total across all cities.
    /// </summary>
    void countFuelTank()
    {
        totalFuelTank = 0;
		// Sums the player's tanks over every city.
		for (int j = 0; j < Global.CITY_NUM; j++)
		{
			totalFuelTank += gl.UserAirport[0, j].fuel_tank;
		}
    }

    void updateView()
    {
        // The string table is chosen by the current language.
        Lang pageLang = new Lang("language", "requestsub_" + gl.Language.ToString());

        textTitle.text = pageLang.getString("title_" + gl.SelectedFacility.ToString());

        if (gl.SelectedFacility == 1)
        {
            imageTitle.sprite = spriteCounter;
            textUsingCounterText.text = pageLang.getString("usingcounter");
            imageIcon.sprite = spriteCash;
			monthlyCharge=gl.AirportInfo[gl.SelectedCityforAirport].counter_cost;
			textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].counter_cost) + "K";
			setNum = gl.UserAirport[0, gl.SelectedCityforAirport].counter;
			preNum = gl.UserAirport[0, gl.SelectedCityforAirport].counter;
			preUsageRate = gl.UserAirport[0, gl.SelectedCityforAirport].counter_usage;
			// An exact 0 shows as 0% rather than 0.0%.
			if (gl.UserAirport[0, gl.SelectedCityforAirport].counter_usage == 0.0f) {
				textUsingRate.text = "0%";
			} else {
				textUsingRate.text = string.Format ("{0:f1}", gl.UserAirport [0, gl.SelectedCityforAirport].counter_usage) + "%";
			}
            textTotalMonthlyCostText.text = pageLang.getString("totalcost");
        }
        else if (gl.SelectedFacility == 2)
        {
            imageTitle.sprite = spriteOffice;
            textUsingCounterText.text = pageLang.getString("usingoffice");
            imageIcon.sprite = spriteCash;
			monthlyCharge=gl.AirportInfo[gl.SelectedCityforAirport].office_cost;
			textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].office_cost) + "K";
			setNum = gl.UserAirport[0, gl.SelectedCityforAirport].office;
			preNum = gl.UserAirport[0, gl.SelectedCityforAirport].office;
			preUsageRate = gl.UserAirport[0, gl.SelectedCityforAirport].office_usage;
			if (gl.UserAirport[0, gl.SelectedCityforAirport].office_usage == 0.0f) {
				textUsingRate.text = "0%";
			} else {
				textUsingRate.text = string.Format ("{0:f1}", gl.UserAirport [0, gl.SelectedCityforAirport].office_usage) + "%";
			}
            textTotalMonthlyCostText.text = pageLang.getString("totalcost");
        }
        else if (gl.SelectedFacility == 3)
        {
            imageTitle.sprite = spriteTank;
            textUsingCounterText.text = pageLang.getString("usingtank");
            imageIcon.sprite = spriteCash;
			monthlyCharge=gl.AirportInfo[gl.SelectedCityforAirport].fueltank_cost;
			textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].fueltank_cost) + "K";
			setNum = gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank;
			// Fuel usage compares HoldingFuel with 40 per tank across all airports; an empty tank
			// count shows 0%.
			if(totalFuelTank > 0){
				textUsingRate.text = string.Format("{0:f1}", ((gl.HoldingFuel[0] / (40 * totalFuelTank)) * 100.0f)) + "%";
			}else{
				textUsingRate.text = "0%";
			}
			preNum = gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank;
			preUsageRate = (gl.HoldingFuel[0] / (40 * totalFuelTank)) * 100.0f;
            textTotalMonthlyCostText.text = pageLang.getString("totalcost");
        }
       

        // Baseline for the request button, captured before updateSetRequest compares against it.
        tempNum = setNum;

        updateSetRequest();
    }

    public void updateText()
    {
        // Skips labelling when gl is null.
        if (gl == null)
            return;

        Lang pageLang = new Lang("language", "requestsub_" + gl.Language.ToString());

        textMonthlyChargeText.text = pageLang.getString("monthlycharge");
        textUsingRateText.text = pageLang.getString("usingrate");

        // The request label is found by child path, so renaming ButtonRequest or its Text child
        // breaks this lookup.
        transform.Find("ButtonRequest/Text").GetComponent<Text>().text = pageLang.getString("request");

    }

	/// <summary>
	/// Recomputes the shown count, total monthly cost and projected usage after each change, and
	/// enables or disables the plus, minus and request buttons. Whenever it disables plus or minus
	/// it also stops the hold, so a running coroutine does not keep firing.
	/// </summary>
	private void updateSetRequest(){

        Lang pageLang = new Lang("language", "requestsub_" + gl.Language.ToString());

        textUsingCounter.text = setNum.ToString();
        // Example: a charge of 20 with setNum 3 shows 60K per month.
        textTotalMonthlyCost.text = Currency.currency(monthlyCharge * setNum) + "K" + pageLang.getString("month");

		//=========================Using rate ============================

        if (gl.SelectedFacility == 3)
        {
			// Projects usage onto the changed network-wide tank count, totalFuelTank minus this
			// airport's tanks plus setNum. Example: 50% with 4 tanks in all, local tanks 2 and
			// setNum 3 gives 50 * 4/5 = 40%.
			if ((preUsageRate * ((float)totalFuelTank / ((float)totalFuelTank - (float)gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank + (float)setNum))) > 0)
            {
				textUsingRate.text = string.Format("{0:f1}", (preUsageRate * ((float)totalFuelTank / ((float)totalFuelTank - (float)gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank + (float)setNum)))) + "%";
				newUsageRate = preUsageRate * ((float)totalFuelTank / ((float)totalFuelTank - (float)gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank + (float)setNum));
            }
			else
            {
                textUsingRate.text = "0%";
                newUsageRate = 0;
            }

            // Button states mirror the Plus and Minus limits, so each shows whether a step would
            // be accepted.
            if (setNum == 3)
            {
				SetGui.SetButtonDisable(buttonPlus);
				stopChangeValue();
            }
            else
            {
				SetGui.SetButtonEnable(buttonPlus);
            }

			if (setNum == 0 || Mathf.Ceil(gl.HoldingFuel[0] / 40f) > (totalFuelTank - gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank) + (setNum - 1))
            {
				SetGui.SetButtonDisable(buttonMinus);
				stopChangeValue();
            }
            else
            {
				SetGui.SetButtonEnable(buttonMinus);
            }

				
        }
        else
        {
			if (gl.SelectedFacility == 1)
			{
				// Upper bound matches Plus: three above the count rented now.
				if (setNum == gl.UserAirport[0, gl.SelectedCityforAirport].counter + 3)
				{
					SetGui.SetButtonDisable(buttonPlus);
					stopChangeValue();
				}
				else
				{
					SetGui.SetButtonEnable(buttonPlus);
				}
			}
			else if (gl.SelectedFacility == 2){
				if (setNum == gl.UserAirport[0, gl.SelectedCityforAirport].office + 3)
				{
					SetGui.SetButtonDisable(buttonPlus);
					stopChangeValue();
				}
				else
				{
					SetGui.SetButtonEnable(buttonPlus);
				}
			}


            if (setNum > 0)
            {
				// Usage scales inversely with the count: 50% over 2 counters becomes 50 * 2/4 =
				// 25% at 4.
				textUsingRate.text = string.Format("{0:f1}", (preUsageRate * ((float)preNum / (float)setNum))) + "%";
				newUsageRate = preUsageRate * ((float)preNum / (float)setNum);
            }
            else
            {
                textUsingRate.text = "0%";
                newUsageRate = 0;
            }

            if (isOpenRoute == false)
            {
                if (isCargoRoute == true)
                {
                    // With only a route of classify 1, a single counter may still be removed but a
                    // single office may not.
                    if (setNum == 1)
                    {
						if (gl.SelectedFacility == 1)
						{
							SetGui.SetButtonEnable(buttonMinus);
						}
						else if (gl.SelectedFacility == 2)
						{
							SetGui.SetButtonDisable(buttonMinus);
						}
						stopChangeValue();
                    }
                    else if (setNum > 1 && (preUsageRate * ((float)preNum / (float)(setNum - 1))) > 100.0f)
                    {
                        SetGui.SetButtonDisable(buttonMinus);
						stopChangeValue();
                    }
                    else
                    {
                        SetGui.SetButtonEnable(buttonMinus);
                    }
                }
                else
                {
                    SetGui.SetButtonEnable(buttonMinus);
                }
            }
            else
            {
				textUsingRate.text = string.Format("{0:f1}", (preUsageRate * ((float)preNum / (float)setNum))) + "%";
				newUsageRate = preUsageRate * ((float)preNum / (float)setNum);

                // A route of classify 0 needs at least one unit, so minus is disabled at 1.
                if (setNum == 1)
                {
                    SetGui.SetButtonDisable(buttonMinus);
					stopChangeValue();
                }
                else if (setNum > 1)
                {
                    if ((preUsageRate * ((float)preNum / (float)(setNum - 1))) > 100.0f)
                    {
                        SetGui.SetButtonDisable(buttonMinus);
						stopChangeValue();
                    }
                    else
                    {
                        SetGui.SetButtonEnable(buttonMinus);
                    }
                }
                else
                {
                    SetGui.SetButtonEnable(buttonMinus);
                }
            }


            // Zero is the floor in every case and overrides the enables above.
            if (setNum == 0)
            {
                SetGui.SetButtonDisable(buttonMinus);
				stopChangeValue();
            }
        }
        //==================================================================
        if (setNum != tempNum)
            SetGui.SetButtonEnable(buttonRequest);
        else
            SetGui.SetButtonDisable(buttonRequest);

    }



	
    /// <summary>
    /// Called by the request button; sets the request kind and applies it at once.
    /// </summary>
    public void RequestSub()
    {
        request_idx = REQUEST.REQUEST_FACILITY;

        response();
    }

    /// <summary>
    /// Message 58 is the one response raises for too few credits; confirming it calls LoadInAppVC.
    /// </summary>
    protected override void closeMessageYes()
    {
        base.closeMessageYes();
        if (gl.MessageIndex == 58)
        {
            LoadInAppVC();
        }
    }

    /// <summary>
    /// Also ends any hold, clears gl.IsAirportSubView and destroys the parent object, so this
    /// component must sit one level below the panel root.
    /// </summary>
    public void Close()
    {
        gl.PlaySound_ClosingPage();

		stopChangeValue();

        gl.IsAirportSubView = false;

        Destroy(transform.parent.gameObject);
    }

    void response()
    {
        if ((int)request_idx == (int)REQUEST.REQUEST_FACILITY)
        {
			
            if (gl.SelectedFacility == 1)
            {
				// Counters and offices are written without any credit charge.
				gl.UserAirport[0, gl.SelectedCityforAirport].counter = setNum;
				gl.UserAirport[0, gl.SelectedCityforAirport].counter_usage = newUsageRate;
				
            }
            else if (gl.SelectedFacility == 2)
            {
				gl.UserAirport[0, gl.SelectedCityforAirport].office = setNum;
				gl.UserAirport[0, gl.SelectedCityforAirport].office_usage = newUsageRate;
				
            }
            else if (gl.SelectedFacility == 3)
            {
				// Only added tanks cost credits: going from 1 to 3 costs 2 * 6 = 12. Dropping
				// tanks charges nothing.
				if (setNum > gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank)
                {
					// Short of credit: the store is offered (message 58) and nothing is rented.
					int credit = (setNum - gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank) * creditFacility;
					if (gl.Credit < credit)
					{
						showMessageBox(3, 58);
						return;
					}
					gl.Credit -= credit;
					gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank = setNum;
                    // Refreshes the shown money after the deduction.
                    UpdateMoneyView();

                }
                else
                {
					gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank = setNum;
                }
                // Keeps totalFuelTank in step with the new count.
                countFuelTank();
            }

            // Refreshes the airport screen before Close destroys this panel.
            _AirportUIManager.updateTotalView();
            Close();
        }
    }


}

/*
 * Shows and edits the investment screen for the company at gl.CompanyIndex: advertising spend per
 * continent, the customer service level, and fuel storage. InitView sets the labels and sums the
 * company's fuel tanks once. UpdateView rebuilds a base advertising cost per continent and a base
 * service cost from routes, assigned planes, slot-holding cities and owned airports, then derives
 * the monthly costs from gl.InvestAdv and gl.InvestService. Only company 0 gets enabled buttons.
 * The plus and minus buttons step gl.InvestService within 0 to 7 and redraw, while the advertising
 * and fuel-trade buttons open child views that receive this object through SetParentVC.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Etc.Classes.Lang;
using DarkTonic.MasterAudio;

public class InvestmentVC : NetworkObject
{
    public RectTransform frame;
    private Lang lang_mgr;
	public Text inveTitle;
    public Text inveNameValue;
    public Text[] inveContinentName;
    public Image[] nameValueCircle;
    public Text inveNameValueInveCost;
    public Text inveCustomerService;
    public Text inveServiceLevel;
    public Text inveCustomerServiceInveCost;
    public Text inveFuel;
    public Text inveFuelTrade;
    public Text inveNoTank;
    public Text inveCurrentWholesalePrice;

	public Text[] nameValue;
	public Text namevalueCost;
    public Button namevalueButton;

	public Text serviceLevel;
	public Text customserviceLevel;
	public Text customserviceCurrent;
    public Button serviceMinusButton;
    public Button servicePlusButton;
	public Text customserviceCost;

    public GameObject haveStorage;
    public GameObject haveNotStorage;

    public Button fuelTradeButton;
    public Text fuelTradeButtonText;
    public Text totalFuel;
	public Slider fuelCapacity;
	public Text fuelCapacityText;
    public Image fuelCapacityFill;
    public Text holdingCapacity;
    public Text fuelStorageCapacity;
    public Text fuelAveragePrice;
    public Text currentWholesalePrice;

    /// <summary>
    /// The total of fuel_tank across all cities, set once in InitView; 0 switches the fuel section
    /// to its no-tank state.
    /// </summary>
    private int total_oil_storage;
    /// <summary>
    /// The displayed wholesale price is 75 percent of FuelPriceHistory[0].
    /// </summary>
    private float discountRate = 0.75f;
    private Color full_color = new Color(1, 1, 1, 1);
    private Color half_color = new Color(1, 1, 1, 0.5f);

    private int[] invest_adv_exp_basic;     // 광고 투자 단가 ( 0~5 대륙별 광고비 총합 )
    private int invest_svc_exp_basic;       // 서비스 투자 단가 ( 고객서비스 총합 )

    private bool is_changed_data = false;

    private enum REQUEST {
        CHANGE_INVEST                       // investment 저장
    }

    private REQUEST request_idx;

	void Start () 
    {
        InitView();
        UpdateView();

        StartCoroutine(DelayInit());
	}

    private IEnumerator DelayInit()
    {
        yield return new WaitForSeconds(0.01f);
        frame.anchoredPosition = new Vector2(0, -26);
    }

    private void InitView()
    {
        if (gl == null) {
            return;
        }

        lang_mgr = new Lang("language", "investment_"+gl.Language.ToString());

        inveTitle.text                  = lang_mgr.getString("title");
        inveNameValue.text              = lang_mgr.getString("namevalue");
        for (int i=0; i<inveContinentName.Length; i++) {
            inveContinentName[i].text   = gl.ContinentName[i];
        }
        inveNameValueInveCost.text      = lang_mgr.getString("expense");
        inveCustomerService.text        = lang_mgr.getString("customerservice");
        inveServiceLevel.text           = lang_mgr.getString("servicelevel");
        inveCustomerServiceInveCost.text = lang_mgr.getString("expense");
        inveFuel.text                   = lang_mgr.getString("fuel");
        inveFuelTrade.text              = lang_mgr.getString("fueltrade");
        inveNoTank.text                 = lang_mgr.getString("notank");
        inveCurrentWholesalePrice.text  = lang_mgr.getString("currentwholesaleprice") + " : ";

		customserviceLevel.text = Currency.currency(gl.InvestService[gl.CompanyIndex]);     // 고객 서비스 수준
		customserviceCurrent.text = "( " + lang_mgr.getString("current") + " : " + 
                                    Currency.currency(gl.InvestService[gl.CompanyIndex]) + " )";    // 고객 서비스 수준 표시(?)

        // The array is allocated here, so UpdateView must not run before InitView.
        invest_adv_exp_basic = new int[6];
        total_oil_storage = 0;
        for (int i=0; i<Global.CITY_NUM; i++) {
            total_oil_storage += gl.UserAirport[gl.CompanyIndex,i].fuel_tank;
        }        
    }

    public void UpdateView()
    {
        if (gl == null) {
            return;
        }

        // Both bases are zeroed and rebuilt on every call, so they follow the current routes and
        // airports.
        for (int i=0; i<invest_adv_exp_basic.Length; i++) {
            invest_adv_exp_basic[i] = 0;
        }
        invest_svc_exp_basic = 0;
        for (int i=0; i<gl.RouteNum[gl.CompanyIndex]; i++) 
        {
            // Each route adds 12 to the continent of each endpoint, so a route inside one
            // continent adds 24 there.
            invest_adv_exp_basic[gl.CountryContinent[gl.City[gl.Route[gl.CompanyIndex][i].city[0]].country]] += 12;
            invest_adv_exp_basic[gl.CountryContinent[gl.City[gl.Route[gl.CompanyIndex][i].city[1]].country]] += 12;

            for (int j=0; j<5; j++)   // 5개 항공기 보유노선에 한해
            {                     
                // Slots holding -1, and planes not found in the company's array (k below 0), are
                // skipped; each found plane adds max_payload / 15 to the service base.
                if (gl.Route[gl.CompanyIndex][i].plane_idx[j] != -1)
                {
                    int k = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][i].plane_idx[j]);
                    if (k >= 0)
                    {
                        invest_svc_exp_basic += (int)(gl.PlaneInfo[gl.Plane[gl.CompanyIndex][k].model].max_payload / 15);                               
                    }
                }
            }
        }

        for (int i=0; i<Global.CITY_NUM; i++)
        {
            if (gl.UserAirport[gl.CompanyIndex,i].owned_slot > 0)
            {
                // Each city where the company holds slots adds 20 to that city's continent.
                invest_adv_exp_basic[gl.CountryContinent[gl.City[i].country]] += 20;
            }
        }

        for (int i=0; i<Global.CITY_NUM; i++)
        {
            if (gl.AirportInfo[i].own == gl.CompanyIndex + 1)
            {
                // An owned airport at level L adds (L + 1) × 30 to advertising and (L + 1) × 20 to
                // service; level 2 adds 90 and 60.
                invest_adv_exp_basic[gl.CountryContinent[gl.City[i].country]] += (gl.AirportInfo[i].level + 1) * 30;
                invest_svc_exp_basic += (gl.AirportInfo[i].level + 1) * 20;
            }
        }

        // 배분할 게 없는 대륙
        for (int i=0; i<6; i++)
        {
            // Continents with a zero base fade to 40 percent alpha, and their InvestAdv is forced
            // to 0 further down.
            if (invest_adv_exp_basic[i] <= 0)
            {
                inveContinentName[i].color = new Color(inveContinentName[i].color.r, inveContinentName[i].color.g, inveContinentName[i].color.b, 1 / 2.5f);
                nameValue[i].color = new Color(1, 1, 1, 1 / 2.5f);
                nameValueCircle[i].color = new Color(nameValueCircle[i].color.r, nameValueCircle[i].color.g, nameValueCircle[i].color.b, 1 / 2.5f);
            }
        }

        // 광고, 서비스 투자 버튼(본사가 아니면 비활성화 됨)
        if (gl.CompanyIndex == 0)
        {
            SetGui.SetButtonEnable(namevalueButton);
            // The service level ranges from 0 to 7, and at each bound the button that would leave
            // the range is disabled.
            if (gl.InvestService[gl.CompanyIndex] == 0)
            {
                SetGui.SetButtonDisable(serviceMinusButton);
            }
            else if (gl.InvestService[gl.CompanyIndex] == 7)
            {
                SetGui.SetButtonDisable(servicePlusButton);
            }
            else
            {
                SetGui.SetButtonEnable(servicePlusButton);
                SetGui.SetButtonEnable(serviceMinusButton);
            }
        }
        else
        {
            SetGui.SetButtonDisable(namevalueButton);
            SetGui.SetButtonDisable(servicePlusButton);
            SetGui.SetButtonDisable(serviceMinusButton);
        }

        // 대륙별 지명도 배분
        for (int i=0; i<6; i++) {
            nameValue[i].text = CustomCurrency("", gl.NameValue[gl.CompanyIndex,i], "");
        }

        // 고객 서비스 수준
        serviceLevel.text = CustomCurrency("", gl.ServiceLevel[gl.CompanyIndex], "");
        customserviceLevel.text = gl.InvestService[gl.CompanyIndex] + "";

        float ad_exp = 0f;
        float svc_exp = 0f;
        for (int i=0; i<6; i++) {
            if (invest_adv_exp_basic[i] <= 0) {
                gl.InvestAdv[gl.CompanyIndex,i] = 0;
            }
            else {
                // Advertising cost per continent is (int)(base × InvestAdv^1.5 × 0.5), summed over
                // continents; a base of 24 at InvestAdv 4 gives 24 × 8 × 0.5 = 96.
                ad_exp += (int)(invest_adv_exp_basic[i] * Mathf.Pow(gl.InvestAdv[gl.CompanyIndex,i], 1.5f) * 0.5f);
            }
        }
        // Service cost is base × InvestService^1.7, so level 0 costs nothing and level 1 costs
        // exactly the base.
        svc_exp = invest_svc_exp_basic * Mathf.Pow(gl.InvestService[gl.CompanyIndex], 1.7f) * 1f;

        namevalueCost.text      = Currency.currencyL((long)ad_exp) +"/"+ lang_mgr.getString("month");        // 지명도 광고비
        customserviceCost.text  = Currency.currencyL((long)svc_exp) +"/"+ lang_mgr.getString("month");        // 고객 서비스

        // 면허 보유있는지 없는지에 대한 연산
        if (total_oil_storage > 0) 
        {
            haveStorage.SetActive(true);
            haveNotStorage.SetActive(false);

            totalFuel.color = full_color;

            if (gl.CompanyIndex == 0)
            {
                SetGui.SetButtonEnable(fuelTradeButton);
            }   
            else
            {
                SetGui.SetButtonDisable(fuelTradeButton);
            }
            fuelTradeButtonText.color = full_color;

            // The slider shows held fuel as a fraction of 40 × total_oil_storage, the same
            // capacity shown in the storage label.
            fuelCapacity.value = gl.HoldingFuel[gl.CompanyIndex] / (40 * total_oil_storage);    // 40은 그냥 곱슈야함, 왜냐? 데모버전에서 그렇게 했으니까
            holdingCapacity.text = Currency.currency((int)gl.HoldingFuel[gl.CompanyIndex]) + " Mℓ";
            fuelStorageCapacity.text = Currency.currency(40 * total_oil_storage) + " Mℓ";
            totalFuel.text = total_oil_storage+"";
            fuelAveragePrice.text = "( " + lang_mgr.getString("averagepurchaseprice") + " : $ " + Currency.currencyL(gl.AveFuelPrice[gl.CompanyIndex]) + "/Mℓ )";
            // The "#.0" format drops a leading zero, so a value of 0.6 prints as ".6".
            currentWholesalePrice.text = "$ " + string.Format("{0:#.0}", (gl.FuelPriceHistory[0] * discountRate)) + "K/Mℓ";
        } 
        // 면허 보유 안되어 있을 때 
        else 
        {
            haveStorage.SetActive(false);
            haveNotStorage.SetActive(true);

            totalFuel.text = "0";
            totalFuel.color = half_color;
            SetGui.SetButtonDisable(fuelTradeButton);
            fuelTradeButtonText.color = half_color;
        }        
    }

    public void OnFuelValueChanged()
    {
        if (gl == null) {
            return;
        }

        Debug.Log("fuelCapacity.value = " + fuelCapacity.value);

        // "#.0 %" drops the leading zero, so values below 1 percent get "0" prepended: 0.005
        // becomes ".5 %" and then "0.5 %", while 0.25 prints "25.0 %".
        if (fuelCapacity.value < 0.01f) {
            fuelCapacityText.text = string.Format("{0}{1:#.0 %}", "0", fuelCapacity.value);
        }
        else {
            fuelCapacityText.text = string.Format("{0:#.0 %}", fuelCapacity.value);
        }
    }
    
    public void OnTouchMinusButton()
    {
        if (gl == null) {
            return;
        }
        if (!serviceMinusButton.interactable) {
            return;
        }

        // This check keeps the level from going below 0 even if the call arrives while the button
        // should be disabled.
        if (gl.InvestService[gl.CompanyIndex] <= 0)
        {
            gl.InvestService[gl.CompanyIndex] = 0;
        }
        else {
            gl.PlaySound_PlusMinus();
            gl.InvestService[gl.CompanyIndex] --;
            UpdateView();

            is_changed_data = true;
        }        
    }
    
    public void OnTouchPlusButton()
    {
        if (gl == null) {
            return;
        }
        if (!servicePlusButton.interactable) {
            return;
        }

        if (gl.InvestService[gl.CompanyIndex] >= 7)
        {
            gl.InvestService[gl.CompanyIndex] = 7;
        }
        else {
            gl.PlaySound_PlusMinus();
            gl.InvestService[gl.CompanyIndex] ++;
            UpdateView();

            is_changed_data = true;
        }        
    }
    
    public void OnTouchModify()
    {
        gl.PlaySound_OpeningPage();
        GameObject advVC = Instantiate(Resources.Load ("SubView/Investment/AdvertisementVC")) as GameObject;
        // DontRequireReceiver lets the child view lack a SetParentVC handler without raising an
        // error.
        advVC.SendMessage("SetParentVC", gameObject, SendMessageOptions.DontRequireReceiver);

        // The flag is set as soon as the advertising view opens, before anything is changed there.
        is_changed_data = true;
    }

    public void OnTouchTrade()
    {
        gl.PlaySound_OpeningPage();
        GameObject advVC = Instantiate(Resources.Load ("SubView/Investment/FuelTradeVC")) as GameObject;
        advVC.SendMessage("SetParentVC", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    public void OnTouchClose() 
    {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }

    public void OnTouchHelp() 
    {
        if (gl != null) {
            gl.HelpNum = 14;
        }
        gl.PlaySound_HelpButton();
        Instantiate(Resources.Load ("SubView/HelpVC"));
    }

    /// <summary>
    /// CustomCurrency( "$ ", gl.GetCash()), 
    /// </summary>
    private string CustomCurrency( string head, float value, string tail) 
    {
        // Head and tail become part of the custom format string, so any format symbols in them,
        // such as 0, # or %, are interpreted rather than printed. This float overload shows two
        // decimals, so 1234.5 prints "1,234.50".
        return string.Format("{0:" + head + "#,0.00" + tail + "}", value);
    }

    private string CustomCurrency( string head, long value, string tail) 
    {
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }

    private string CustomCurrency( string head, int value, string tail) 
    {
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }


    public void OnTouchDebug()
    {
        if (gl == null) {
            return;
        }

        Debug.Log("#\tD E B U G\t#");
        Debug.Log("");
        // Toggles the local tank count between 0 and 2 so both fuel panels can be shown; gl is not
        // changed.
        if (total_oil_storage > 0) {
            total_oil_storage = 0;
            UpdateView();
        }
        else {
            total_oil_storage = 2;
            UpdateView();
        }        
        Debug.Log("");
        Debug.Log("################");
    }
}

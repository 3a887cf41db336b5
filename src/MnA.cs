/*
 * Lists up to ten other companies open to takeover and runs the purchase. Awake builds ten pooled
 * rows, and Start allocates the data array and requests the list. Each action sets request_idx and
 * calls Response, which fills rows from the shared gl tables, merges a bought company, or switches
 * to viewing another company. A purchase takes two steps: BuyCompany checks cash and asks, and
 * closeMessageYes goes on only for message 182.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Etc;

public class MnA : NetworkObject {

	public Text textAirplaneText;
	public Text textRouteText;
	public Text textPassengerText;
	public Text textCargoText;
	public Text textProfitText;

	/// <summary>
	/// Fixed pool of ten rows; Response stops collecting entries at ten, so no more are ever shown.
	/// </summary>
	public GameObject[] MnAUnits = new GameObject[10];
	public GameObject UnitFrame, prefab;

	int total_item_num = 0;
	/// <summary>
	/// Row chosen in BuyCompany, read again in Response once the takeover is confirmed.
	/// </summary>
	int selected_company_idx;
	class mna_company_unit{
		public string company_name;
		public int user_idx;
		public int logo_idx = 0;
		public int passenger_plane_num = 0;
		public int cargo_plane_num = 0;
		public int passenger_route_num = 0;
		public int cargo_route_num = 0;
		public long passenger_num = 0;
		public long cargo_ton = 0;
		public int profit = 0;
		public long plane_value = 0;
	}
	mna_company_unit[] mna_company;

	enum REQUEST {
		GET_MNA_LIST = 0,
		GET_OTHER_COMPANY_DATA = 1,
		TAKEOVER_COMPANY = 2
	}
	REQUEST request_idx;

	protected override void Awake()
	{
		base.Awake ();
		initUnit ();
	}

	// Use this for initialization
	void Start () {
		mna_company = new mna_company_unit[10];
		for(int i = 0; i < 10; i ++)
			mna_company[i] = new mna_company_unit();

		updateText ();

		requestMnAlist ();
	}

	void initUnit()
	{
		for(int i = 0; i < 10; i ++)
		{
			MnAUnits[i] = (GameObject)Instantiate(prefab);
			MnAUnits[i].transform.FindChild("ButtonBuy").GetComponent<Button>().onClick.AddListener(BuyCompany);
			MnAUnits[i].transform.FindChild("ButtonView").GetComponent<Button>().onClick.AddListener(ViewCompany);
			MnAUnits[i].transform.SetParent(UnitFrame.transform);
			// Rows stack downward 60 units apart from y = 242, so row 3 sits at 62; scale is reset
			// to 1 after reparenting into UnitFrame.
			MnAUnits[i].GetComponent<RectTransform>().localPosition = new Vector3(0, 242-i* 60, 0);
			MnAUnits[i].GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
			MnAUnits[i].name = "unit_"+i;
			// The tag holds the row index as text for the button handlers; Unity only accepts tags
			// defined in the project, so "0" to "9" must exist.
			MnAUnits[i].tag = i + "";
			MnAUnits[i].SetActive(false);
		}
	}

	void updateText()
	{
		// Without gl the labels keep whatever text they already have.
		if (gl == null)
			return;

		Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang ("language", "routelist_" + gl.Language);

		textAirplaneText.text = lang.getString ("button_sort_2");
		textRouteText.text = lang.getString ("route");
		textPassengerText.text = lang.getString ("cargo_type_0");
		textCargoText.text = lang.getString ("cargo_type_1");
		textProfitText.text = lang.getString ("button_sort_6");
	}

	void updateView()
	{
		for(int i = 0; i < 10; i ++)
		{
			if(i < total_item_num)
			{
				MnAUnit unit = MnAUnits[i].GetComponent<MnAUnit>();
				unit.imageLogo.sprite = Resources.Load("Sprite/Logo/logo_"+mna_company[i].logo_idx, typeof(Sprite)) as Sprite;
				unit.textCompanyName.text = mna_company[i].company_name;
				unit.textAirplane.text = Currency.currency(mna_company[i].passenger_plane_num)+" / " + Currency.currency(mna_company[i].cargo_plane_num);
				unit.textRoute.text = Currency.currency(mna_company[i].passenger_route_num)+" / " + Currency.currency(mna_company[i].cargo_route_num);
				unit.textPassenger.text = Currency.currency(mna_company[i].passenger_num);
				unit.textCargo.text = Currency.currency(mna_company[i].cargo_ton);
				unit.textProfit.text = "$ " + Currency.currencyL(mna_company[i].profit)+"/mo";
				// Price is fleet value plus 10 percent, truncated to long: 2,000,000 gives
				// 2,200,000. BuyCompany repeats this formula.
				unit.buttonBuy.transform.FindChild("Text").GetComponent<Text>().text = "$ " + Currency.currencyL((long)(mna_company[i].plane_value*1.1f));

				MnAUnits[i].SetActive(true);
			}else{
				MnAUnits[i].SetActive(false);
			}
		}
	}

	public void BuyCompany()
	{
		gl.PlaySound_ClickButton();

		GameObject button = EventSystem.current.currentSelectedGameObject;
		// The clicked button's parent is the row, whose tag is its index.
		selected_company_idx = int.Parse(button.transform.parent.gameObject.tag);
		// Cash of company slot 0 is compared against the 110 percent price; too little shows
		// message 44, otherwise message 182 asks for confirmation.
		if (gl.CompanyCash[0] < (long)(mna_company [selected_company_idx].plane_value * 1.1f))
			showMessageBox (2, 44);
		else
			showMessageBox (3, 182);
	}

	public void ViewCompany()
	{
		gl.PlaySound_ClickButton();

		GameObject button = EventSystem.current.currentSelectedGameObject;
		// Stores the player index, not the row index, in gl.OtherCompanyIndex before the view
		// closes.
		gl.OtherCompanyIndex = mna_company [int.Parse (button.transform.parent.tag)].user_idx;
		request_idx = REQUEST.GET_OTHER_COMPANY_DATA;
		Response ();
	}

	void CloseMnAWithChangeCompany()
	{
		SceneLoader.MainButtonMgr.button_change_company.gameObject.SetActive (true);
		if(gl != null)
			SceneLoader.MainButtonMgr.OnTouchChangeCompany ();
		Close ();
	}

	public void Help()
	{
		gl.HelpNum = 13;
		gl.PlaySound_HelpButton();

		GameObject gameObject = Resources.Load("SubView/HelpVC", typeof(GameObject)) as GameObject;
		
		Instantiate(gameObject);
	}
	
	public void Close()
	{
		gl.PlaySound_ClosingPage();
		// Destroys the parent object, so the whole view goes, not only this component.
		Destroy(this.transform.parent.gameObject);
	}


	void requestMnAlist()
	{
		request_idx = REQUEST.GET_MNA_LIST;
		Response ();
	}

	override protected void closeMessageYes()
	{
		base.closeMessageYes ();
		// Only the takeover confirmation from BuyCompany continues; other messages just close.
		if (gl.MessageIndex == 182) {
			request_idx = REQUEST.TAKEOVER_COMPANY;
			Response ();
		}
	}

	override protected void ChangeViewByMessageClose()
	{
		base.ChangeViewByMessageClose ();
		// Message 26 follows a takeover; closing it removes the whole view without the sound Close
		// plays.
		if (gl.MessageIndex == 26) {
			Destroy(this.transform.parent.gameObject);
		}
	}

	void Response()
	{
		if (request_idx == REQUEST.GET_MNA_LIST) {
			int j = 0;
			// Players are scanned in index order; j counts taken entries while i stays the player
			// index.
			for(int i = 0; i < gl.TotalPlayerNum; i ++)
			{
				if(gl.User[i].mna == -1 && gl.User[i].running == 1)
				{
					Debug.Log ("MNA : "+j+" / "+i);
					mna_company[j].company_name = gl.CompanyName[i];
					mna_company[j].user_idx = i;
					mna_company[j].logo_idx = gl.CompanyLogoIndex[i];

					int passenger_ct = 0;
					int cargo_ct = 0;
					long value = 0;
					for(int k = 0; k < gl.PlaneNum[i]; k ++)
					{
						// Plane models with classnum 0 count as cargo, any other as passenger;
						// every plane's value adds to the takeover base price.
						if (gl.PlaneInfo [gl.Plane[i][k].model].classnum == 0) {
							cargo_ct ++;
						} else {
							passenger_ct ++;
						}
						value += gl.Plane[i][k].value;
					}
					mna_company[j].passenger_plane_num = passenger_ct;
					mna_company[j].cargo_plane_num = cargo_ct;

					int passenger = 0;
					int cargo = 0;
					for (int k = 0; k < gl.RouteNum[i]; k++)
					{
						// Routes use the opposite coding: classify 0 is passenger, anything else
						// cargo.
						if (gl.Route [i] [k].classify == 0)
						{
							passenger ++;
						} else
						{
							cargo ++;
						}
					}
					mna_company[j].passenger_route_num = passenger;
					mna_company[j].cargo_route_num = cargo;
					mna_company[j].passenger_num = gl.User[i].passenger_history[0];
					mna_company[j].cargo_ton = gl.User[i].cargo_history[0];
					mna_company[j].profit = gl.User[i].company_profit;

					mna_company[j].plane_value = value;

					j ++;
					if(j == 10)
						break;
				}
			}
			// With no qualifying player this stays 0 and updateView hides every row.
			total_item_num = j;

			updateView();

		} else if (request_idx == REQUEST.TAKEOVER_COMPANY) {
			// Merges the chosen player's company into company 0, refreshes money, then shows
			// message 26 after a delay.
			User.MergeCompany(0,mna_company[selected_company_idx].user_idx);
			UpdateMoneyView();
			showDelayMessageBox(1,26,1);
		} else if (request_idx == REQUEST.GET_OTHER_COMPANY_DATA) {
			CloseMnAWithChangeCompany();
		}
	}
}

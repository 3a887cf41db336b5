using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AirportTests
{
	/// <summary>
	/// Each setup assigns this shared field, so every test must run its setup before it reads gl.
	/// </summary>
	static Global gl;
	/// <summary>
	/// Array.FindIndex returns -1 for a name no city has, and -1 then fails as an index into the
	/// game arrays.
	/// </summary>
	static int City(string name) { return Array.FindIndex(gl.City, c => c.name == name); }
	/// <summary>
	/// Null when no message box is on screen, so a test can assert that a box has closed.
	/// </summary>
	static string Message() { return GameHost.Find("textMessage")?.GetComponent<Text>().text; }
	static T Screen<T>(string name) where T : Component { return GameHost.Find(name).GetComponent<T>(); }

	/// <summary>The player flies London - Paris and opens London's airport from the route's detail.</summary>
	static void LondonAirport()
	{
		// The buttonSkip and buttonOk clicks skip the tutorial, which otherwise keeps the main
		// buttons disabled.
		GameHost.Start();
		GameHost.Do("click btnApply", "call TitleVC OnNewGame", "call SelectMainHubVC OnNext", "frames 20",
			"click buttonSkip", "click buttonOk", "frames 3");
		gl = GameHost.gl;
		gl.CompanyCash[0] += gl.PlaneInfo[15].price;
		Function.AddPlaneForAI(0, 15, 0);
		Function.AddNewRoute(0, 0, new[] { City("London"), City("Paris") }, 0);
		// London's counter count is what the airport screen shows as textCounterNum: 2.
		gl.UserAirport[0, City("London")].counter = 2;
		gl.UserAirport[0, City("London")].office = 1;
		TurnOverMgr.TurnOver(1);
		// Opens the route list, the first row's detail and the airport of the route's start city,
		// so London is the selected airport.
		GameHost.Do("click main_button0", "frames 3", "click scroll_content_0", "frames 2", "click buttonStartAirport", "frames 2");
	}

	[Fact]
	public void TheAirportViewShowsTheAirportItsFacilitiesAndItsTraffic()
	{
		LondonAirport();
		int london = City("London");
		Assert.True(gl.IsAirportView);
		Assert.Equal(london, gl.SelectedCityforAirport);
		string screen = Program.Show();
		// The main screen's menus and the route's detail are hidden under the airport.
		Assert.Null(GameHost.Find("main_button9"));
		Assert.Null(GameHost.Find("RouteManagement"));
		Assert.Contains("AirportInfo/textAirportName: London Airport(LHR)", screen);
		// The level is shown one-based: a stored level of 0 shows as 1.
		Assert.Contains("AirportInfo/textAirportLevel: " + (gl.AirportInfo[london].level + 1), screen);
		Assert.Contains("CityInfo/textCity: London, United Kingdom", screen);
		// The business level is shown cut to a whole number.
		Assert.Contains("CityInfo/textBusiness: " + (int)gl.City[london].busi_level, screen);
		Assert.Contains("AirportInfo/textPassenger: " + Currency.currency(gl.AirportInfo[london].passenger_num), screen);
		Assert.Contains("textCounterNum: 2", screen);
		Assert.Contains("textSlotCost: " + gl.AirportInfo[london].slot_cost + "K/month", screen);

		// The field follows the level: a runway and its two moving planes each, parked planes by level.
		var field = SceneLoader.AirportScene._AirportUIManager._AirportManager;
		int runways = gl.AirportInfo[london].runway_num;
		// One runway object is active for each of the airport's runways.
		Assert.Equal(runways, field.Runaways.Count(r => r.activeSelf));
		Assert.True(field.Planes[0].activeSelf && field.Planes[1].activeSelf);
		Assert.Equal(6, field.ParkingPlanes.Count(p => p.activeSelf));
		// Paris at level 0 shows that updateParkingPlanes reads the selected city's level, and
		// that level 0 parks no plane.
		gl.SelectedCityforAirport = City("Paris");
		gl.AirportInfo[City("Paris")].level = 0;
		field.updateParkingPlanes();
		Assert.Equal(0, field.ParkingPlanes.Count(p => p.activeSelf));
		// London is selected again so that Back leaves from the airport that was opened.
		gl.SelectedCityforAirport = london;

		// Back to the route's detail over the game main screen.
		GameHost.Do("click buttonBack");
		Assert.False(gl.IsAirportView);
		Assert.False(SceneLoader.AirportScene.gameObject.activeSelf);
		Assert.Contains("RouteManagement/textEndCity: Paris", Program.Show());
		Assert.NotNull(GameHost.Find("main_button9"));
	}

	[Fact]
	public void AnOwnedAirportIsUpgradedForItsPriceAndOpensTheNewLevelLater()
	{
		LondonAirport();
		int london = City("London");
		// With this ownership and 100000 cash, the upgrade button is off, and a direct call is
		// still refused for cash.
		gl.AirportInfo[london].own = 1;
		int level = gl.AirportInfo[london].level;
		gl.CompanyCash[0] = 100000;
		GameHost.Do("call AirportUI BuyAirport", "frames 2");
		Assert.False(Screen<Button>("buttonUpgrade").interactable);
		GameHost.Do("call UpgradeAirport UpgradeAirport");
		Assert.Equal("You do not have enough cash for this.", Message());
		GameHost.Do("click buttonMessage", "call UpgradeAirport Close", "frames 2");

		// The viewed company (3) is not the player's, so a charge taken from the viewed company
		// would show in CompanyCash[3].
		gl.CompanyIndex = 3;
		gl.AirportInfo[london].own = 4;
		gl.CompanyCash[0] = 2000000;
		long other = gl.CompanyCash[3];
		GameHost.Do("call AirportUI BuyAirport", "frames 2", "click buttonUpgrade");
		Assert.Equal("Upgrade this airport?", Message());
		GameHost.Do("click buttonOk", "frames 12");
		// The upgrade is due three turns on, so TurnOver(3) below reaches it.
		Assert.Equal(3, gl.AirportInfo[london].order_status);
		Assert.Equal(gl.TurnNum + 3, gl.AirportInfo[london].upgrade_turn);
		// The cash checked is the cash charged.
		Assert.True(gl.CompanyCash[0] < 2000000);
		Assert.Equal(other, gl.CompanyCash[3]);
		Assert.Equal("The airport upgrade is under way.", Message());
		TurnOverMgr.TurnOver(3);
		Assert.Equal(level + 1, gl.AirportInfo[london].level);
		Assert.Equal(0, gl.AirportInfo[london].order_status);
		// The new level's costs.
		Assert.Equal((Math.Min(level + 1, 6) + 35) * 2, gl.AirportInfo[london].fueltank_cost);
	}

	[Fact]
	public void TheMoneyBarShowsWhatTheAirportSpendsAtOnceAndAfterBack()
	{
		LondonAirport();
		// A Func, so the expected text reads the cash when it is called, after each purchase.
		Func<string> bar = () => "MoneyVC/textCash: $" + Currency.currencyL(gl.CompanyCash[0]) + "K";
		gl.Credit = 100;
		GameHost.Do("click buttonTank", "frames 2", "click buttonPlus", "click buttonRequest", "frames 2");
		// One tank costs 6 credit: 100 - 6 = 94.
		Assert.Contains("MoneyVC/textCredit: 94", Program.Show());
		// The hotel purchase changes the cash, and the bar must show it both at once and after
		// Back.
		GameHost.Do("click buttonSubBusiness", "frames 2", "click buttonHotel", "click buttonOk", "frames 12", "click buttonMessage");
		Assert.Contains(bar(), Program.Show());
		GameHost.Do("click buttonBack");
		Assert.Contains(bar(), Program.Show());
	}

	[Fact]
	public void CountersAndTanksAreRentedWithinTheirLimits()
	{
		LondonAirport();
		int london = City("London");
		GameHost.Do("click buttonCounter", "frames 2");
		var vc = Screen<RequestSubManager>("RequestSub");
		Assert.Contains("textTitle: Check-in counters", Program.Show());
		Assert.False(vc.buttonRequest.interactable);
		// Five presses from 2 counters stop at 5, three more than there are, and then plus is
		// disabled.
		for (int i = 0; i < 5; i++) GameHost.Do("click buttonPlus");
		// At most three more than there are.
		Assert.Contains("textUsingCounter: 5", Program.Show());
		Assert.False(vc.buttonPlus.interactable);
		GameHost.Do("click buttonMinus", "click buttonRequest", "frames 2");
		Assert.Equal(4, gl.UserAirport[0, london].counter);
		// A request closes the counter screen.
		Assert.Null(GameHost.Find("RequestSubVC(Clone)"));

		// Tanks cost credit; the usage is over all the company's tanks.
		gl.UserAirport[0, City("Paris")].fuel_tank = 2;
		gl.HoldingFuel[0] = 40;
		gl.Credit = 100;
		GameHost.Do("click buttonTank", "frames 2");
		Assert.Contains("textUsingRate: 50.0%", Program.Show());
		GameHost.Do("click buttonPlus", "click buttonPlus");
		Assert.Contains("textUsingRate: 25.0%", Program.Show());
		// Short of credit: the store is offered and nothing is rented.
		gl.Credit = 11;
		GameHost.Do("click buttonRequest", "frames 2");
		Assert.Equal("You do not have enough credit. Open the store?", Message());
		Assert.Equal(0, gl.UserAirport[0, london].fuel_tank);
		Assert.Equal(11, gl.Credit);
		GameHost.Do("click buttonCancel");
		gl.Credit = 100;
		GameHost.Do("click buttonRequest", "frames 2");
		Assert.Equal(2, gl.UserAirport[0, london].fuel_tank);
		// 100 - 2 * 6 = 88.
		Assert.Equal(88, gl.Credit);

		// A held minus repeats after half a second and stops when lifted.
		gl.UserAirport[0, london].counter = 20;
		// Held for 1.5 s, the first repeat comes at 0.5 s, so the count falls more than one step
		// below 20.
		GameHost.Do("click buttonCounter", "frames 2", "hold buttonMinus 1.5");
		string held = Screen<RequestSubManager>("RequestSub").textUsingCounter.text;
		Assert.True(int.Parse(held) < 19);
		// With the button lifted, ten more frames leave the count where it was.
		GameHost.Do("frames 10");
		Assert.Equal(held, Screen<RequestSubManager>("RequestSub").textUsingCounter.text);
	}

	[Fact]
	public void SideBusinessesAreBoughtAndSoldAfterTheQuestion()
	{
		LondonAirport();
		int london = City("London");
		// The price is read before buying, because the sale below refunds from it.
		int price = gl.City[london].hotel_price;
		long cash = gl.CompanyCash[0];
		GameHost.Do("click buttonSubBusiness", "frames 2", "click buttonHotel");
		Assert.StartsWith("Buy this business?", Message());
		GameHost.Do("click buttonOk", "frames 12");
		Assert.Equal(1, gl.UserAirport[0, london].hotel);
		Assert.Equal(cash - price, gl.CompanyCash[0]);
		Assert.Equal("Done. The deal is closed.", Message());
		GameHost.Do("click buttonMessage", "click buttonHotel");
		Assert.StartsWith("Sell this business?", Message());
		GameHost.Do("click buttonOk", "frames 12");
		Assert.Equal(0, gl.UserAirport[0, london].hotel);
		// A sale returns 90% of the price, cut to a whole number: 1000 gives 900, and 999 gives
		// 899.
		Assert.Equal(cash - price + (int)(price * 0.9f), gl.CompanyCash[0]);

		GameHost.Do("click buttonMessage");
		// With 10 cash the purchase is refused before the question is asked.
		gl.CompanyCash[0] = 10;
		GameHost.Do("click buttonLimousine");
		Assert.Equal("You do not have enough cash for this.", Message());
	}

	[Fact]
	public void BackFromAnAirportOpenedByTheNewRouteScreenReturnsToIt()
	{
		LondonAirport();
		GameHost.Do("click buttonBack");
		gl.CityForRoute = new[] { City("London"), City("Rome"), -1 };
		gl.AirportForRoute = new[] { City("London"), City("Rome"), -1 };
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC"));
		GameHost.Do("frames 2", "click buttonSlot1", "frames 2");
		Assert.True(gl.IsAirportFromMakeRoute);
		// The new route screen is destroyed while the airport shows and is built again on Back.
		Assert.Null(GameHost.Find("MakeRouteVC(Clone)"));
		GameHost.Do("click CityInfo/buttonBack", "frames 2");
		Assert.NotNull(GameHost.Find("MakeRouteVC(Clone)"));
		Assert.False(gl.IsAirportFromMakeRoute);
	}
}

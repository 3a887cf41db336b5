using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RouteTests
{
	static Global gl;
	static int City(string name) { return Array.FindIndex(gl.City, c => c.name == name); }

	/// <summary>A loaded game (no tutorial) where the player flies three routes from London.</summary>
	static void PlayerWithRoutes()
	{
		GameHost.Start();
		GameHost.Do("click btnApply", "call TitleVC OnNewGame", "call SelectMainHubVC OnNext", "frames 20",
			"click buttonSkip", "click buttonOk", "frames 3");
		gl = GameHost.gl;
		// Each route takes the plane just added, so each route has its own plane, and the list
		// starts in this order.
		foreach (var dest in new[] { "Paris", "New York", "Madrid" })
		{
			gl.CompanyCash[0] += gl.PlaneInfo[15].price;
			Function.AddPlaneForAI(0, 15, 0);
			Function.AddNewRoute(0, 0, new[] { City("London"), City(dest) }, gl.PlaneNum[0] - 1);
		}
		TurnOverMgr.TurnOver(1);
	}

	/// <summary>A free plane of the model, and a slot, a counter and an office in each city.</summary>
	static int FreePlaneAndAirports(int model, params string[] cities)
	{
		// The price is added first, so the plane is covered whatever the cash.
		gl.CompanyCash[0] += gl.PlaneInfo[model].price;
		Function.AddPlaneForAI(0, model, 0);
		foreach (var c in cities)
		{
			// The slots are added to those already owned, so airports the player already uses keep
			// theirs.
			gl.UserAirport[0, City(c)].owned_slot += 10;
			gl.UserAirport[0, City(c)].counter = gl.UserAirport[0, City(c)].office = 1;
		}
		// Index of the new plane; with no cities given, only the plane is added.
		return gl.PlaneNum[0] - 1;
	}

	static string[] Rows()
	{
		// Only the first three rows are read, which is enough for the three routes of
		// PlayerWithRoutes.
		return Enumerable.Range(0, 3).Select(i => GameHost.Find("scroll_content_" + i).GetComponent<RouteListUnit>().textCity1.text.Trim()).ToArray();
	}

	[Fact]
	public void TheListFiltersSortsAndMarksRoutes()
	{
		PlayerWithRoutes();
		GameHost.Do("click main_button0", "frames 3");
		Assert.Contains("textRouteNum: 3 Routes", Program.Show());
		Assert.Equal(new[] { "Paris", "New York", "Madrid" }, Rows());
		GameHost.Do("click buttonSort0");
		// buttonSort0 sorts by city name.
		Assert.Equal(new[] { "Madrid", "New York", "Paris" }, Rows());
		GameHost.Do("click buttonSort1");
		Assert.Equal(new[] { "New York", "Madrid", "Paris" }, Rows());
		// The same key again reverses the order.
		GameHost.Do("click buttonSort1");
		Assert.Equal(new[] { "Paris", "Madrid", "New York" }, Rows());

		// Cargo routes: none.
		GameHost.Do("click buttonCargo");
		Assert.Contains("textRouteNum: 0 Routes", Program.Show());
		GameHost.Do("click buttonPassenger");

		// A colour mark, then the marked filter (list type 4), then the mark cleared.
		GameHost.Do("click scroll_content_0/ButtonFavorite",
			"call RouteList OnSetFavoriteMarking 2");
		Assert.Equal(1, gl.Route[0].Take(3).Count(r => r.favorite == 2));
		// Next steps the list type from 3 to 4, the marked filter.
		gl.RouteListType = 3;
		GameHost.Do("call RouteList Next", "frames 2");
		Assert.Equal(4, gl.RouteListType);
		Assert.Contains("textRouteNum: 1 Routes", Program.Show());
		// A second press on a marked route clears its mark.
		GameHost.Do("click scroll_content_0/ButtonFavorite");
		Assert.Equal(0, gl.Route[0].Take(3).Count(r => r.favorite != 0));

		// The fare as a ratio of the guide fare.
		int fareType = PlayerPrefs.GetInt("FARE_TYPE");
		GameHost.Do("click buttonFare");
		Assert.NotEqual(fareType, PlayerPrefs.GetInt("FARE_TYPE"));

		// Unmarked from its detail in the marked list, a route stays on the detail.
		foreach (var r in gl.Route[0].Take(3)) r.favorite = 1;
		gl.RouteListType = 3;
		GameHost.Do("call RouteList Next", "frames 2", "click scroll_content_0", "frames 2");
		string city = GameHost.Find("textEndCity").GetComponent<Text>().text;
		GameHost.Do("click buttonFavorite");
		Assert.Equal(0, gl.Route[0][gl.SelectedRoute].favorite);
		Assert.Equal(city, GameHost.Find("textEndCity").GetComponent<Text>().text);
	}

	[Fact]
	public void ADragOnTheListReachesTheRowsPastTheSixteenthAndBack()
	{
		PlayerWithRoutes();
		// 15 more routes from London: 18 in all, two more than the list's 16 rows.
		foreach (int dest in Enumerable.Range(0, gl.City.Length).Where(c => gl.City[c].exist == 1 && c != City("London")).Take(15))
		{
			gl.CompanyCash[0] += gl.PlaneInfo[15].price;
			Function.AddPlaneForAI(0, 15, 0);
			Function.AddNewRoute(0, 0, new[] { City("London"), dest }, gl.PlaneNum[0] - 1);
		}
		GameHost.Do("click main_button0", "frames 3");
		// Only 16 rows exist at first: scroll_content_0 to scroll_content_15.
		Assert.Null(GameHost.Find("scroll_content_17"));
		GameHost.Do("drag scroll_content_3 0 2000");
		// The rows past the 16th show the routes that no row showed; the first rows make way.
		Func<string[]> rows = () => GameHost.Find("RouteList").GetComponentsInChildren<RouteListUnit>().Select(u => u.name).ToArray();
		Assert.DoesNotContain("scroll_content_0", rows());
		string row17 = GameHost.Find("scroll_content_17").GetComponent<RouteListUnit>().textCity1.text.Trim();
		// ItemOrder maps a route to its list position, so IndexOf finds the route shown in row 17.
		Assert.Equal(gl.City[gl.Route[0][Array.IndexOf(gl.ItemOrder, 17)].city[1]].name, row17);
		GameHost.Do("click scroll_content_17", "frames 2");
		Assert.Equal(row17, GameHost.Find("textEndCity").GetComponent<Text>().text);
		// Back: the list is where it was; a drag down brings the first rows back.
		GameHost.Do("click buttonBack", "frames 3");
		Assert.NotNull(GameHost.Find("scroll_content_17"));
		GameHost.Do("drag scroll_content_17 0 -2000");
		Assert.Contains("scroll_content_0", rows());
		Assert.Null(GameHost.Find("scroll_content_17"));
	}

	[Fact]
	public void TheDetailStepsReversesClosesAndShowsTheTrend()
	{
		PlayerWithRoutes();
		// buttonSort0 sorts by name, so Madrid is first.
		GameHost.Do("click main_button0", "frames 3", "click buttonSort0", "click scroll_content_0", "frames 2");
		var detail = GameHost.Find("RouteManagement").GetComponent<RouteManagement>();
		Assert.Equal("Madrid", detail.textEndCity.text);
		Assert.True(detail.buttonSetSchedules.interactable);
		// A route whose plane has left takes no schedules.
		gl.Route[0][gl.SelectedRoute].plane_idx[0] = -1;
		// The detail reads the plane change only when it is shown again, hence stepping right and
		// then back.
		GameHost.Do("click buttonRight", "click buttonLeft");
		Assert.False(detail.buttonSetSchedules.interactable);
		GameHost.Do("click buttonRight");
		Assert.Equal("New York", detail.textEndCity.text);

		GameHost.Do("click buttonSwap");
		// Swap also swaps the stored cities, so city[0] becomes New York.
		Assert.Equal("New York", detail.textStartCity.text);
		int ny = gl.SelectedRoute;
		Assert.Equal(City("New York"), gl.Route[0][ny].city[0]);

		GameHost.Do("call RouteManagement RouteTrend", "frames 3");
		Assert.Equal(Function.GetRoutePassenger(false, gl.Route[0][ny].passenger[0]), gl.GraphData[2, 12]);
		// The trend stores profit times 1000: a profit of 5 is plotted as 5000.
		Assert.Equal(gl.Route[0][ny].profit[0] * 1000, gl.GraphData[0, 12]);
		Assert.True(Vectrosity.VectorLine.lines.Count >= 6);
		GameHost.Do("call RouteTrend Close", "frames 1");
		Assert.Null(GameHost.Find("RouteTrendVC(Clone)"));

		GameHost.Do("call RouteManagement Help");
		Assert.Contains("textContents: The route screen shows", Program.Show());
		GameHost.Do("click buttonClose");

		// Closing: its plane is freed and its slots returned; the routes after it move up.
		int plane = gl.getPlaneArrayIndex(0, gl.Route[0][ny].plane_idx[0]);
		int slots = gl.UserAirport[0, City("London")].used_slot;
		int schedule = gl.Route[0][ny].schedule;
		int last = gl.Route[0][2].idx;
		GameHost.Do("click buttonCloseRoute");
		Assert.Equal("Close this route? Its planes will be free for other routes.", GameHost.Find("textMessage").GetComponent<Text>().text);
		GameHost.Do("click buttonOk", "frames 12");
		Assert.Equal(2, gl.RouteNum[0]);
		Assert.Equal(-1, gl.Plane[0][plane].route_idx);
		Assert.Equal(slots - schedule, gl.UserAirport[0, City("London")].used_slot);
		Assert.Equal(last, gl.Route[0][1].idx);
		Assert.Equal("The route is closed.", GameHost.Find("textMessage").GetComponent<Text>().text);
		GameHost.Do("click buttonMessage", "frames 3");
		Assert.Contains("textRouteNum: 2 Routes", Program.Show());
	}

	[Fact]
	public void NewRouteChecksEnableOpenOnlyWhenAllHold()
	{
		PlayerWithRoutes();
		gl.CityForRoute = new[] { City("London"), City("Rome"), -1 };
		gl.AirportForRoute = new[] { City("London"), City("Rome"), -1 };
		gl.IsCargo = 0;
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC"));
		GameHost.Do("frames 2");
		var vc = GameHost.Find("MakeRoute").GetComponent<MakeRoute>();
		// No idle plane and no slot, counter or office in Rome.
		Assert.False(vc.buttonOpen.interactable);

		gl.CompanyCash[0] += gl.PlaneInfo[15].price;
		Function.AddPlaneForAI(0, 15, 0);
		int rome = City("Rome");
		gl.UserAirport[0, rome].owned_slot = 10;
		gl.UserAirport[0, rome].counter = 1;
		gl.UserAirport[0, rome].office = 1;
		gl.UserAirport[0, City("London")].owned_slot += 10;
		gl.UserAirport[0, City("London")].counter = 1;
		gl.UserAirport[0, City("London")].office = 1;
		// The plane list is refreshed before UpdateView, so the new plane and the airports count
		// toward Open.
		vc.GetAvailablePlanes();
		vc.UpdateView();
		Assert.True(vc.buttonOpen.interactable);
		// Thousands separators are stripped before the distance is compared.
		Assert.StartsWith(gl.GetDistance(City("London"), rome).ToString(), vc.textDistance.text.Replace(",", ""));

		// The airport button leads to the airport view of that city.
		GameHost.Do("click buttonSlot1", "frames 2");
		Assert.Equal(rome, gl.SelectedCityforAirport);
		Assert.True(gl.IsAirportView);
		Assert.True(SceneLoader.AirportScene.gameObject.activeSelf);
	}

	[Fact]
	public void RouteOpenedShowsTheCitiesAndMarksAQuest()
	{
		PlayerWithRoutes();
		gl.CityForRoute = new[] { City("London"), City("Paris"), -1 };
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/EndMakeRouteVC"));
		GameHost.Do("frames 2");
		Assert.Contains("textRoute: London - Paris", Program.Show());
		Assert.False(gl.IsNewQuestComplete);
		GameHost.Do("click buttonOK");
		// Three routes reach the first quest's mark.
		Assert.True(gl.IsNewQuestComplete);
		Assert.Null(GameHost.Find("EndMakeRouteVC(Clone)"));
	}

	[Fact]
	public void TwoCitiesOnTheGlobeOpenARouteWithTheCheckedPlane()
	{
		PlayerWithRoutes();
		int plane = FreePlaneAndAirports(15, "London", "Rome", "Sydney");
		// Sydney is out of the free plane's range: MakeRoute keeps Open off.
		GameHost.Do($"call Planet OnTouchCity {City("London")}", $"call Planet OnTouchCity {City("Sydney")}", "click make_route_cargo", "frames 2");
		Assert.Contains("textRange: Not enough range", Program.Show());
		// Do returns this text when the button is disabled, and does not click it.
		Assert.Equal("button buttonOpen is disabled", GameHost.Do("click buttonOpen").Trim());
		GameHost.Do("click MakeRouteVC(Clone)/buttonClose", "click buttonRouteInfoClear");

		GameHost.Do($"call Planet OnTouchCity {City("London")}", $"call Planet OnTouchCity {City("Rome")}", "click make_route_cargo", "frames 2", "click buttonOpen", "frames 2");
		Assert.Contains("[SelectPlanes/UnitFrame/unit_0] on  " + gl.PlaneInfo[15].name, Program.Show());
		// Only the one free plane is offered; the three route planes are in use.
		Assert.Null(GameHost.Find("unit_1"));
		// Nothing checked makes no route; Close goes back to the route's checks.
		GameHost.Do("click buttonConfirm");
		Assert.Equal(3, gl.RouteNum[0]);
		GameHost.Do("click SelectPlanesVC(Clone)/buttonClose", "frames 2");
		Assert.Null(GameHost.Find("SelectPlanesVC(Clone)"));
		GameHost.Do("click buttonOpen", "frames 2");
		GameHost.Do("click unit_0", "click buttonConfirm", "frames 2");
		Assert.Equal(4, gl.RouteNum[0]);
		Assert.Equal(new[] { City("London"), City("Rome") }, gl.Route[0][3].city);
		Assert.Equal(gl.Plane[0][plane].idx, gl.Route[0][3].plane_idx[0]);
		Assert.Equal(gl.Route[0][3].idx, gl.Plane[0][plane].route_idx);
		// RouteSum is read with the cities in reverse order of the route.
		Assert.Equal(1, gl.RouteSum[City("Rome"), City("London")].company_num[0]);
		Assert.Contains("textRouteOpenCitys: London - Rome", Program.Show());
		Assert.Contains("textRoute: London - Rome", Program.Show());

		GameHost.Do("click buttonOK", "frames 2");
		Assert.False(SceneLoader.AirportScene.gameObject.activeSelf);
		Assert.False(GameHost.Find("Planet").GetComponent<PlanetManager>().routeInfo.activeSelf);
		GameHost.Do("click main_button0", "frames 3");
		Assert.Contains("textRouteNum: 4 Routes", Program.Show());
	}

	[Fact]
	public void ThreeCitiesOpenAStopOverRoute()
	{
		PlayerWithRoutes();
		int plane = FreePlaneAndAirports(1, "Delhi", "Rome", "London");
		foreach (var c in new[] { "Delhi", "Rome", "London" })
			GameHost.Do($"call Planet OnTouchCity {City(c)}");
		GameHost.Do("click so_button", "frames 2", "click buttonOpen", "frames 2", "click unit_0", "click buttonConfirm", "frames 2");
		Assert.Equal(5, gl.RouteNum[0]);
		// A stop-over route is stored as two legs, 3 and 4, with stop_over 1 and 2, and one plane
		// flies both legs.
		Assert.Equal(new[] { 1, 2 }, new[] { gl.Route[0][3].stop_over, gl.Route[0][4].stop_over });
		Assert.Equal(new[] { City("Rome"), City("London") }, gl.Route[0][4].city);
		Assert.Equal(gl.Plane[0][plane].idx, gl.Route[0][4].plane_idx[0]);
		// The plane's route_idx points to the first leg.
		Assert.Equal(gl.Route[0][3].idx, gl.Plane[0][plane].route_idx);
		Assert.Contains("textRoute: Delhi - Rome - London", Program.Show());
	}

	[Fact]
	public void SetPlanesGivesTheRouteAnotherFreePlane()
	{
		PlayerWithRoutes();
		int plane = FreePlaneAndAirports(15);
		GameHost.Do("click main_button0", "frames 3", "click scroll_content_0", "frames 2", "click buttonSetAirplanes", "frames 2");
		// The route's own plane comes checked, the free one after it.
		Assert.Contains("[SelectPlanes/UnitFrame/unit_0] on  checked", Program.Show());
		GameHost.Do("click unit_1", "click buttonConfirm", "frames 2");
		Assert.Equal(gl.Plane[0][plane].idx, gl.Route[0][gl.SelectedRoute].plane_idx[1]);
		Assert.Equal(gl.Route[0][gl.SelectedRoute].idx, gl.Plane[0][plane].route_idx);
		Assert.Equal(gl.PlaneInfo[15].name, GameHost.Find("textAirplanes1").GetComponent<Text>().text);
	}
}

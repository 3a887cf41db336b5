using System;
using System.Linq;
using Xunit;

public class TurnTests
{
	static Global gl;
	/// <summary>
	/// Returns -1 when no city has that name.
	/// </summary>
	static int City(string name) { return Array.FindIndex(gl.City, c => c.name == name); }

	/// <summary>A world with no AI activity: the title's fresh game, companies with no cash.</summary>
	static void Fresh()
	{
		GameHost.Start();
		gl = GameHost.gl;
		Function.MakeArrayIndex();
	}

	/// <summary>Company u buys a plane of model and flies it between two cities; returns the plane's array index.</summary>
	static int Fly(int u, int model, string a, string b)
	{
		// Cash is raised by the price first, so the purchase does not depend on the company's
		// balance.
		gl.CompanyCash[u] += gl.PlaneInfo[model].price;
		Function.AddPlaneForAI(u, model, 0);
		// The new plane is the last one in the company's array.
		int p = gl.PlaneNum[u] - 1;
		Function.AddNewRoute(u, 0, new[] { City(a), City(b) }, p);
		return p;
	}

	[Fact]
	public void NextTurnFromTheGameRunsAMonthAndOpensTheReport()
	{
		GameHost.Start();
		GameHost.Do("click btnApply", "call TitleVC OnNewGame", "call SelectMainHubVC OnNext", "frames 20");
		gl = GameHost.gl;
		gl.TutorialOn = false;
		long[] values = (long[])gl.CompanyValue.Clone();
		GameHost.Do("call MainButton ShowNextTurnMessage");
		Assert.Contains("Close the books on this month", Program.Show());
		GameHost.Do("click buttonOk", "frames 90");
		Assert.Equal(13, gl.TurnNum);
		// The value at the start of the month now sits at history index 1, so the turn shifted the
		// history once.
		Assert.Equal(values[1], gl.User[1].value_history[1]);
		string report = Program.Show();
		Assert.Contains("State/textTitle: Monthly report", report);
		Assert.Contains("State/textCash: $" + Currency.currencyL(gl.CompanyCash[0]), report);
		Assert.Contains("[AllRoute/rectFrame/Company_3] on  " + gl.CompanyName[3] + " | ", report);
		Assert.Contains("MoneyVC/textDate: 1961.2", report);
		GameHost.Do("click Company_3");
		Assert.Equal(3, gl.CompanyIndex);
	}

	[Fact]
	public void TheReportListsTheMonthsNewsAndAlarms()
	{
		Fresh();
		// Other companies stop running, so only company 0's news and alarms reach the report.
		for (int u = 1; u < gl.TotalPlayerNum; u++) gl.User[u].running = 0;
		gl.CompanyCash[0] = 1000000;
		Function.AddPlaneForAI(0, 0, 2);
		Info.AddNewNews(0, 15, 0, 0, 1);
		TurnOverMgr.TurnOver(1);
		UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("SubView/Misc/TurnOverVC"));
		GameHost.Do("frames 2");
		string report = Program.Show();
		Assert.Contains("textMessage: The B737-600 makes its first test flight.", report);
		Assert.Contains("textMessage: 1 new B707-120 delivered.", report);
	}

	[Fact]
	public void DeliveredPlanesAgeAndLoseValueAndExpiredOnesAreSold()
	{
		Fresh();
		gl.CompanyCash[0] = 100000;
		Function.AddPlaneForAI(0, 0, 2);
		Assert.Equal(100000 - gl.PlaneInfo[0].price, gl.CompanyCash[0]);
		// A plane just ordered has no route until one is assigned.
		Assert.Equal(-1, gl.Plane[0][0].route_idx);
		TurnOverMgr.TurnOver(1);
		Assert.Equal(0, gl.Plane[0][0].order_status);
		Assert.Contains(gl.Alarm, a => a.msg_index == 17 && a.arg[0] == 0 && a.arg[1] == 1);

		// An idle plane at the end of its life is sold for 60% of its value.
		gl.Plane[0][0].lifetime_left = 0;
		gl.Plane[0][0].value = 1000;
		long cash = gl.CompanyCash[0];
		Plane.ProcessLifetimeEndPlane();
		Assert.Equal(0, gl.PlaneNum[0]);
		// 60% of 1000 is 600.
		Assert.Equal(cash + 600, gl.CompanyCash[0]);
		Assert.Contains(gl.Alarm, a => a.msg_index == 3);

		// Five years past its end a fast plane leaves its route; the slower plane left caps the schedule.
		int slow = Fly(0, 15, "London", "New York");
		gl.CompanyCash[0] += gl.PlaneInfo[0].price;
		Function.AddPlaneForAI(0, 0, 0);
		// The plane is tied to the route on both sides: the plane's route_idx and the route's
		// second plane slot.
		gl.Plane[0][1].route_idx = gl.Route[0][0].idx;
		gl.Route[0][0].plane_idx[1] = gl.Plane[0][1].idx;
		gl.Route[0][0].schedule = 40;
		// -60 months is five years past the end of its life.
		gl.Plane[0][1].lifetime_left = -60;
		Function.MakeArrayIndex();
		Plane.ProcessLifetimeEndPlane();
		// The slot of the removed plane becomes -1, and the slow plane keeps slot 0.
		Assert.Equal(new[] { gl.Plane[0][slow].idx, -1 }, gl.Route[0][0].plane_idx.Take(2));
		// The cap is computed with 830 as the speed of the plane that remains.
		Assert.Equal(gl.GetMaxSchedule(City("London"), City("New York"), 830f), gl.Route[0][0].schedule);
	}

	[Fact]
	public void AutoReplacementPutsASpareOnTheExpiredPlanesRoute()
	{
		Fresh();
		int old = Fly(0, 15, "London", "Paris");
		gl.CompanyCash[0] += gl.PlaneInfo[15].price;
		Function.AddPlaneForAI(0, 15, 0);
		int spare = gl.PlaneNum[0] - 1;
		gl.Plane[0][old].lifetime_left = 0;
		// With auto replace on, the expired plane's route passes to the idle spare; alarm 19
		// carries both models.
		gl.User[0].plane_auto_replace = 1;
		Plane.ProcessPlaneExchange();
		Assert.Equal(gl.Route[0][0].idx, gl.Plane[0][spare].route_idx);
		Assert.Equal(-1, gl.Plane[0][old].route_idx);
		Assert.Equal(gl.Plane[0][spare].idx, gl.Route[0][0].plane_idx[0]);
		Assert.Contains(gl.Alarm, a => a.msg_index == 19 && a.arg[1] == 15 && a.arg[2] == 15);
	}

	[Fact]
	public void DemandIsSharedOnARouteAndCappedBySeats()
	{
		Fresh();
		Fly(1, 15, "London", "Paris");
		Fly(2, 15, "London", "Paris");
		// Company 2 charges double the guide fare.
		for (int k = 0; k < 3; k++) gl.Route[2][0].fare[k] *= 2;
		RouteController.FindCompetitorRoute();
		// Either index order of the city pair sees both companies.
		Assert.Equal(2, gl.RouteSum[City("Paris"), City("London")].company_num[0]);
		// Seats are counted before demand so that passenger_class can be capped by total_seat.
		HumanVC.CountStaffAndSeats(1);
		HumanVC.CountStaffAndSeats(2);
		Passenger.CalcPassengerNum(0);
		int a = gl.Route[1][0].passenger_class.Sum(), b = gl.Route[2][0].passenger_class.Sum();
		Assert.True(a > 0 && b > 0);
		Assert.True(a > b);
		for (int k = 0; k < 3; k++)
			Assert.True(gl.Route[1][0].passenger_class[k] <= gl.Route[1][0].total_seat[k]);

		// With one flight a week and one fare each, both are full; a disaster in London still halves them.
		gl.Route[1][0].schedule = gl.Route[2][0].schedule = 1;
		for (int k = 0; k < 3; k++) gl.Route[2][0].fare[k] /= 2;
		HumanVC.CountStaffAndSeats(1);
		HumanVC.CountStaffAndSeats(2);
		gl.DisasterCity[0] = City("London");
		gl.DisasterCityDownRate[0] = 0.5f;
		Passenger.CalcPassengerNum(0);
		// A rate of 0.5 halves a full first class: total_seat[0] / 2.
		Assert.Equal(gl.Route[1][0].total_seat[0] / 2, gl.Route[1][0].passenger_class[0]);
		gl.DisasterCity[0] = -1;
		// The disaster is cleared and demand counted again, so the month runs with full routes.
		Passenger.CalcPassengerNum(0);

		// The month's accounts turn those passengers into the route's history and the company's cash.
		TurnOverMgr.TurnOver(1);
		Assert.True(Function.GetRoutePassenger(false, gl.Route[1][0].passenger[0]) > 0);
		// The same stored value reads as a passenger count, or with true as a figure from 1 to
		// 100.
		Assert.InRange(Function.GetRoutePassenger(true, gl.Route[1][0].passenger[0]), 1, 100);
		Assert.True(gl.User[1].passenger_income[0] > 0);
		Assert.Equal(gl.User[1].passenger_num, gl.User[1].passenger_history[0]);
	}

	[Fact]
	public void AnAIBuysTheModelsInProductionButNotModel94()
	{
		Fresh();
		// Only models 15 and 94 can be had; each month's scan starts at a random model.
		for (int m = 0; m < 155; m++)
		{
			// Production time 0 makes a model available now, and 100000 keeps the other models out
			// of reach.
			gl.PlaneInfo[m].time_production = m == 15 || m == 94 ? 0 : 100000;
			gl.PlaneInfo[m].time_prod_end = 100000;
		}
		// Same price as model 15, so cost alone cannot keep model 94 from being bought.
		gl.PlaneInfo[94].price = gl.PlaneInfo[15].price;
		// Twenty rounds with cash refilled each time give the random starting model many chances
		// to land on 94.
		for (int i = 0; i < 20; i++)
		{
			gl.CompanyCash[1] = 100000000;
			AIPlayer.DoAIPlayer(1);
		}
		Assert.Contains(gl.Plane[1].Take(gl.PlaneNum[1]), p => p.model == 15);
		Assert.DoesNotContain(gl.Plane[1].Take(gl.PlaneNum[1]), p => p.model == 94);
	}

	[Fact]
	public void HistoriesShiftAndCompaniesRankByValue()
	{
		Fresh();
		gl.CompanyValue[3] = 5000;
		gl.CompanyValue[1] = 9000;
		gl.CompanyCash[1] = 700;
		User.UpdateUserHistory();
		User.UpdateUserRank();
		Assert.Equal(9000, gl.User[1].value_history[0]);
		Assert.Equal(700, gl.User[1].cash_history[0]);
		// The first update wrote at index 0; this second one shifts those values to index 1.
		User.UpdateUserHistory();
		Assert.Equal(9000, gl.User[1].value_history[1]);
		// Company 1 at 9000 ranks above company 3 at 5000.
		Assert.Equal(1, gl.User[1].my_rank[0]);
		Assert.Equal(2, gl.User[3].my_rank[0]);
		gl.User[4].running = 0;
		User.UpdateUserRank();
		// A company that is not running ranks after every player, at TotalPlayerNum + 1.
		Assert.Equal(gl.TotalPlayerNum + 1, gl.User[4].my_rank[0]);
	}

	[Fact]
	public void AWeakCompanyBecomesACandidateAndBuyingItMovesItsFleetAndRoutes()
	{
		Fresh();
		gl.CompanyCash[0] = 10000000;
		Fly(4, 15, "Tokyo", "Seoul");
		gl.UserAirport[4, City("Tokyo")].office = 1;
		for (int u = 0; u < gl.TotalPlayerNum; u++) gl.CompanyValue[u] = 1000000;
		// 150000 against 1000000 for every other company, 15% of their value, makes company 4 the
		// weak one; mna -1 and news 22 mark it as a candidate.
		gl.CompanyValue[4] = 150000;
		User.UpdateUserHistory();
		User.UpdateUserRank();
		User.CheckMnACompany();
		Assert.Equal(-1, gl.User[4].mna);
		Assert.Contains(gl.News.Take(gl.NewsNum), n => n.msg_index == 22 && n.arg[0] == 4);

		// Buying pays 110% of the fleet's value; the ±1 range allows for rounding of the float
		// product.
		long price = (long)(gl.Plane[4][0].value * 1.1f);
		long cash = gl.CompanyCash[0];
		User.MergeCompany(0, 4);
		Assert.Equal(0, gl.User[4].running);
		Assert.Equal(1, gl.PlaneNum[0]);
		Assert.Equal(1, gl.RouteNum[0]);
		Assert.Equal(new[] { City("Tokyo"), City("Seoul") }, gl.Route[0][0].city);
		Assert.InRange(cash - gl.CompanyCash[0], price - 1, price + 1);
	}

	[Fact]
	public void TheMonthSetsDeskUsageGrowsCitiesAndValuesOwnAirports()
	{
		Fresh();
		for (int u = 1; u < gl.TotalPlayerNum; u++) gl.User[u].running = 0;
		int london = City("London");
		Fly(0, 15, "London", "Paris");
		// One counter and four offices: 4,000 passengers would give 20% counter usage (4000 / 200)
		// and 5% office usage (4000 / 800).
		gl.UserAirport[0, london].counter = 1;
		gl.UserAirport[0, london].office = 4;
		gl.AirportInfo[london].own = 1;
		long price = AIPlayer.AirportPrice(london);
		int start = gl.TurnNum;
		// basis removes the starting turn's growth, so the level at any later turn is basis × (1 +
		// growth at that turn).
		float basis = gl.City[london].busi_level_pre / (1 + GameManager.CityGrowthRate(start));
		TurnOverMgr.TurnOver(1);

		// Usage is the airport's passengers over what its desks serve, at most 100%.
		int passengers = gl.UserAirport[0, london].passenger_num;
		Assert.True(passengers > 0);
		Assert.Equal(Math.Min(100f, passengers / 200f), gl.UserAirport[0, london].counter_usage, 3);
		Assert.Equal(Math.Min(100f, passengers / 800f), gl.UserAirport[0, london].office_usage, 3);
		Assert.Equal(0f, gl.UserAirport[0, City("Paris")].counter_usage);

		// The airport owned counts in the company's value at its price.
		Assert.Equal(price, gl.User[0].airport_value);
		// Company value is cash plus plane value plus the price of the owned airport.
		Assert.Equal(gl.CompanyCash[0] + gl.Plane[0][0].value + price, gl.CompanyValue[0]);

		// A city's level at a turn is the new game's for that turn.
		TurnOverMgr.TurnOver(23);
		// The earlier TurnOver(1) plus these 23 months puts the game 24 turns past start.
		Assert.Equal(basis * (1 + GameManager.CityGrowthRate(start + 24)), gl.City[london].busi_level_pre, 2);
	}
}

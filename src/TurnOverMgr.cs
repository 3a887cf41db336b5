using UnityEngine;

/// <summary>
/// One month of the game: the fleet steps, the AI companies, the demand, the month's accounts,
/// the world (fuel, cities, events), the histories and ranks, then the next month.
/// </summary>
public static class TurnOverMgr
{
	const int PASSENGERS_PER_DESK = 20000;

	public static void TurnOver(int turns)
	{
		for (int t = 0; t < turns; t++)
			OneMonth();
	}

	static void OneMonth()
	{
		Global gl = SceneLoader.gl;

		StartAccounts(gl);

		Plane.CheckPlaneExist();
		Plane.CheckStopoverRoute();
		Plane.CheckPlaneDoubleUse();
		Plane.CheckPlaneDangling();
		Plane.CheckPlaneWrongAssign();

		Plane.UpdatePlaneOrderStatus();
		Plane.UpdatePlaneLifetime();
		Plane.UpdatePlaneSatisfactionAndValue();
		Plane.MakePlaneAlarm();
		Plane.ProcessPlaneExchange();
		Plane.ProcessLifetimeEndPlane();
		Function.MakeArrayIndex();
		Plane.MakePlaneAccident();

		for (int u = gl.PlayerNum; u < gl.TotalPlayerNum; u++)
		{
			if (gl.User[u].running != 0)
				AIPlayer.DoAIPlayer(u);
		}
		Function.MakeArrayIndex();
		RouteController.FindCompetitorRoute();

		for (int u = 0; u < gl.TotalPlayerNum; u++)
		{
			if (gl.User[u].running != 0)
				HumanVC.CountStaffAndSeats(u);
		}
		for (int u = 0; u < gl.TotalPlayerNum; u++)
			for (int r = 0; r < gl.RouteNum[u]; r++)
				for (int k = 0; k < 3; k++)
					gl.Route[u][r].passenger_class[k] = 0;
		Passenger.CalcPassengerNum(0);
		Passenger.CalcPassengerNum(1);

		CloseAccounts(gl);
		UpdateWorld(gl);

		User.UpdateUserHistory();
		User.UpdateUserRank();
		User.CheckMnACompany();
		User.CheckAILevelUp();

		gl.TurnNum++;
		Plane.SearchNewAirplane();
		Plane.CheckCurrentRunningPlaneModel();
	}

	/// <summary>Last month's figures move to [1]; the settings before this month's changes are kept in RoutePre.</summary>
	static void StartAccounts(Global gl)
	{
		for (int u = 0; u < gl.TotalPlayerNum; u++)
		{
			Global.user user = gl.User[u];
			foreach (int[] a in new[] { user.passenger_income, user.cargo_income, user.subbiz_income, user.airport_income,
				user.personal_exp, user.fuel_exp, user.invest_exp, user.slot_exp, user.office_exp, user.facility_exp,
				user.maintenance_exp, user.lease_exp, user.tax_exp, user.insurance_exp, user.buyplane_exp })
			{
				a[1] = a[0];
				a[0] = 0;
			}
			for (int r = 0; r < gl.RouteNum[u]; r++)
			{
				for (int k = 0; k < 3; k++)
					gl.RoutePre[u, r].fare[k] = gl.Route[u][r].fare[k];
				gl.RoutePre[u, r].schedule = gl.Route[u][r].schedule;
			}
		}
	}

	/// <summary>Fuel a plane burns per km, in Mℓ: by its payload (cargo payload is in tons).</summary>
	static float FuelPerKm(Global.plane_info info)
	{
		return info.max_payload * (info.classnum == 0 ? 0.00000006f : 0.00000002f);
	}

	/// <summary>
	/// The month's results: each route's passengers, occupancy, satisfaction and profit (with its
	/// history), each airport's traffic, and each company's incomes, expenses, cash and value.
	/// Money is in K$, fares in $.
	/// </summary>
	static void CloseAccounts(Global gl)
	{
		for (int c = 0; c < Global.CITY_NUM; c++)
		{
			gl.AirportInfo[c].passenger_num = gl.AirportInfo[c].cargo_ton = gl.AirportInfo[c].route_num = 0;
			gl.AirportInfo[c].slot_income = gl.AirportInfo[c].total_income = 0;
		}

		for (int u = 0; u < gl.TotalPlayerNum; u++)
		{
			Global.user user = gl.User[u];
			if (user.running == 0)
				continue;
			for (int c = 0; c < Global.CITY_NUM; c++)
				gl.UserAirport[u, c].passenger_num = gl.UserAirport[u, c].cargo_ton = gl.UserAirport[u, c].route_num = 0;

			long passenger_income = 0, cargo_income = 0, fuel = 0;
			float fuel_used = 0f;
			user.passenger_num = user.cargo_ton = 0;
			for (int r = 0; r < gl.RouteNum[u]; r++)
			{
				Global.route route = gl.Route[u][r];
				int carried = 0, seats = 0;
				long revenue = 0;
				for (int k = 0; k < 3; k++)
				{
					carried += route.passenger_class[k];
					seats += route.total_seat[k];
					route.occupancy_class[k] = route.total_seat[k] > 0 ? Mathf.Min(100, route.passenger_class[k] * 100 / route.total_seat[k]) : 0;
					revenue += (long)route.passenger_class[k] * route.fare[k];
				}
				int occupancy = seats > 0 ? Mathf.Min(100, carried * 100 / seats) : 0;

				// Each weekly round trip is flown four times a month, both ways.
				int km = gl.GetDistance(route.city[0], route.city[1]) * route.schedule * 4 * 2;
				float route_fuel = 0f;
				int plane_satisfaction = 0, planes = 0;
				for (int j = 0; j < 5; j++)
				{
					int p = route.plane_idx[j] > 0 ? gl.getPlaneArrayIndex(u, route.plane_idx[j]) : -1;
					if (p < 0)
						continue;
					route_fuel = Mathf.Max(route_fuel, FuelPerKm(gl.PlaneInfo[gl.Plane[u][p].model]));
					plane_satisfaction += gl.Plane[u][p].satisfaction;
					planes++;
				}
				route_fuel *= km;
				fuel_used += route_fuel;
				if (planes > 0)
					route.satisfaction = Mathf.Clamp((plane_satisfaction / planes * 2 + (int)gl.ServiceLevel[u]) / 3, 0, 100);

				long route_profit = revenue / 1000 - (long)(route_fuel * gl.FuelPrice) - route.service_cost;
				for (int h = 12; h > 0; h--)
				{
					route.passenger[h] = route.passenger[h - 1];
					route.profit[h] = route.profit[h - 1];
				}
				route.passenger[0] = Function.PackRoutePassenger(carried, occupancy);
				route.profit[0] = (int)route_profit;

				if (route.classify == 0) { passenger_income += revenue / 1000; user.passenger_num += carried; }
				else { cargo_income += revenue / 1000; user.cargo_ton += carried; }
				foreach (int c in route.city)
				{
					if (route.classify == 0) { gl.AirportInfo[c].passenger_num += carried; gl.UserAirport[u, c].passenger_num += carried; }
					else { gl.AirportInfo[c].cargo_ton += carried; gl.UserAirport[u, c].cargo_ton += carried; }
					gl.AirportInfo[c].route_num++;
					gl.UserAirport[u, c].route_num++;
				}
			}

			// Fuel comes from the company's tanks first (already paid for), then at the market price.
			user.fuel_consumption = fuel_used;
			float from_tanks = Mathf.Min(gl.HoldingFuel[u], fuel_used);
			gl.HoldingFuel[u] -= from_tanks;
			fuel = (long)((fuel_used - from_tanks) * gl.FuelPrice);

			long slot = 0, office = 0, facility = 0, subbiz = 0;
			for (int c = 0; c < Global.CITY_NUM; c++)
			{
				Global.user_airport ua = gl.UserAirport[u, c];
				Global.airport_info a = gl.AirportInfo[c];
				ua.counter_usage = DeskUsage(ua.passenger_num, ua.counter);
				ua.office_usage = DeskUsage(ua.passenger_num, ua.office);
				slot += (long)ua.owned_slot * a.slot_cost;
				office += (long)ua.counter * a.counter_cost + (long)ua.office * a.office_cost;
				facility += (long)ua.lounge * a.lounge_cost + (long)ua.fuel_tank * a.fueltank_cost + (long)ua.warehouse * a.warehouse_cost + (long)ua.mnt_depot * a.mnt_depot_cost;
				// A hotel, limousine or travel agency earns 1% of its price a month, more with the traffic there.
				float traffic = 1f + ua.passenger_num / 10000f;
				ua.hotel_profit = ua.hotel > 0 ? (int)(gl.City[c].hotel_price * 0.01f * traffic) : 0;
				ua.limousine_profit = ua.limousine > 0 ? (int)(gl.City[c].limousine_price * 0.01f * traffic) : 0;
				ua.travel_agency_profit = ua.travel_agency > 0 ? (int)(gl.City[c].travel_agency_price * 0.01f * traffic) : 0;
				subbiz += ua.hotel_profit + ua.limousine_profit + ua.travel_agency_profit;
			}

			// The company's own airports count in its value at the price an AI pays for them.
			long airport = 0;
			user.airport_value = 0;
			for (int c = 0; c < Global.CITY_NUM; c++)
			{
				if (gl.AirportInfo[c].own != u + 1)
					continue;
				user.airport_value += AIPlayer.AirportPrice(c);
				gl.AirportInfo[c].slot_income = gl.AirportInfo[c].used_slot * gl.AirportInfo[c].slot_cost;
				gl.AirportInfo[c].total_income = gl.AirportInfo[c].slot_income;
				airport += gl.AirportInfo[c].total_income;
			}

			long salary = 0;
			for (int i = 0; i < 5; i++)
				salary += (long)gl.EmployeeNum[u, i] * gl.EmployeeSalary[u, i] / 1000L;

			long maintenance = 0, insurance = 0, planes_value = 0;
			for (int p = 0; p < gl.PlaneNum[u]; p++)
			{
				Global.plane plane = gl.Plane[u][p];
				maintenance += (long)(gl.PlaneInfo[plane.model].price * 0.002f);
				insurance += (long)(plane.value * 0.0005f);
				planes_value += plane.value;
			}

			long invest = InvestmentCost(gl, u);

			user.passenger_income[0] = (int)passenger_income;
			user.cargo_income[0] = (int)cargo_income;
			user.subbiz_income[0] = (int)subbiz;
			user.airport_income[0] = (int)airport;
			user.personal_exp[0] = (int)salary;
			user.fuel_exp[0] = (int)fuel;
			user.invest_exp[0] = (int)invest;
			user.slot_exp[0] = (int)slot;
			user.office_exp[0] = (int)office;
			user.facility_exp[0] = (int)facility;
			user.maintenance_exp[0] = (int)maintenance;
			user.insurance_exp[0] = (int)insurance;

			long profit = passenger_income + cargo_income + subbiz + airport
				- salary - fuel - invest - slot - office - facility - maintenance - insurance;
			user.company_profit = (int)profit;
			gl.CompanyCash[u] += profit;
			gl.CompanyValue[u] = gl.CompanyCash[u] + planes_value + user.airport_value;
		}
	}

	/// <summary>An airport's counter or office usage in percent: each desk serves PASSENGERS_PER_DESK passengers a month; more is 100%.</summary>
	static float DeskUsage(int passengers, int desks)
	{
		return desks > 0 ? Mathf.Min(100f, passengers * 100f / (desks * PASSENGERS_PER_DESK)) : 0f;
	}

	/// <summary>The month's advertising and service spending, by the investment screen's rule.</summary>
	static long InvestmentCost(Global gl, int u)
	{
		int[] adv_basic = new int[6];
		int svc_basic = 0;
		for (int r = 0; r < gl.RouteNum[u]; r++)
		{
			foreach (int c in gl.Route[u][r].city)
				adv_basic[gl.CountryContinent[gl.City[c].country]] += 12;
			for (int j = 0; j < 5; j++)
			{
				int p = gl.Route[u][r].plane_idx[j] != -1 ? gl.getPlaneArrayIndex(u, gl.Route[u][r].plane_idx[j]) : -1;
				if (p >= 0)
					svc_basic += gl.PlaneInfo[gl.Plane[u][p].model].max_payload / 15;
			}
		}
		for (int c = 0; c < Global.CITY_NUM; c++)
		{
			if (gl.UserAirport[u, c].owned_slot > 0)
				adv_basic[gl.CountryContinent[gl.City[c].country]] += 20;
			if (gl.AirportInfo[c].own == u + 1)
			{
				adv_basic[gl.CountryContinent[gl.City[c].country]] += (gl.AirportInfo[c].level + 1) * 30;
				svc_basic += (gl.AirportInfo[c].level + 1) * 20;
			}
		}
		float cost = svc_basic * Mathf.Pow(gl.InvestService[u], 1.7f);
		for (int i = 0; i < 6; i++)
			if (adv_basic[i] > 0)
				cost += (int)(adv_basic[i] * Mathf.Pow(gl.InvestAdv[u, i], 1.5f) * 0.5f);
		return (long)cost;
	}

	/// <summary>
	/// The world moves on: each company's name value and service level drift toward what its
	/// spending buys, fuel follows the start rule (dearer in a crisis), cities appear and develop as
	/// the new-game set-up replays them, demand is measured again, and events and crises end.
	/// </summary>
	static void UpdateWorld(Global gl)
	{
		for (int u = 0; u < gl.TotalPlayerNum; u++)
		{
			if (gl.User[u].running == 0)
				continue;
			for (int i = 0; i < 6; i++)
				gl.NameValue[u, i] += (Mathf.Min(100f, 20f + 12f * gl.InvestAdv[u, i]) - gl.NameValue[u, i]) * 0.1f;
			gl.ServiceLevel[u] += (Mathf.Min(100f, 20f + 12f * gl.InvestService[u]) - gl.ServiceLevel[u]) * 0.1f;
		}

		if (gl.FuelCrisis != 0 && gl.TurnNum > gl.FuelCrisisStartTurn + gl.FuelCrisisRisingPeriod)
			gl.FuelCrisis = 0;
		if (gl.EconomyCrisis != 0 && gl.TurnNum > gl.CrisisStartTurn + gl.CrisisFallingPeriod + gl.CrisisBottomPeriod)
			gl.EconomyCrisis = 0;
		for (int i = 59; i > 0; i--)
			gl.FuelPriceHistory[i] = gl.FuelPriceHistory[i - 1];
		gl.FuelPrice = gl.FuelPriceHistory[0] = (260 + ((gl.TurnNum + 1) * 0.6f)) * (gl.FuelCrisis != 0 ? 1.5f : 1f);

		if (gl.TurnNum % 3 == 0)
		{
			int ir = Random.Range(0, Global.CITY_NUM);
			for (int j = 0; j < Global.CITY_NUM; j++)
			{
				if (gl.City[ir].exist == 0 && gl.CitySelection[ir] == 1)
				{
					gl.City[ir].exist = 1;
					break;
				}
				ir = (ir + 1) % Global.CITY_NUM;
			}
		}
		if (gl.TurnNum % 10 == 0)
		{
			int ir = Random.Range(0, Global.CITY_NUM);
			for (int j = 0; j < Global.CITY_NUM; j++)
			{
				if (gl.City[ir].development_rate < 1f)
				{
					gl.City[ir].development_rate = 1f;
					break;
				}
				ir = (ir + 1) % Global.CITY_NUM;
			}
		}
		// The cities grow by the new game's rule, to the next month's rate.
		float grow = (1f + GameManager.CityGrowthRate(gl.TurnNum + 1)) / (1f + GameManager.CityGrowthRate(gl.TurnNum));
		float traveler = 0f;
		for (int i = 0; i < Global.CITY_NUM; i++)
		{
			gl.City[i].busi_level_pre *= grow;
			gl.City[i].tour_level_pre *= grow;
			gl.City[i].busi_level = gl.City[i].busi_level_pre * gl.City[i].development_rate;
			gl.City[i].tour_level = gl.City[i].tour_level_pre * gl.City[i].development_rate;
			traveler += Mathf.Pow(gl.City[i].busi_level + gl.City[i].tour_level, 1.4f);
		}
		for (int i = 59; i > 0; i--)
			gl.TravelerHistory[i] = gl.TravelerHistory[i - 1];
		gl.TravelerHistory[0] = traveler / Global.CITY_NUM;

		// An ordered airport upgrade is done when its turn comes: one level up, with the slots,
		// runways and costs of the new level (the new-game rule).
		for (int c = 0; c < Global.CITY_NUM; c++)
		{
			Global.airport_info a = gl.AirportInfo[c];
			if (a.order_status == 0 || gl.TurnNum + 1 < a.upgrade_turn)
				continue;
			a.order_status = 0;
			a.level = Mathf.Min(a.level + 1, 7);
			a.total_slot = a.level == 7 ? 2600 : (int)(Mathf.Pow(a.level + 1, 1.2f) * 2) * 100;
			a.runway_num = Mathf.Min((a.level + 2) / 2, 3);
			GameManager.SetAirportCost(c);
		}

		// An event that has run its period ends; the list stays packed, as the demand step reads it.
		int n = 0;
		for (int i = 0; i < gl.gameEvent.Length; i++)
		{
			Global.game_event e = gl.gameEvent[i];
			if (e.event_idx != 0 && gl.TurnNum < e.start_turn + e.period)
				gl.gameEvent[n++] = e;
		}
		for (int i = n; i < gl.gameEvent.Length; i++)
			gl.gameEvent[i] = new Global.game_event();
	}
}

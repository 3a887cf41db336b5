using UnityEngine;

/// <summary>Rules on the company tables that several parts of the game share.</summary>
public static class Function
{
	/// <summary>A new plane's life in months (20 years); the fleet ages one a month.</summary>
	public const int PLANE_LIFETIME = 240;

	/// <summary>Rebuilds PlaneArrayIndex and RouteArrayIndex (id -> array position, -1 when absent).</summary>
	public static void MakeArrayIndex()
	{
		Global gl = SceneLoader.gl;
		for (int c = 0; c < gl.TotalPlayerNum; c++)
			MakeArrayIndex(c);
	}

	static void MakeArrayIndex(int c)
	{
		Global gl = SceneLoader.gl;
		for (int id = 0; id < Global.MAX_ID; id++)
		{
			gl.PlaneArrayIndex[c, id] = -1;
			gl.RouteArrayIndex[c, id] = -1;
		}
		for (int i = 0; i < gl.PlaneNum[c]; i++)
		{
			int id = gl.Plane[c][i].idx;
			if (id >= 0 && id < Global.MAX_ID)
				gl.PlaneArrayIndex[c, id] = i;
		}
		for (int i = 0; i < gl.RouteNum[c]; i++)
		{
			int id = gl.Route[c][i].idx;
			if (id >= 0 && id < Global.MAX_ID)
				gl.RouteArrayIndex[c, id] = i;
		}
	}

	/// <summary>
	/// A month's demand between two cities in one direction pair: passengers (classify 0) from
	/// both cities' business and tourism, or tons of cargo (classify 1) from business; short hops
	/// draw fewer flyers and very long ones fewer too.
	/// </summary>
	public static float GetBasicPassenger(int classify, int st, int ed, int dis)
	{
		Global gl = SceneLoader.gl;
		float level_st = gl.City[st].busi_level + (classify == 0 ? gl.City[st].tour_level : 0f);
		float level_ed = gl.City[ed].busi_level + (classify == 0 ? gl.City[ed].tour_level : 0f);
		float distance_rate = Mathf.Min(1f, dis / 500f) * (1.2f - Mathf.Min(dis, 15000) / 25000f);
		float per_level = classify == 0 ? 15f : 1.5f;
		return per_level * Mathf.Sqrt(Mathf.Max(level_st, 0f) * Mathf.Max(level_ed, 0f)) * distance_rate;
	}

	/// <summary>A month's route figure as kept in Route.passenger[]: the passengers (or tons) and the occupancy in percent.</summary>
	public static int PackRoutePassenger(int passengers, int occupancy)
	{
		return passengers * 1000 + Mathf.Clamp(occupancy, 0, 100);
	}

	/// <summary>Unpacks Route.passenger[]: the occupancy in percent when occupancy is true, else the passengers (or tons).</summary>
	public static int GetRoutePassenger(bool occupancy, int packed)
	{
		return occupancy ? packed % 1000 : packed / 1000;
	}

	/// <summary>
	/// Buys a new plane of the model for a company and charges its price: it joins the fleet idle
	/// (route_idx -1), with the model's seats, range and speed, and arrives after order_status months.
	/// </summary>
	public static void AddPlaneForAI(int user, int model, int order_status)
	{
		Global gl = SceneLoader.gl;
		Global.plane_info info = gl.PlaneInfo[model];
		int idx = 1;
		for (int i = 0; i < gl.PlaneNum[user]; i++)
			idx = Mathf.Max(idx, gl.Plane[user][i].idx + 1);
		if (idx >= Global.MAX_ID || gl.PlaneNum[user] >= Global.MAX_PLANE)
			return;

		Global.plane p = gl.Plane[user][gl.PlaneNum[user]] = new Global.plane();
		p.idx = idx;
		p.model = model;
		p.order_status = order_status;
		p.value = info.price;
		p.lifetime_left = PLANE_LIFETIME;
		p.satisfaction = 100;
		p.route_idx = -1;
		p.flight_range = info.flight_range;
		p.speed = info.speed;
		p.fuel_efficiency = 1f;
		p.sell_price = info.price;
		p.renovated_turn = gl.TurnNum;
		SetSeats(p, info);
		gl.PlaneArrayIndex[user, idx] = gl.PlaneNum[user];
		gl.PlaneNum[user]++;

		gl.CompanyCash[user] -= info.price;
		gl.User[user].buyplane_exp[0] += info.price;
	}

	/// <summary>The cabin of a new plane: cargo holds its payload in tons; a passenger plane has
	/// economy, and business and first as its classes allow.</summary>
	static void SetSeats(Global.plane p, Global.plane_info info)
	{
		int total = info.max_payload;
		p.seat_num[1] = info.classnum >= 2 ? total / 10 : 0;
		p.seat_num[2] = info.classnum >= 3 ? total / 20 : 0;
		p.seat_num[0] = total - p.seat_num[1] - p.seat_num[2];
		for (int k = 0; k < 3; k++)
		{
			p.seat_pitch[k] = 31 + k * 10;
			p.seat_classify[k] = k;
		}
	}

	/// <summary>Removes a plane from the fleet, moving the later ones up (as the retirement step does).</summary>
	public static void RemovePlane(int user, int plane_array_idx)
	{
		Global gl = SceneLoader.gl;
		for (int i = plane_array_idx; i < gl.PlaneNum[user] - 1; i++)
			gl.CopyPlaneData(user, i, i + 1);
		gl.PlaneNum[user]--;
		MakeArrayIndex(user);
	}

	/// <summary>1 when the company already flies between the two cities (either way) in that classify, else 0.</summary>
	public static int CheckRouteInTwoCity(int user, int city0, int city1, int classify)
	{
		Global gl = SceneLoader.gl;
		for (int i = 0; i < gl.RouteNum[user]; i++)
		{
			Global.route r = gl.Route[user][i];
			if (r.classify == classify && ((r.city[0] == city0 && r.city[1] == city1) || (r.city[0] == city1 && r.city[1] == city0)))
				return 1;
		}
		return 0;
	}

	/// <summary>Opens a direct route between cities[0] and cities[1], flown by the plane at plane_array_idx as often as it can.</summary>
	public static void AddNewRoute(int user, int classify, int[] cities, int plane_array_idx)
	{
		Global gl = SceneLoader.gl;
		Global.plane p = gl.Plane[user][plane_array_idx];
		int schedule = gl.GetMaxSchedule(cities[0], cities[1], p.speed);
		AddRoute(user, classify, cities[0], cities[1], p, schedule, 0);
	}

	/// <summary>Opens a route with a stop: two legs stored one after the other (stop_over 1, then 2), flown by one plane.</summary>
	public static void AddNewStopoverRoute(int user, int classify, int[] cities, int plane_array_idx)
	{
		Global gl = SceneLoader.gl;
		Global.plane p = gl.Plane[user][plane_array_idx];
		int schedule = gl.GetMaxScheduleStopOver(cities[0], cities[1], cities[2], p.speed);
		AddRoute(user, classify, cities[0], cities[1], p, schedule, 1);
		AddRoute(user, classify, cities[1], cities[2], p, schedule, 2);
	}

	static void AddRoute(int user, int classify, int city0, int city1, Global.plane p, int schedule, int stop_over)
	{
		Global gl = SceneLoader.gl;
		if (gl.RouteNum[user] >= Global.MAX_ROUTE)
			return;
		int idx = 1;
		for (int i = 0; i < gl.RouteNum[user]; i++)
			idx = Mathf.Max(idx, gl.Route[user][i].idx + 1);

		int n = gl.RouteNum[user];
		Global.route r = gl.Route[user][n] = new Global.route();
		gl.RoutePre[user, n] = new Global.route_pre();
		r.idx = idx;
		r.classify = classify;
		r.schedule = schedule;
		r.stop_over = stop_over;
		r.start_turn = gl.TurnNum;
		r.satisfaction = 50;
		r.city[0] = r.airport[0] = city0;
		r.city[1] = r.airport[1] = city1;
		r.plane_idx[0] = p.idx;
		int basic = gl.GetBasicFare(city0, city1, classify);
		float[] class_rate = { 1f, 2.5f, 5f };
		for (int k = 0; k < 3; k++)
		{
			r.fare[k] = r.fare_base[k] = (classify == 1 && k > 0) ? 0 : (int)(basic * class_rate[k]);
			gl.RoutePre[user, n].fare[k] = r.fare[k];
		}
		gl.RoutePre[user, n].schedule = schedule;
		// The second leg keeps the first leg's id on the plane, as the link repairs expect.
		if (stop_over < 2)
			p.route_idx = idx;
		gl.RouteArrayIndex[user, idx] = n;
		gl.RouteNum[user]++;

		foreach (int c in r.city)
		{
			gl.UserAirport[user, c].owned_slot += schedule;
			gl.UserAirport[user, c].used_slot += schedule;
			gl.AirportInfo[c].used_slot += schedule;
		}
	}
}

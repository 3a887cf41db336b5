using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The shared game state on the object tagged "Global": the data tables, every company's state,
/// the preferences, the rules that several screens share, and the sound.
/// </summary>
public class Global : MonoBehaviour {

	/// <summary>
	/// These sizes fix every table DataReInit allocates. With 25 companies, the per-company planes
	/// come to 87,500 objects and the routes to 50,000.
	/// </summary>
	public const int CITY_NUM = 487;
	public const int PLANE_MODEL_NUM = 155;
	public const int COUNTRY_NUM = 165;
	public const int CONTINENT_NUM = 6;
	/// <summary>
	/// This is the player plus the 24 names of CompanyNamePool.
	/// </summary>
	public const int MAX_COMPANY = 25;
	public const int MAX_PLANE = 3500;
	public const int MAX_ROUTE = 2000;
	/// <summary>
	/// This bounds the id-to-slot maps: two int tables of 25 × 40,000 entries each, 8 MB together.
	/// </summary>
	public const int MAX_ID = 40000;
	public const int MAX_NEWS = 1000;

	/// <summary>
	/// These numbers are the values stored in Language and appended to "message_" to name the
	/// message table.
	/// </summary>
	public enum LANGUAGE { ENG = 0, KOR = 1, SPA = 2, GER = 3, CHT = 4, JPN = 5, CHN = 6, RUS = 7 }

	public class city {
		public string name = "";
		public int country;
		public int exist;
		public int selectable;
		public float busi_level_pre, tour_level_pre;
		public float development_rate = 1f;
		public int developing;
		public float busi_level, tour_level;
		public int user_num;
		public float[] location = new float[2];
		public int hotel_price, limousine_price, travel_agency_price;
	}

	public class airport_info {
		public string name = "", code = "";
		public int own, level, airport_style, background_img, runway_num, total_slot, used_slot;
		public int passenger_num, cargo_ton, route_num;
		public int slot_cost, landing_cost, office_cost, counter_cost, lounge_cost, fueltank_cost, mnt_depot_cost, warehouse_cost;
		public int slot_income, office_income, counter_income, lounge_income, storage_income, maintenance_income, fueltank_income, tax_income, total_income;
		public int build_turn, upgrade_turn, upgrade_airport_style, turn, order_status, full_count;
	}

	public class user_airport {
		public int owned_slot, used_slot, counter, office, lounge, fuel_tank, mnt_depot, warehouse;
		public float counter_usage, office_usage;
		public int hotel, limousine, travel_agency, hotel_profit, limousine_profit, travel_agency_profit;
		public int passenger_num, cargo_ton, route_num;
	}

	public class user {
		public int running, level;
		public int[] my_rank = new int[3], my_pre_rank = new int[3];
		public int salary_basis, request_slot_max, order_plane_max, plane_auto_replace;
		/// <summary>
		/// There are 60 entries of history, the same count as TravelerHistory and FuelPriceHistory.
		/// </summary>
		public long[] value_history = new long[60];
		public int[] passenger_history = new int[60], cargo_history = new int[60];
		public long[] cash_history = new long[2];
		public int[] passenger_income = new int[2], cargo_income = new int[2], subbiz_income = new int[2], airport_income = new int[2];
		public int[] personal_exp = new int[2], fuel_exp = new int[2], invest_exp = new int[2], slot_exp = new int[2], office_exp = new int[2];
		public int[] facility_exp = new int[2], maintenance_exp = new int[2], lease_exp = new int[2], tax_exp = new int[2], insurance_exp = new int[2];
		public int[] buyplane_exp = new int[2], sellplane_income = new int[2], depreciation = new int[2];
		public int fuel_exp_save, maintenance_exp_save;
		public long airport_value;
		public int mna, landing_success, landing_trial, company_profit, ai_character;
		public int passenger_num, cargo_ton;
		public int cash_save;
		public float fuel_consumption;
	}

	public class plane {
		public int idx, model, order_status, value, lifetime_left, satisfaction, engine, coating;
		public int[] seat_num = new int[3], seat_pitch = new int[3], seat_classify = new int[3];
		public int route_idx = -1, flight_range;
		public float speed, fuel_efficiency;
		public int sell_price, renovated_turn;

		/// <summary>
		/// MemberwiseClone shares the arrays, so each one is cloned, and the copy's seats can
		/// change without touching the source.
		/// </summary>
		public plane Copy()
		{
			plane p = (plane)MemberwiseClone();
			p.seat_num = (int[])seat_num.Clone();
			p.seat_pitch = (int[])seat_pitch.Clone();
			p.seat_classify = (int[])seat_classify.Clone();
			return p;
		}
	}

	public class route {
		public int idx, classify, schedule, cabin_service;
		public long meal;
		public int service_cost;
		public float service_level;
		public int satisfaction, start_turn, stop_over, favorite;
		public int[] city = new int[2], airport = new int[2];
		/// <summary>
		/// -1 marks an empty plane slot. A route holds up to five planes, as SelectedPlanes does.
		/// </summary>
		public int[] plane_idx = { -1, -1, -1, -1, -1 };
		public int[] fare = new int[3], fare_base = new int[3], occupancy_class = new int[3], total_seat = new int[3], passenger_class = new int[3];
		/// <summary>
		/// There are 13 entries each, the same count as each row of GraphData.
		/// </summary>
		public int[] passenger = new int[13], profit = new int[13];

		public route Copy()
		{
			route r = (route)MemberwiseClone();
			r.city = (int[])city.Clone();
			r.airport = (int[])airport.Clone();
			r.plane_idx = (int[])plane_idx.Clone();
			r.fare = (int[])fare.Clone();
			r.fare_base = (int[])fare_base.Clone();
			r.occupancy_class = (int[])occupancy_class.Clone();
			r.total_seat = (int[])total_seat.Clone();
			r.passenger_class = (int[])passenger_class.Clone();
			r.passenger = (int[])passenger.Clone();
			r.profit = (int[])profit.Clone();
			return r;
		}
	}

	public class route_pre {
		public int[] fare = new int[3];
		public int schedule;

		public route_pre Copy()
		{
			// This builds a new object with its own fare array, so editing the copy leaves the
			// source unchanged.
			return new route_pre { fare = (int[])fare.Clone(), schedule = schedule };
		}
	}

	public class route_sum {
		public int[] company_num = new int[2], schedule_num = new int[2];
	}

	public class news {
		public int msg_index;
		public int[] arg = new int[3];
		public string arg_str = "";
		public int turn;
	}

	public class alarm {
		public int msg_index;
		public int[] arg = new int[3];
		public int turn;
	}

	public class plane_info {
		public string name = "";
		public int price, max_payload, classnum, flight_range;
		public float speed;
		public int time_test, time_production, time_prod_end;
		public float height, wing_span, length;
		public int employee;
	}

	public class game_event {
		public int event_idx, city_idx, start_turn, period;
	}

	// ---- server, colours, sound ----

	/// <summary>The game server's base URL, from GAME_SERVER_URL (this machine's server stand-in).</summary>
	public static string IP = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8284/AT4/";

	/// <summary>
	/// Yellow's values equal the highlight colour set on the language screen's second label.
	/// </summary>
	public Color Gray = new Color(0.6f, 0.6f, 0.6f, 1f);
	public Color Yellow = new Color(1f, 0.84f, 0f, 1f);
	public Color Green = new Color(0.2f, 0.8f, 0.2f, 1f);
	public Color Red = new Color(0.9f, 0.2f, 0.2f, 1f);

	public AudioSource Speaker_Music;
	public AudioSource Speaker_Sound;

	// ---- static data ----

	public city[] City;
	public airport_info[] AirportInfo;
	/// <summary>
	/// Each entry holds a city's selectable value and is reset with the cities in ResetWorld.
	/// </summary>
	public int[] CitySelection = new int[CITY_NUM];
	public string[] CountryName = new string[COUNTRY_NUM];
	public int[] CountryContinent = new int[COUNTRY_NUM];
	public string[] ContinentName = new string[CONTINENT_NUM];
	public plane_info[] PlaneInfo;
	/// <summary>
	/// The pool is filled from rows 1 to 24 of company_name, because row 0 is the player's name.
	/// With MAX_COMPANY 25, that gives one name per other company.
	/// </summary>
	public string[] CompanyNamePool = new string[24];
	/// <summary>
	/// The array stays empty until LanguageDataReInit loads the 300 message slots.
	/// </summary>
	public string[] MessageContent = new string[0];
	public int[] QuestRouteNum = { 3, 5, 10, 20, 30 };
	public int FontSizeOffset;

	// ---- preferences and account ----

	public string UserID = "", Passwd = "";
	public int Language;
	public bool ShowOtherRoute;
	public int ShowCargoRoute;
	public int SoundOn = 1, MusicOn = 1;
	public float SoundVolume = 1f, MusicVolume = 1f;
	public int DistanceUnits, IncrementRoutes;
	public int SavePeriod = 10;
	public int FullVersion;
	public int Credit;

	// ---- session and screen state ----

	public bool IsBackToForeground, IsInAppPurchase, IsRedownload;
	public bool TutorialOn;
	public int TutorialIdx, TutorialDone, TutorialBuyPlaneIdx, TutorialBuyPlanePosIdx;
	public DateTime GameSlotTime;
	public int GameSlotTurnNum, GameSlotLevel;
	public string GameSlotCompanyName = "";
	public int SaveLoad;
	public string PrevSceneName = "";
	public int LogoutReason;
	public int MessageGroup, MessageIndex;
	public string MessageAdd = "";
	public int HelpNum;
	public bool IsAirportSubView, IsAirportView, IsAirportFromMakeRoute, CityInfoOn, IsEndTurn, IsNewQuestComplete, IsNewRoute;
	public bool IsRouteDetailFromGameMain, IsRouteDetailFromPlaneDetail, IsRouteListFromAirport, IsViewCompetitorFromMakeRoute;
	public bool IsPlaneDetailFromSelectPlanes, IsBuyPlaneFromSeatOrUpgrade, IsSeatConfigurationFromPlaneDetail, IsZooming, IsMapView;
	public int CompanyIndex, OtherCompanyIndex, IsCargo;
	public int SelectedCityforAirport, SelectedAirportforAirport, SelectedFacility, SelectedRoute;
	public int SelectedPlaneIndex, SelectedPlaneNum, MakeRouteIdx, AirportBuildCityIdx;
	public int[] SelectedPlanes = new int[5];
	public int[] CityForRoute = new int[3], AirportForRoute = new int[3];
	public int[] ClassCheck = new int[3];
	public int RouteListType, RouteListSortBy, SaveRouteListType, SaveRouteListSortBy, SaveRouteListScrollStartIndex;
	public bool RouteListSortUp, SaveRouteListSortUp;
	public Vector3 SaveRouteListScrollOffSet, SaveSelectPlanesScrollOffset;
	public int SaveSelectPlanesScrollStartIndex;
	public int[] ItemOrder = new int[5000];
	public int ItemOrderIndex, OrderMaxNum;
	public int[,] GraphData = new int[3, 13];
	public int[] SetPlaneAnimationCut = new int[6];

	// ---- the game ----

	public int GameMode, GameLevel, PlayerNum, AIPlayerNum, TotalPlayerNum;
	public int TurnNum, StartTurnNum, EndTurnNum, TimePassing, MinPeriod, StartYear, EndYear, SelectedCityNum;
	public float EconomyGrowth;
	public int EconomyCrisis, CrisisStartTurn, CrisisFallingPeriod, CrisisBottomPeriod;
	public float FuelPrice, FuelPriceGrowth;
	public int FuelCrisis, FuelCrisisStartTurn, FuelCrisisRisingPeriod;
	public float[] TravelerHistory, FuelPriceHistory;
	public int[] DisasterCity;
	public float[] DisasterCityDownRate;
	public game_event[] gameEvent;
	public int CurrentRunningPlaneModelNum;
	public int[] CurrentRunningPlaneModelIdx;

	public string[] CompanyName;
	public long[] CompanyCash, CompanyValue;
	public int[] CompanyLogoIndex;
	public int[,,] CompanyPlaneColor;
	public int[] MainCity;
	public float[,] NameValue;
	public int[,] InvestAdv;
	public float[] ServiceLevel;
	public int[] InvestService;
	public float[] HoldingFuel;
	public int[] AveFuelPrice, SalaryRate, EmployeeRate;
	public int[,] EmployeeSalary, EmployeeNum;
	public int[] PlaneNum, RouteNum;
	public user[] User;
	public user_airport[,] UserAirport;
	public plane[][] Plane;
	public route[][] Route;
	public route_pre[,] RoutePre;
	public route_sum[,] RouteSum;
	public int[,] PlaneArrayIndex, RouteArrayIndex;
	public news[] News;
	public int NewsNum, NewNewsCount;
	public List<alarm> Alarm = new List<alarm>();
	public int AlarmNum;
	public bool IsNewAlarm;
	public int[] QuestComplete;

	void Awake()
	{
		// The first Global is kept across scenes; a later copy (the title loaded again) goes.
		if (SceneLoader.gl != null && SceneLoader.gl != this) {
			// Destroy takes effect only at the end of the frame, so the return keeps the copy from
			// replacing gl and reloading the data.
			Destroy(gameObject);
			return;
		}
		SceneLoader.gl = this;
		// DontDestroyOnLoad keeps only root objects; the Title scene builds Global's object with
		// Root, which has no parent.
		DontDestroyOnLoad(gameObject);
		// LoadData must run before DataReInit, because ResetWorld reads cityRows and airportRows
		// and company 0's name comes from playerName.
		LoadData();
		// Language is read before LanguageDataReInit so the first load uses the saved language, or
		// 0 when none is saved.
		Language = PlayerPrefs.GetInt("CHECK_LANGUAGE", 0);
		LanguageDataReInit();
		DataReInit();
	}

	/// <summary>
	/// The state of a fresh game: every company table allocated and cleared, the cities and
	/// airports back to their data, and the defaults a new game starts from.
	/// </summary>
	public void DataReInit()
	{
		ResetWorld();

		GameMode = 0;
		GameLevel = 0;
		PlayerNum = 1;
		AIPlayerNum = 9;
		// With 1 player and 9 computer players, 10 of the 25 company slots run.
		TotalPlayerNum = PlayerNum + AIPlayerNum;
		StartYear = 1960;
		EndYear = 2020;
		StartTurnNum = TurnNum = 0;
		// There is one turn a month from 1960, so 2020 gives (2020 − 1960) × 12 = 720 turns. The
		// base is the literal 1960, not StartYear.
		EndTurnNum = (EndYear - 1960) * 12;
		TimePassing = 1;
		MinPeriod = 0;
		SelectedCityNum = CITY_NUM;
		EconomyGrowth = 1f;
		EconomyCrisis = FuelCrisis = 0;
		CrisisFallingPeriod = CrisisBottomPeriod = FuelCrisisRisingPeriod = 0;
		FuelPriceGrowth = 1f;
		FuelPrice = 260f;
		CompanyIndex = OtherCompanyIndex = 0;
		TutorialOn = false;
		TutorialIdx = TutorialDone = 0;
		IsBackToForeground = false;

		// Every table is made anew, so a reference kept to the previous game's arrays still sees
		// the old values.
		int n = MAX_COMPANY;
		CompanyName = new string[n];
		CompanyCash = new long[n];
		CompanyValue = new long[n];
		CompanyLogoIndex = new int[n];
		CompanyPlaneColor = new int[n, 8, 3];
		MainCity = new int[n];
		NameValue = new float[n, 6];
		InvestAdv = new int[n, 6];
		ServiceLevel = new float[n];
		InvestService = new int[n];
		HoldingFuel = new float[n];
		AveFuelPrice = new int[n];
		SalaryRate = new int[n];
		EmployeeRate = new int[n];
		EmployeeSalary = new int[n, 5];
		EmployeeNum = new int[n, 6];
		PlaneNum = new int[n];
		RouteNum = new int[n];
		User = new user[n];
		UserAirport = new user_airport[n, CITY_NUM];
		Plane = new plane[n][];
		Route = new route[n][];
		RoutePre = new route_pre[n, MAX_ROUTE];
		// Each map has 25 × 40,000 entries, and -1 below means the id has no slot.
		PlaneArrayIndex = new int[n, MAX_ID];
		RouteArrayIndex = new int[n, MAX_ID];
		for (int i = 0; i < n; i++) {
			CompanyName[i] = "";
			User[i] = new user();
			// Only the first TotalPlayerNum companies, 0 to 9, run in a fresh game.
			User[i].running = i < TotalPlayerNum ? 1 : 0;
			User[i].request_slot_max = 1;
			User[i].order_plane_max = 1;
			SalaryRate[i] = 3;
			EmployeeRate[i] = 3;
			// A negative colour keeps the model's own paint until the company picks one.
			for (int j = 0; j < 8; j++)
				for (int k = 0; k < 3; k++)
					CompanyPlaneColor[i, j, k] = -1;
			for (int j = 0; j < CITY_NUM; j++)
				UserAirport[i, j] = new user_airport();
			Plane[i] = new plane[MAX_PLANE];
			for (int j = 0; j < MAX_PLANE; j++)
				Plane[i][j] = new plane();
			Route[i] = new route[MAX_ROUTE];
			for (int j = 0; j < MAX_ROUTE; j++) {
				Route[i][j] = new route();
				RoutePre[i, j] = new route_pre();
			}
			for (int j = 0; j < MAX_ID; j++) {
				PlaneArrayIndex[i, j] = -1;
				RouteArrayIndex[i, j] = -1;
			}
		}
		// Company 0 is the player, with logo 0 and the first name in the company_name table, or ""
		// when the table is missing.
		CompanyLogoIndex[0] = 0;
		CompanyName[0] = playerName;

		// There is one entry per ordered pair of cities, 487 × 487 = 237,169 objects.
		RouteSum = new route_sum[CITY_NUM, CITY_NUM];
		for (int i = 0; i < CITY_NUM; i++)
			for (int j = 0; j < CITY_NUM; j++)
				RouteSum[i, j] = new route_sum();

		TravelerHistory = new float[60];
		FuelPriceHistory = new float[60];
		// -1 means no disaster city. There are two entries, each with its own down rate.
		DisasterCity = new int[] { -1, -1 };
		DisasterCityDownRate = new float[2];
		gameEvent = new game_event[100];
		for (int i = 0; i < gameEvent.Length; i++)
			gameEvent[i] = new game_event();
		CurrentRunningPlaneModelIdx = new int[PLANE_MODEL_NUM];
		CurrentRunningPlaneModelNum = 0;
		News = new news[MAX_NEWS];
		for (int i = 0; i < MAX_NEWS; i++)
			News[i] = new news();
		NewsNum = NewNewsCount = 0;
		Alarm = new List<alarm>();
		AlarmNum = 0;
		IsNewAlarm = false;
		QuestComplete = new int[10];
	}

	/// <summary>Reloads the texts that depend on the language: the message-box texts.</summary>
	public void LanguageDataReInit()
	{
		MessageContent = LoadMessages(Language);
	}

	// ---- data tables (src/Resources/Data) ----

	static List<string[]> ReadTable(string name)
	{
		var rows = new List<string[]>();
		TextAsset t = Resources.Load<TextAsset>("Data/" + name);
		// A missing table gives an empty list, and every caller then falls back to empty names and
		// zeros.
		if (t == null)
			return rows;
		foreach (string line in t.text.Split('\n')) {
			// Trimming the '\r' of Windows line ends lets the last field parse.
			string l = line.TrimEnd('\r');
			// Blank and "#" lines are dropped, so row numbers count data lines only: the i-th data
			// line becomes entry i.
			if (l.Length == 0 || l.StartsWith("#"))
				continue;
			rows.Add(l.Split('\t'));
		}
		return rows;
	}

	/// <summary>
	/// Invariant culture makes "1.5" parse the same on any device locale; a malformed field throws.
	/// </summary>
	static int I(string s) { return int.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }
	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	List<string[]> cityRows, airportRows;
	string playerName = "";

	void LoadData()
	{
		cityRows = ReadTable("city");
		airportRows = ReadTable("airport");
		List<string[]> rows = ReadTable("country");
		// With fewer rows than COUNTRY_NUM, the rest get "" and continent 0, and extra rows are
		// ignored. Every row needs at least two fields.
		for (int i = 0; i < COUNTRY_NUM; i++) {
			CountryName[i] = i < rows.Count ? rows[i][0] : "";
			CountryContinent[i] = i < rows.Count ? I(rows[i][1]) : 0;
		}
		rows = ReadTable("continent");
		for (int i = 0; i < CONTINENT_NUM; i++)
			ContinentName[i] = i < rows.Count ? rows[i][0] : "";
		rows = ReadTable("company_name");
		playerName = rows.Count > 0 ? rows[0][0] : "";
		// For example, rows[1] fills CompanyNamePool[0] and rows[24] fills [23], and missing rows
		// give "".
		for (int i = 0; i < CompanyNamePool.Length; i++)
			CompanyNamePool[i] = i + 1 < rows.Count ? rows[i + 1][0] : "";
		rows = ReadTable("plane_info");
		PlaneInfo = new plane_info[PLANE_MODEL_NUM];
		for (int i = 0; i < PLANE_MODEL_NUM; i++) {
			plane_info p = PlaneInfo[i] = new plane_info();
			// A model without a data row keeps its defaults: an empty name, price 0 and speed 0.
			if (i >= rows.Count)
				continue;
			string[] r = rows[i];
			p.name = r[0];
			p.price = I(r[1]);
			p.max_payload = I(r[2]);
			p.classnum = I(r[3]);
			p.flight_range = I(r[4]);
			p.speed = F(r[5]);
			p.time_test = I(r[6]);
			p.time_production = I(r[7]);
			p.time_prod_end = I(r[8]);
			p.height = F(r[9]);
			p.wing_span = F(r[10]);
			p.length = F(r[11]);
			p.employee = I(r[12]);
		}
	}

	/// <summary>Cities and airports back to their data (a game changes their levels, owners and slots).</summary>
	void ResetWorld()
	{
		// New city and airport objects are made for each game, so a city held from the last game
		// keeps its old levels.
		City = new city[CITY_NUM];
		AirportInfo = new airport_info[CITY_NUM];
		for (int i = 0; i < CITY_NUM; i++) {
			city c = City[i] = new city();
			airport_info a = AirportInfo[i] = new airport_info();
			CitySelection[i] = 0;
			if (i < cityRows.Count) {
				string[] r = cityRows[i];
				c.name = r[0];
				c.country = I(r[1]);
				// location[1] is the latitude and location[0] the longitude, in radians, as the
				// distance formula reads them.
				c.location[1] = F(r[2]) * Mathf.Deg2Rad;
				c.location[0] = F(r[3]) * Mathf.Deg2Rad;
				c.busi_level_pre = c.busi_level = F(r[4]);
				c.tour_level_pre = c.tour_level = F(r[5]);
				c.exist = I(r[6]);
				CitySelection[i] = c.selectable = I(r[7]);
				c.hotel_price = I(r[8]);
				c.limousine_price = I(r[9]);
				c.travel_agency_price = I(r[10]);
			}
			if (i < airportRows.Count) {
				string[] r = airportRows[i];
				a.name = r[0];
				a.code = r[1];
				a.level = I(r[2]);
				a.airport_style = I(r[3]);
				a.background_img = I(r[4]);
			}
		}
	}

	/// <summary>The message-box texts of a language, by message number: the Lang table
	/// language/message_L (English where the language has none).</summary>
	public static string[] LoadMessages(int language)
	{
		// There are 300 slots, so message numbers from 300 up are never loaded.
		var texts = new string[300];
		// This falls back to table 0 when message_<language> is missing.
		int table = Resources.Load<TextAsset>("language/message_" + language) != null ? language : 0;
		var lang = new Etc.Classes.Lang.Lang("language", "message_" + table);
		for (int i = 0; i < texts.Length; i++) {
			string text = lang.getString(i.ToString());
			// A text equal to its own number counts as missing and is stored as null.
			texts[i] = text == i.ToString() ? null : text;
		}
		return texts;
	}

	// ---- rules ----

	/// <summary>Great-circle distance in km between two cities, by the same formula as the tutorial's.</summary>
	public int GetDistance(int idx0, int idx1)
	{
		// Going by the indices, latDiff is half the longitude difference and longDiff half the
		// latitude difference. With the cosines of the two latitudes, this is the haversine
		// formula.
		float latDiff = Mathf.Abs(City[idx0].location[0] - City[idx1].location[0]) / 2;
		float longDiff = Mathf.Abs(City[idx0].location[1] - City[idx1].location[1]) / 2;
		float temp = Mathf.Pow(Mathf.Sin(longDiff), 2) + Mathf.Cos(City[idx0].location[1])
			* Mathf.Cos(City[idx1].location[1]) * Mathf.Pow(Mathf.Sin(latDiff), 2);
		// 12756 is twice an earth radius of 6,378 km. For example, two cities on the equator 90°
		// of longitude apart give temp 0.5 and asin(√0.5) = π/4, so 10,018 km. The result is
		// truncated.
		return (int)(12756 * Mathf.Asin(Mathf.Pow(temp, 0.5f)));
	}

	public int Kilometers2Miles(int km)
	{
		// The result is truncated, so 100 km gives 62 miles.
		return (int)(km * 0.6213712f);
	}

	/// <summary>Minutes in the air at speed km/h, plus half an hour on the ground. The new-route
	/// screens pass a block-time factor (0.8) instead of a plane's speed: a factor of 1,000 km/h.</summary>
	public int GetFlightTime(int city0, int city1, float speed)
	{
		// A speed of zero or less gives 0, which MaxSchedule turns into 0 flights.
		if (speed <= 0f)
			return 0;
		// A value below 10 is treated as a factor, so 0.8 becomes 800 km/h; a real plane speed
		// must be 10 or more.
		if (speed < 10f)
			speed *= 1000f;
		// For example, 4,000 km at 800 km/h is 300 minutes in the air, plus 30 gives 330.
		return (int)(GetDistance(city0, city1) / speed * 60f) + 30;
	}

	/// <summary>
	/// Round trips one plane can fly on the leg in a week (a schedule is flights a week; a month
	/// counts four), with 18 flying hours a day.
	/// </summary>
	public int GetMaxSchedule(int city0, int city1, float speed)
	{
		return MaxSchedule(GetFlightTime(city0, city1, speed));
	}

	/// <summary>The same for a route with a stop: both legs are flown each way.</summary>
	public int GetMaxScheduleStopOver(int city0, int city1, int city2, float speed)
	{
		// The two legs add: 200 and 250 minutes give a 900-minute round trip, so 7,560 / 900 = 8
		// flights.
		return MaxSchedule(GetFlightTime(city0, city1, speed) + GetFlightTime(city1, city2, speed));
	}

	static int MaxSchedule(int minutes)
	{
		if (minutes <= 0)
			return 0;
		// 7 × 18 × 60 = 7,560 flying minutes a week, divided by the round trip of twice the
		// minutes. For example, 330 minutes a leg gives 7,560 / 660 = 11, and a leg too long for
		// one round trip still gets 1.
		return Mathf.Max(1, 7 * 18 * 60 / (minutes * 2));
	}

	/// <summary>The guide economy fare (classify 0), or the cargo fare per ton (classify 1), in dollars.</summary>
	public int GetBasicFare(int city0, int city1, int classify)
	{
		int km = GetDistance(city0, city1);
		// For example, 1,200 km gives a cargo fare of 20 + 120 = 140 and an economy fare of 30 +
		// 100 = 130, and integer division drops any remainder. Any classify other than 1 gets the
		// economy fare.
		if (classify == 1)
			return 20 + km / 10;
		return 30 + km / 12;
	}

	public int getPlaneArrayIndex(int company, int plane_idx)
	{
		// An id outside 0 to MAX_ID − 1 gives -1, the same as an unused id. company is not checked
		// and must be 0 to 24.
		if (plane_idx < 0 || plane_idx >= MAX_ID)
			return -1;
		return PlaneArrayIndex[company, plane_idx];
	}

	public int getRouteArrayIndex(int company, int route_idx)
	{
		if (route_idx < 0 || route_idx >= MAX_ID)
			return -1;
		return RouteArrayIndex[company, route_idx];
	}

	public void CopyPlaneData(int company, int dst, int src)
	{
		// dst gets a new object, so anything that held the old dst object keeps its old values.
		Plane[company][dst] = Plane[company][src].Copy();
	}

	public void CopyRouteData(int company, int dst, int src)
	{
		Route[company][dst] = Route[company][src].Copy();
	}

	public void CopyRoutePreData(int company, int dst, int src)
	{
		RoutePre[company, dst] = RoutePre[company, src].Copy();
	}

	public void CopyMnAPlaneData(int dst_company, int src_company, int dst, int src)
	{
		Plane[dst_company][dst] = Plane[src_company][src].Copy();
	}

	public void CopyMnARouteData(int dst_company, int src_company, int dst, int src)
	{
		Route[dst_company][dst] = Route[src_company][src].Copy();
		// The route and its previous fares move together into the same slot.
		RoutePre[dst_company, dst] = RoutePre[src_company, src].Copy();
	}

	// ---- sound ----

	void PlaySound(string clip)
	{
		// Sound plays only when SoundOn is 1, and the clip is loaded from Resources on every call.
		if (SoundOn == 1 && Speaker_Sound != null)
			Speaker_Sound.PlayOneShot(Resources.Load<AudioClip>("Sound/" + clip), SoundVolume);
	}

	public void PlaySound_ClickButton() { PlaySound("click_button"); }
	public void PlaySound_ClosingPage() { PlaySound("closing_page"); }
	public void PlaySound_OpeningPage() { PlaySound("opening_page"); }
	public void PlaySound_OpeningSubMenu() { PlaySound("opening_sub_menu"); }
	public void PlaySound_LoginNewUser() { PlaySound("login_new_user"); }
	public void PlaySound_ErrorMessage() { PlaySound("error_message"); }
	public void PlaySound_NoticeMessage() { PlaySound("notice_message"); }
	public void PlaySound_YesNoQuestion() { PlaySound("yes_no_question"); }
	public void PlaySound_BackButton() { PlaySound("back_button"); }
	public void PlaySound_NextButton() { PlaySound("next_button"); }
	public void PlaySound_HelpButton() { PlaySound("help_button"); }
	public void PlaySound_PlusMinus() { PlaySound("plus_minus"); }
	public void PlaySound_SortingButton() { PlaySound("sorting_button"); }
	public void PlaySound_SelectCity() { PlaySound("select_city"); }
	public void PlaySound_OptionMenu() { PlaySound("option_menu"); }
	public void PlaySound_CreditPurchase() { PlaySound("credit_purchase"); }

	public void PlayMusic()
	{
		if (MusicOn != 1 || Speaker_Music == null)
			return;
		// The title music is loaded only when no clip is set, so a clip set elsewhere plays in its
		// place.
		if (Speaker_Music.clip == null)
			Speaker_Music.clip = Resources.Load<AudioClip>("Sound/title_music");
		Speaker_Music.loop = true;
		Speaker_Music.volume = MusicVolume;
		Speaker_Music.Play();
	}

	public void PauseMusic()
	{
		if (Speaker_Music != null)
			Speaker_Music.Pause();
	}
}

/*
 * Persistent game controller. Awake keeps only the first instance across scene loads, and Start
 * registers it as SceneLoader.game_mgr and loads saved settings into Global.
 * NextFromRegisterCompanyVC calls SetStartValue, which seeds companies, home cities, names, logos,
 * colours, cities, demand, fuel and airports. It then shows a loading view and runs TimePass,
 * which advances turns through TurnOverMgr and finally loads GameMain with Airport added. Pausing
 * in the game scenes saves to slot 6, and logOut clears data and returns to Title.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Threading;
using System.Diagnostics;
using Android_API;
using FullVersion;

public class GameManager : BaseObject {

	/// <summary>
	/// Static, so it counts instances over the whole run; only the first gets index 0.
	/// </summary>
	private static int count;

	public GameObject prefabLoadingVC;

	private GameObject loading_vc;
	private GameObject connecting_vc;

	private GameObject GameMainCanvas;

	private int index;

	Thread test = null;
	bool timepass_done = false;
	bool timepass_running = false;
	Stopwatch st;

	protected override void Awake()
	{
		index = count;
		count++;
		// Later copies, for example from reloading the scene that holds this object, destroy
		// themselves so only the first survives.
		if (index == 0) {
			DontDestroyOnLoad (gameObject);
		} 
		else {
			Destroy (gameObject);
		}

		// Still runs on a doomed copy, since Destroy takes effect at the end of the frame.
		base.Awake ();
	}

	// Use this for initialization
	void Start () {
		SceneLoader.game_mgr = this;
		Application.targetFrameRate = 30;

		gl.UserID = PlayerPrefs.GetString( "CHECK_USER_ID" );
		gl.Passwd = PlayerPrefs.GetString( "CHECK_USER_PW" );
		gl.Language = PlayerPrefs.GetInt( "CHECK_LANGUAGE", 0 );

		int other = 0;
		// Devices reporting under 520 MB default to hiding other routes and to cargo-route setting
		// 2, others to showing them and 0; saved values override both defaults.
		if (SystemInfo.systemMemorySize < 520) {
			other = PlayerPrefs.GetInt( "SHOW_OTHER_ROUTE", 0 );
		} else {
			other = PlayerPrefs.GetInt( "SHOW_OTHER_ROUTE", 1 );
		}
		if (other == 0) {
			gl.ShowOtherRoute = false;
		} else {
			gl.ShowOtherRoute = true;
		}
		if (SystemInfo.systemMemorySize < 520) {
			gl.ShowCargoRoute = PlayerPrefs.GetInt( "SHOW_CARGO_ROUTE", 2 );
		} else {
			gl.ShowCargoRoute = PlayerPrefs.GetInt( "SHOW_CARGO_ROUTE", 0 );
		}

		gl.SoundOn = PlayerPrefs.GetInt( "SOUND_ON", 1 );
		gl.SoundVolume = PlayerPrefs.GetFloat( "SOUND_VOLUME", 1f );
		gl.MusicOn = PlayerPrefs.GetInt( "MUSIC_ON", 1 );
		gl.MusicVolume = PlayerPrefs.GetFloat( "MUSIC_VOLUME", 1f );
		gl.DistanceUnits = PlayerPrefs.GetInt( "DISTANCE_UNITS" );
		gl.IncrementRoutes = PlayerPrefs.GetInt( "INCREMENT_ROUTES" );

		// Added to this persistent object, so these components survive scene loads too.
		gameObject.AddComponent<AndroidAPIManager>();
		gameObject.AddComponent<FullVerMgr>();

	}
	
	// Update is called once per frame
	void Update () {

		// The && keeps test from being read unless timepass_running is set; the flag is cleared
		// before NextTimePass so that call happens once.
		if (timepass_running && !test.IsAlive) {
			timepass_running = false;
			NextTimePass();
		}

	}

	private void OnApplicationPause(bool pause)
	{
		if (pause) {
			// Slot 6 is saved once per trip to the background, since IsBackToForeground blocks
			// repeats; no save is made while IsInAppPurchase is set.
			if (SceneManager.GetActiveScene ().name.Equals ("GameMain") || SceneManager.GetActiveScene ().name.Equals ("LandingSimulator")) {
				if (!gl.IsBackToForeground && !gl.IsInAppPurchase) {
					gl.IsBackToForeground = true;
					TextFileMgr.SaveGameSlot( 6 );
				}
			}
		}
		// A pause while the thread still runs aborts it and logs out.
		if (timepass_running && test.IsAlive) {
			timepass_running = false;
			UnityEngine.Debug.Log ( "Exit, on Timepassing" );
			test.Abort ();
			logOut ();
		}
	}

	private void OnLevelWasLoaded( int level )
	{
		// Other scenes leave the previous reference; updateGameMainCanvas checks it against null
		// before use.
		if (SceneManager.GetActiveScene ().name.Equals ("GameMain"))
		{
			GameMainCanvas = GameObject.FindGameObjectWithTag ("GameMainCanvas");
		}
	}

	/// <summary>
	/// City growth scales with the turn count up to a 40% cap; at turn 240 it is 0.18, and from
	/// about turn 534 it stays at 0.4. A new game grows the cities' levels by it once, and each
	/// month by its change, so a level at a turn is the same however the game got there.
	/// </summary>
	public static float CityGrowthRate(int turn)
	{
		float rateVal = (turn/120f) * (0.09f);
		if ( rateVal > 0.40f) {
			rateVal = 0.4f;
		}
		return rateVal;
	}

	/// <summary>
	/// Builds a new game's opening state in gl; home cities must exist before airports get slots,
	/// and everything precedes the rank update and TimePass.
	/// </summary>
	private void SetStartValue()
	{
		int i, j;
		// Marks which of the 24 pool names are taken; this local hides the index field.
		int[] index = new int[24];
		int max_num;

		for (i = 0; i < 24; i++) {
			index [i] = 0;
		}

		gl.TutorialOn = true;

		// GameMode 1 sets only AI cash, to 888888888. Otherwise players get that and AI gets a
		// random start in steps of 10,000: 400,000-440,000, 600,000-680,000 or 1,000,000-1,110,000
		// for levels 0, 1, 2.
		if (gl.GameMode == 1) {
			for (i = gl.PlayerNum; i < gl.PlayerNum + gl.AIPlayerNum; i++) {
				int ir = UnityEngine.Random.Range (0, 5);
				gl.CompanyCash [i] = 888888888L;
				gl.CompanyValue [i] = gl.CompanyCash [i];
			}
		} else {
			if (gl.GameLevel == 0) {
				for (i = 0; i < gl.PlayerNum; i++) {
					gl.CompanyCash [i] = 888888888L;
					gl.CompanyValue [i] = gl.CompanyCash [i];
				}
				for (i = gl.PlayerNum; i < gl.PlayerNum + gl.AIPlayerNum; i++) {
					int ir = UnityEngine.Random.Range (0, 5);
					gl.CompanyCash [i] = 400000 + (ir * 10000);
					gl.CompanyValue [i] = gl.CompanyCash [i];
				}
			} else if (gl.GameLevel == 1) {
				for (i = 0; i < gl.PlayerNum; i++) {
					gl.CompanyCash [i] = 888888888L;
					gl.CompanyValue [i] = gl.CompanyCash [i];
				}
				for (i = gl.PlayerNum; i < gl.PlayerNum + gl.AIPlayerNum; i++) {
					int ir = UnityEngine.Random.Range (0, 9);
					gl.CompanyCash [i] = 600000 + (ir * 10000);
					gl.CompanyValue [i] = gl.CompanyCash [i];
				}
			} else if (gl.GameLevel == 2) {
				for (i = 0; i < gl.PlayerNum; i++) {
					gl.CompanyCash [i] = 888888888L;
					gl.CompanyValue [i] = gl.CompanyCash [i];
				}
				for (i = gl.PlayerNum; i < gl.PlayerNum + gl.AIPlayerNum; i++) {
					int ir = UnityEngine.Random.Range (0, 12);
					gl.CompanyCash [i] = 1000000 + (ir * 10000);
					gl.CompanyValue [i] = gl.CompanyCash [i];
				}
			}
		}

		// AI companies start at service 20 and name value 10 in all six slots; players get 40/30,
		// 30/20 or 20/10 by level.
		for (i = gl.PlayerNum; i < gl.TotalPlayerNum; i++) {
			gl.ServiceLevel[i] = 20;
			for (j = 0; j < 6; j++) {
				gl.NameValue [i, j] = 10;
			}
		}

		for (i = 0; i < gl.PlayerNum; i++) {
			if (gl.GameLevel == 0) {
				gl.ServiceLevel [i] = 40;
				for (j = 0; j < 6; j++) {
					gl.NameValue [i, j] = 30;
				}
			} else if (gl.GameLevel == 1) {
				gl.ServiceLevel [i] = 30;
				for (j = 0; j < 6; j++) {
					gl.NameValue [i, j] = 20;
				}
			} else if (gl.GameLevel == 2) {
				gl.ServiceLevel [i] = 20;
				for (j = 0; j < 6; j++) {
					gl.NameValue [i, j] = 10;
				}
			}
		}

		max_num = 400;
		if (gl.GameLevel == 1) {
			max_num = 500;
		} else if (gl.GameLevel == 2) {
			max_num = 600;
		}

		// Each AI walks the cities in a ring from a random start and takes the first selected,
		// existing city that no earlier company (players included) holds and whose tour plus
		// business level reaches max_num. Each lap without a match lowers max_num by 50, so
		// starting at 600, two failed laps leave 500. If nothing matches in 3896 steps, MainCity
		// keeps its prior value.
		for (i = gl.PlayerNum; i < (gl.PlayerNum + gl.AIPlayerNum); i++) {
			int ir = UnityEngine.Random.Range (0, Global.CITY_NUM); 
			for (j = 0; j < 3896; j++) {
				int k, exist;

				exist = 0;
				for (k = 0; k < i; k++) {
					if (gl.MainCity [k] == ir) {
						exist = 1;
					}
				}

				if (exist == 0 && gl.CitySelection[ir] == 1 && gl.City[ir].exist == 1 && (gl.City[ir].tour_level + gl.City[ir].busi_level) >= max_num) {
					gl.MainCity [i] = ir;
					break;
				} else if (j % Global.CITY_NUM == (Global.CITY_NUM - 1)) {
					max_num -= 50;
				}

				ir = (ir + 1) % Global.CITY_NUM;
			}
		}

		// Each AI takes the first unused pool name at or after a random position, wrapping at 24;
		// if all are taken its name is left unchanged.
		for (i = gl.PlayerNum; i < gl.TotalPlayerNum; i++) {
			int ir = UnityEngine.Random.Range (0, 24); // 0 ~ 23
			for (j = 0; j < 24; j++) {
				if (index [ir] == 0) {
					gl.CompanyName [i] = gl.CompanyNamePool [ir];
					index [ir] = 1;
					break;	
				}
				ir = (ir + 1) % 24;
			}
		}

		// Draws logos from 0-199 until one differs from every earlier company's, at most 800
		// draws.
		for(i = gl.PlayerNum; i < gl.TotalPlayerNum; i++){
			for (j = 0; j < 800; j++) {
				int k, exist;

				exist = 0;
				int ir = UnityEngine.Random.Range (0, 200);
				for (k = 0; k < i; k++) {
					if (gl.CompanyLogoIndex [k] == ir) {
						exist = 1;
					}
				}
				if (exist == 0) {
					gl.CompanyLogoIndex [i] = ir;
					break;
				}
			}
			// One draw in three gives ai_character 0, the others 1.
			int ir1 = UnityEngine.Random.Range (0, 3);
			if (ir1 == 0) {
				gl.User [i].ai_character = 0;
			} else {
				gl.User [i].ai_character = 1;
			}
		}


		for (i = 0; i < gl.TotalPlayerNum; i++) {
			for (j = 0; j < 2; j++) {
				gl.User [i].value_history [j] = gl.CompanyValue [i];
				gl.User [i].cash_history [j] = gl.CompanyCash [i];
			}
		}

		for(i=gl.PlayerNum;i<gl.TotalPlayerNum;i++)
		{
			for(j= 0;j<8;j++)
			{
				// The int Range excludes its upper bound, so each channel is 0-254.
				gl.CompanyPlaneColor[i, j, 0] = UnityEngine.Random.Range(0, 255);
				gl.CompanyPlaneColor[i, j, 1] = UnityEngine.Random.Range(0, 255);
				gl.CompanyPlaneColor[i, j, 2] = UnityEngine.Random.Range(0, 255);
			}
		}

		for (i = 0; i < gl.TotalPlayerNum; i++)
		{
			// Home airports get 20 owned slots, a counter and an office; the slots count against
			// used_slot, so two companies sharing a home add 40.
			gl.UserAirport[i, gl.MainCity[i]].owned_slot = 20;
			gl.AirportInfo[gl.MainCity[i]].used_slot += 20;
			gl.UserAirport[i, gl.MainCity[i]].counter = 1;
			gl.UserAirport[i, gl.MainCity[i]].office = 1;
		}


		// Replays the elapsed turns: every third turn makes one more city exist and every tenth
		// fully develops one. Turn 0 counts for both, so TurnNum 30 adds up to 10 cities and
		// develops up to 3.
		for (i = 0; i < gl.TurnNum; i++) {
			if (i % 3 == 0) {	// 3턴 마다
				int ir = UnityEngine.Random.Range (0, Global.CITY_NUM);
				for (j = 0; j < Global.CITY_NUM; j++) {
				    if (gl.City[ir].exist == 0) {
						gl.City[ir].exist = 1;
						break;
					} 
					ir = (ir + 1) % Global.CITY_NUM;
				} 
			}

			if (i % 10 == 0) { //	10턴 마다
				int ir = UnityEngine.Random.Range (0, Global.CITY_NUM);
				for (j = 0; j < Global.CITY_NUM; j++) {
					if (gl.City [ir].development_rate < 1f) {
						gl.City [ir].development_rate = 1f;
						break;
					} 
					ir = (ir + 1) % Global.CITY_NUM;
				} 

			}
		}

		// At TurnNum 240 the rate is 0.18, so a _pre level of 100 becomes 118, and with
		// development_rate 0.5 the live level becomes 59.
		float rateVal = CityGrowthRate(gl.TurnNum);

		for (i = 0; i < Global.CITY_NUM; i++)
		{
			gl.City[i].busi_level_pre = gl.City[i].busi_level_pre * ( 1 + rateVal );
			gl.City[i].tour_level_pre = gl.City[i].tour_level_pre * ( 1 + rateVal );
			gl.City[i].busi_level = gl.City[i].busi_level_pre * (gl.City[i].development_rate);
			gl.City[i].tour_level = gl.City[i].tour_level_pre * (gl.City[i].development_rate);
		}

		int ix;

		// 수요값 새로운 계산식
		gl.TravelerHistory [0] = 0;
		for (ix = 0; ix < Global.CITY_NUM; ix++) {
			// A city at combined level 100 adds 100^1.4, about 631.
			gl.TravelerHistory [0] += Mathf.Pow( (gl.City [ix].busi_level+gl.City[ix].tour_level), 1.4f);

		}

		gl.TravelerHistory [0] = gl.TravelerHistory [1] = gl.TravelerHistory [0] / Global.CITY_NUM;


		// Fuel starts at 260 plus 0.6 per turn, so 332 at turn 120; both crisis start turns are
		// set 20 turns back.
		gl.FuelPrice = gl.FuelPriceHistory [0] = gl.FuelPriceHistory [1] = 260 + (gl.TurnNum * 0.6f );
		gl.FuelCrisisStartTurn = gl.TurnNum-20;
		gl.CrisisStartTurn = gl.TurnNum-20;

		// Ranks are computed now so my_pre_rank can start as a copy of all three rank slots.
		User.UpdateUserRank ();
		for (i = 0; i < gl.TotalPlayerNum; i++) {
			for (j = 0; j < 3; j++) {
				gl.User[i].my_pre_rank [j] = gl.User [i].my_rank [j];
			}
		}

		for (i = 0; i < gl.TotalPlayerNum; i++) {
			gl.User [i].level = 1;
		}

		for (i = 0; i < Global.CITY_NUM; i++) {
			if (gl.CitySelection [i] == 1 && gl.AirportInfo [i].level >= 0) {
				// Slots are floor((level+1)^1.2 * 2) * 100, so level 3 gives floor(10.56) * 100 =
				// 1000; level 7 is fixed at 2600 and negative levels are skipped.
				gl.AirportInfo [i].total_slot = (int)(Mathf.Pow( (float)(gl.AirportInfo [i].level+1), 1.2f) * 2) * 100;
				if (gl.AirportInfo [i].level == 7) {
					gl.AirportInfo[i].total_slot = 2600;
				}
			}
		}

		// 공항 runway, slot const reflection func
		for(i = 0; i < Global.CITY_NUM; i++)
		{
			if (gl.CitySelection [i] == 1 && gl.AirportInfo [i].level >= 0) {
				// Integer division gives 1 runway for levels 0-1, 2 for levels 2-3 and 3 from
				// level 4 up.
				gl.AirportInfo[i].runway_num = ((gl.AirportInfo [i].level+2) / 2);
				if (gl.AirportInfo[i].runway_num > 3) {
					gl.AirportInfo[i].runway_num = 3;
				}
			}
		}


		for (i = 0; i < Global.CITY_NUM; i++) {
			SetAirportCost(i);
		}

		gl.User[0].landing_trial = 1;

		// The loading view opens before the coroutine starts, and TimePass closes it when the
		// turns are done.
		loadLoadingVC();
		st = Stopwatch.StartNew ();

		StartCoroutine( "TimePass" );
	}

	/// <summary>An airport's monthly slot, counter, office and facility costs by its level.</summary>
	public static void SetAirportCost(int i)
	{
		// Static, so it reads SceneLoader.gl rather than the inherited field.
		Global gl = SceneLoader.gl;
		if (gl.CitySelection [i] == 1) {
			// res is the level capped at 6; negative levels pass through unchanged.
			int res = 6;
			if (gl.AirportInfo [i].level < 7) {
				res = gl.AirportInfo [i].level;
			}

			// Unowned airports take costs from res; level 2 gives slot 4, office 52, counter 36,
			// lounge 336 and warehouse 37, and turn is reset.
			if (gl.AirportInfo [i].level >= -2 && gl.AirportInfo [i].own == 0) {
				gl.AirportInfo [i].slot_cost = res + 2;
				gl.AirportInfo [i].office_cost = (res + 2) * 13;
				gl.AirportInfo [i].counter_cost = (res + 2) * 9;
				gl.AirportInfo [i].lounge_cost =  (res + 12) * 8 * 3;
				gl.AirportInfo [i].warehouse_cost = (int)((res + 3) * 7.5);
				gl.AirportInfo [i].turn = 0;
			}

			if( gl.AirportInfo [i].level >= -2 )
			{
				// Set for owned airports too; level 2 gives fuel tank 74 and depot 315.
				gl.AirportInfo [i].fueltank_cost = (res + 35) * 2;
				gl.AirportInfo [i].mnt_depot_cost = (int)((res + 40) * 2.5 * 3);
			}
			if (gl.AirportInfo [i].own > 0) {
				// The fixed values equal the res 3 formula results, and the caps below equal the
				// res 6 results (8, 104, 72, 432, 67).
				if (gl.AirportInfo [i].level == -1 || gl.AirportInfo [i].level == -2) {
					gl.AirportInfo[i].slot_cost = 5;
					gl.AirportInfo [i].office_cost = 65;
					gl.AirportInfo [i].counter_cost = 45;
					gl.AirportInfo [i].lounge_cost = 360;
					gl.AirportInfo [i].warehouse_cost = 45;
				} else {
					if (gl.AirportInfo[i].slot_cost > 8)
					{
						gl.AirportInfo [i].slot_cost = 8;
					}
					if (gl.AirportInfo [i].office_cost > 104) {
						gl.AirportInfo [i].office_cost = 104;
					}
					if (gl.AirportInfo [i].counter_cost > 72) {
						gl.AirportInfo [i].counter_cost = 72;
					}
					if (gl.AirportInfo [i].lounge_cost > 432) {
						gl.AirportInfo [i].lounge_cost = 432;
					}
					if (gl.AirportInfo [i].warehouse_cost > 67) {
						gl.AirportInfo [i].warehouse_cost = 67;
					}
				}
			}
		}
	}

	void NextTimePass()
	{
		string timeString = "TimePass Time : ";

		closeLoadingVC ();

		SceneManager.LoadScene ("GameMain");
		SceneManager.LoadScene("Airport", LoadSceneMode.Additive );
	}

	IEnumerator TimePass()
	{
		// Runs one turn per frame until TimePassing * 12 turns past StartTurnNum;
		// WaitForSeconds(0) yields a frame so the loading view can draw.
		while (gl.TurnNum < gl.StartTurnNum + gl.TimePassing * 12) {

			yield return new WaitForSeconds (0f);

			TurnOverMgr.TurnOver(1);
		}

		closeLoadingVC ();

		// GameMain replaces the current scene, then Airport is added over it.
		SceneManager.LoadScene ("GameMain");
		SceneManager.LoadScene("Airport", LoadSceneMode.Additive );
	}

	public void logOut()
	{
		StartCoroutine (Exit ());
	}
	
	IEnumerator Exit()
	{
		// Data is cleared before Title loads; the load is polled every 0.01 s until done.
		gl.DataReInit ();

		AsyncOperation sync_oper = SceneManager.LoadSceneAsync ("Title");
		while (!sync_oper.isDone) {
			yield return new WaitForSeconds (0.01f);
		}
	}

	void showLogoutMessage()
	{
		// Reasons other than 0, 1 and 2 show no message.
		if (gl.LogoutReason == 0 ) {
			showMessageBox (3, 14);
		} else if( gl.LogoutReason == 1 ) {
			showMessageBox( 2, 75 );
		} else if( gl.LogoutReason == 2 ) {
			showMessageBox( 2, 196 );
		}
	}

	public void NextFromRegisterCompanyVC()
	{
		gl.IsRedownload = false;

		SetStartValue ();
	}

	private void updateGameMainCanvas( string func_name )
	{
		// Sends nothing before a GameMain canvas is found; a missing handler is ignored.
		if (GameMainCanvas != null) {
			GameMainCanvas.SendMessage (func_name, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected override void closeMessageYes()
	{
		base.closeMessageYes ();
	}

	void loadConnectingVC()
	{
		// Created at most once; closeConnectingVC destroys and clears it so it can be loaded
		// again.
		if (connecting_vc == null) {
			GameObject prefab = (GameObject)Resources.Load ("Prefabs/Misc/ConnectingVC");
			connecting_vc = (GameObject)Instantiate (prefab);
		}
	}

	void closeConnectingVC()
	{
		if (connecting_vc != null) {
			Destroy (connecting_vc);
			connecting_vc = null;
		}
	}

	void loadLoadingVC()
	{
		if (loading_vc == null) {
			// A prefab assigned in the Inspector takes precedence over the Resources one.
			if (prefabLoadingVC != null) {
				loading_vc = (GameObject)Instantiate (prefabLoadingVC);
			} else {
				GameObject prefab = (GameObject)Resources.Load ("Prefabs/Misc/LoadingVC");
				loading_vc = (GameObject)Instantiate (prefab);
			}
		}
	}

	void closeLoadingVC()
	{
		if (loading_vc != null) {
			Destroy (loading_vc);
			loading_vc = null;
		}
	}
}

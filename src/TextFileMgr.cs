/*
 * Saves the whole game state held in the shared Global object to a numbered slot file and loads it
 * back. SaveGameSlot writes each field, in a fixed order, as text into one backtick-separated
 * string that starts with a format version. It passes that string through TGEncode and writes the
 * resulting bytes to disk. LoadGameSlot reverses those steps and reads the fields back in the same
 * order, skipping or defaulting fields by version. It then rebuilds derived data such as city
 * levels and route totals. CheckFileSaved decodes only the start of a slot to fill the slot
 * preview fields, and the remaining helpers test for a slot file or delete it.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text.RegularExpressions;
using System.Text;
using TGlib;




/// <summary>
/// Every member is static and works on the Global instance reached through SceneLoader.gl. Callers
/// therefore use the class name and need no component instance.
/// </summary>
public class TextFileMgr : MonoBehaviour
{
	//SaveGameFile

	public static bool SaveGameSlot (int slot)
	{
		Global gl = SceneLoader.gl;
		StringBuilder builder = new StringBuilder ();

		// The timestamp is set before it is appended, so the in-memory slot time equals the one
		// stored in the file.
		gl.GameSlotTime = DateTime.Now;

		// The leading value is the format version, with no delimiter in front, because AppendData
		// puts the backtick before each later value. LoadGameSlot compares this number against
		// 100, 130 and 136 to decide which optional fields exist.
		builder.Append ("136");
		AppendData (builder, gl.GameSlotTime);
		AppendData (builder, gl.TurnNum);
		AppendData (builder, gl.GameLevel);
		// The first company name is also stored in this short header, together with time, turn and
		// level. This lets CheckFileSaved show a slot preview without parsing the player records,
		// which repeat the name later.
		AppendData (builder, gl.CompanyName [0]);
		AppendData (builder, gl.EndTurnNum);
		AppendData (builder, gl.TutorialDone);

		AppendData (builder, gl.GameMode);
		AppendData (builder, gl.PlayerNum);
		AppendData (builder, gl.AIPlayerNum);
		AppendData (builder, gl.TotalPlayerNum);
		AppendData (builder, gl.MinPeriod);
		AppendData (builder, gl.StartYear);
		AppendData (builder, gl.EndYear);
		AppendData (builder, gl.TimePassing);
		AppendData (builder, gl.SelectedCityNum);
		AppendData (builder, gl.EconomyGrowth);
		AppendData (builder, gl.EconomyCrisis);
		AppendData (builder, gl.CrisisStartTurn);
		AppendData (builder, gl.CrisisFallingPeriod);
		AppendData (builder, gl.CrisisBottomPeriod);

		AppendData (builder, gl.FuelPrice);
		AppendData (builder, gl.FuelPriceGrowth);
		AppendData (builder, gl.FuelCrisis);
		AppendData (builder, gl.FuelCrisisStartTurn);
		AppendData (builder, gl.FuelCrisisRisingPeriod);

		// Writes one fixed-size record for each of the Global.CITY_NUM cities. No count is
		// written, so both sides must agree on CITY_NUM.
		for (int i = 0; i < Global.CITY_NUM; i++) {
			AppendData (builder, gl.CitySelection [i]);
			AppendData (builder, gl.City [i].exist);
			AppendData (builder, gl.City [i].busi_level_pre);
			AppendData (builder, gl.City [i].tour_level_pre);
			AppendData (builder, gl.City [i].development_rate);
			AppendData (builder, gl.City [i].developing);
		}

		// Airport records include the free-text name and code. A backtick inside either would
		// split into extra fields on load and shift every later read.
		for (int i = 0; i < Global.CITY_NUM; i++) {
			AppendData (builder, gl.AirportInfo [i].own);
			AppendData (builder, gl.AirportInfo [i].level);
			AppendData (builder, gl.AirportInfo [i].airport_style);
			AppendData (builder, gl.AirportInfo [i].background_img);
			AppendData (builder, gl.AirportInfo [i].runway_num);
			AppendData (builder, gl.AirportInfo [i].total_slot);
			AppendData (builder, gl.AirportInfo [i].used_slot);
			AppendData (builder, gl.AirportInfo [i].passenger_num);
			AppendData (builder, gl.AirportInfo [i].cargo_ton);
			AppendData (builder, gl.AirportInfo [i].route_num);
			AppendData (builder, gl.AirportInfo [i].slot_cost);
			AppendData (builder, gl.AirportInfo [i].landing_cost);
			AppendData (builder, gl.AirportInfo [i].office_cost);
			AppendData (builder, gl.AirportInfo [i].counter_cost);
			AppendData (builder, gl.AirportInfo [i].lounge_cost);
			AppendData (builder, gl.AirportInfo [i].fueltank_cost);
			AppendData (builder, gl.AirportInfo [i].mnt_depot_cost);
			AppendData (builder, gl.AirportInfo [i].warehouse_cost);
			AppendData (builder, gl.AirportInfo [i].slot_income);
			AppendData (builder, gl.AirportInfo [i].office_income);
			AppendData (builder, gl.AirportInfo [i].counter_income);
			AppendData (builder, gl.AirportInfo [i].lounge_income);
			AppendData (builder, gl.AirportInfo [i].storage_income);
			AppendData (builder, gl.AirportInfo [i].maintenance_income);
			AppendData (builder, gl.AirportInfo [i].fueltank_income);
			AppendData (builder, gl.AirportInfo [i].tax_income);
			AppendData (builder, gl.AirportInfo [i].total_income);
			AppendData (builder, gl.AirportInfo [i].name);
			AppendData (builder, gl.AirportInfo [i].code);
			AppendData (builder, gl.AirportInfo [i].build_turn);
			AppendData (builder, gl.AirportInfo [i].upgrade_turn);
			AppendData (builder, gl.AirportInfo [i].upgrade_airport_style);
			AppendData (builder, gl.AirportInfo [i].turn);
			AppendData (builder, gl.AirportInfo [i].order_status);
			AppendData (builder, gl.AirportInfo [i].full_count);

		}
		// The number of player records comes from TotalPlayerNum, which is written earlier. The
		// loader reads that value first, so it knows how many records follow.
		for (int i = 0; i < gl.TotalPlayerNum; i++) {
			AppendData (builder, gl.CompanyName [i]);
			// Fixed block of 8 by 3 colour values per company, written in row order, 24 values in
			// all.
			for (int j = 0; j < 8; j++) {
				for (int k = 0; k < 3; k++) {
					AppendData (builder, gl.CompanyPlaneColor [i, j, k]);
				}
			}
			AppendData (builder, gl.CompanyLogoIndex [i]);
			AppendData (builder, gl.CompanyCash [i]);
			AppendData (builder, gl.CompanyValue [i]);
			AppendData (builder, gl.MainCity [i]);
			for (int j = 0; j < 6; j++) {
				AppendData (builder, gl.NameValue [i, j]);
				AppendData (builder, gl.InvestAdv [i, j]);
			}
			AppendData (builder, gl.ServiceLevel [i]);
			AppendData (builder, gl.InvestService [i]);
			AppendData (builder, gl.HoldingFuel [i]);
			AppendData (builder, gl.AveFuelPrice [i]);
			AppendData (builder, gl.SalaryRate [i]);
			AppendData (builder, gl.EmployeeRate [i]);
			for (int j = 0; j < 5; j++) {
				AppendData (builder, gl.EmployeeSalary [i, j]);
			}
			for (int j = 0; j < 6; j++) {
				AppendData (builder, gl.EmployeeNum [i, j]);
			}
			AppendData (builder, gl.User [i].running);
			AppendData (builder, gl.User [i].level);
			for (int j = 0; j < 3; j++) {
				AppendData (builder, gl.User [i].my_rank [j]);
			}
			AppendData (builder, gl.User [i].salary_basis);
			AppendData (builder, gl.User [i].request_slot_max);
			AppendData (builder, gl.User [i].order_plane_max);
			AppendData (builder, gl.User [i].plane_auto_replace);
			// Sixty-entry histories are interleaved, so each step writes value, passenger and
			// cargo for one index before the next index.
			for (int j = 0; j < 60; j++) {
				AppendData (builder, gl.User [i].value_history [j]);
				AppendData (builder, gl.User [i].passenger_history [j]);
				AppendData (builder, gl.User [i].cargo_history [j]);
			}
			// Each financial item has two entries. All items for index 0 come first, then all for
			// index 1, and the loader reads them in the same interleaved order.
			for (int j = 0; j < 2; j++) {
				AppendData (builder, gl.User [i].cash_history [j]);
				AppendData (builder, gl.User [i].passenger_income [j]);
				AppendData (builder, gl.User [i].cargo_income [j]);
				AppendData (builder, gl.User [i].subbiz_income [j]);
				AppendData (builder, gl.User [i].airport_income [j]);
				AppendData (builder, gl.User [i].personal_exp [j]);
				AppendData (builder, gl.User [i].fuel_exp [j]);
				AppendData (builder, gl.User [i].invest_exp [j]);
				AppendData (builder, gl.User [i].slot_exp [j]);
				AppendData (builder, gl.User [i].office_exp [j]);
				AppendData (builder, gl.User [i].facility_exp [j]);
				AppendData (builder, gl.User [i].maintenance_exp [j]);
				AppendData (builder, gl.User [i].lease_exp [j]);
				AppendData (builder, gl.User [i].tax_exp [j]);
				AppendData (builder, gl.User [i].insurance_exp [j]);
				AppendData (builder, gl.User [i].buyplane_exp [j]);
				AppendData (builder, gl.User [i].sellplane_income [j]);
				AppendData (builder, gl.User [i].depreciation [j]);
			}
			AppendData (builder, gl.User [i].fuel_exp_save);
			AppendData (builder, gl.User [i].maintenance_exp_save);
			AppendData (builder, gl.User [i].airport_value);
			AppendData (builder, gl.User [i].mna);
			AppendData (builder, gl.User [i].landing_success);
			AppendData (builder, gl.User [i].landing_trial);
			AppendData (builder, gl.User [i].company_profit);
			AppendData (builder, gl.User [i].ai_character);
			for (int j = 0; j < Global.CITY_NUM; j++) {
				AppendData (builder, gl.UserAirport [i, j].owned_slot);
				AppendData (builder, gl.UserAirport [i, j].used_slot);
				AppendData (builder, gl.UserAirport [i, j].counter);
				AppendData (builder, gl.UserAirport [i, j].counter_usage);
				AppendData (builder, gl.UserAirport [i, j].office);
				AppendData (builder, gl.UserAirport [i, j].office_usage);
				AppendData (builder, gl.UserAirport [i, j].lounge);
				AppendData (builder, gl.UserAirport [i, j].fuel_tank);
				AppendData (builder, gl.UserAirport [i, j].mnt_depot);
				AppendData (builder, gl.UserAirport [i, j].warehouse);
				AppendData (builder, gl.UserAirport [i, j].hotel);
				AppendData (builder, gl.UserAirport [i, j].limousine);
				AppendData (builder, gl.UserAirport [i, j].travel_agency);
				AppendData (builder, gl.UserAirport [i, j].hotel_profit);
				AppendData (builder, gl.UserAirport [i, j].limousine_profit);
				AppendData (builder, gl.UserAirport [i, j].travel_agency_profit);
				AppendData (builder, gl.UserAirport [i, j].passenger_num);
				AppendData (builder, gl.UserAirport [i, j].cargo_ton);
				AppendData (builder, gl.UserAirport [i, j].route_num);
			}
			// The plane count comes before the plane records. Only the first PlaneNum entries of
			// this player's plane array are stored.
			AppendData (builder, gl.PlaneNum [i]);
			for (int j = 0; j < gl.PlaneNum [i]; j++) {
				AppendData (builder, gl.Plane [i] [j].idx);
				AppendData (builder, gl.Plane [i] [j].model);
				AppendData (builder, gl.Plane [i] [j].order_status);
				AppendData (builder, gl.Plane [i] [j].value);
				AppendData (builder, gl.Plane [i] [j].lifetime_left);
				AppendData (builder, gl.Plane [i] [j].satisfaction);
				AppendData (builder, gl.Plane [i] [j].engine);
				AppendData (builder, gl.Plane [i] [j].coating);
				for (int k = 0; k < 3; k++) {
					AppendData (builder, gl.Plane [i] [j].seat_num [k]);
					AppendData (builder, gl.Plane [i] [j].seat_pitch [k]);
					AppendData (builder, gl.Plane [i] [j].seat_classify [k]);
				}
				AppendData (builder, gl.Plane [i] [j].route_idx);
				AppendData (builder, gl.Plane [i] [j].flight_range);
				AppendData (builder, gl.Plane [i] [j].speed);
				AppendData (builder, gl.Plane [i] [j].fuel_efficiency);
				AppendData (builder, gl.Plane [i] [j].sell_price);
				AppendData (builder, gl.Plane [i] [j].renovated_turn);
			}
			// Routes use the same count-then-records layout as planes, bounded by RouteNum for
			// this player.
			AppendData (builder, gl.RouteNum [i]);
			for (int j = 0; j < gl.RouteNum [i]; j++) {
				AppendData (builder, gl.Route [i] [j].idx);
				AppendData (builder, gl.Route [i] [j].classify);
				AppendData (builder, gl.Route [i] [j].schedule);
				AppendData (builder, gl.Route [i] [j].cabin_service);
				AppendData (builder, gl.Route [i] [j].meal);
				AppendData (builder, gl.Route [i] [j].service_cost);
				AppendData (builder, gl.Route [i] [j].service_level);
				AppendData (builder, gl.Route [i] [j].satisfaction);
				AppendData (builder, gl.Route [i] [j].start_turn);
				AppendData (builder, gl.Route [i] [j].stop_over);
				AppendData (builder, gl.Route [i] [j].favorite);
				for (int k = 0; k < 2; k++) {
					AppendData (builder, gl.Route [i] [j].city [k]);
					AppendData (builder, gl.Route [i] [j].airport [k]);
				}
				for (int k = 0; k < 5; k++) {
					AppendData (builder, gl.Route [i] [j].plane_idx [k]);
				}
				for (int k = 0; k < 3; k++) {
					AppendData (builder, gl.Route [i] [j].fare [k]);
					AppendData (builder, gl.Route [i] [j].fare_base [k]);
					AppendData (builder, gl.Route [i] [j].occupancy_class [k]);
				}
				for (int k = 0; k < 13; k++) {
					AppendData (builder, gl.Route [i] [j].passenger [k]);
					AppendData (builder, gl.Route [i] [j].profit [k]);
				}
				// The previous fares and schedule from RoutePre are stored inside each route
				// record, under the same player and route indices.
				for (int k = 0; k < 3; k++) {
					AppendData (builder, gl.RoutePre [i, j].fare [k]);
				}
				AppendData (builder, gl.RoutePre [i, j].schedule);
			}
		}
		// Global histories of 60 entries, written as traveler and fuel pairs per index.
		for (int i = 0; i < 60; i++) {
			AppendData (builder, gl.TravelerHistory [i]);
			AppendData (builder, gl.FuelPriceHistory [i]);
		}

		// News uses a count followed by the records, plus the unread counter between them. Only
		// NewsNum entries are written.
		AppendData (builder, gl.NewsNum);
		AppendData (builder, gl.NewNewsCount);
		for (int i = 0; i < gl.NewsNum; i++) {
			AppendData (builder, gl.News [i].msg_index);
			for (int j = 0; j < 3; j++) {
				AppendData (builder, gl.News [i].arg [j]);
			}
			AppendData (builder, gl.News [i].arg_str);
			AppendData (builder, gl.News [i].turn);
		}


		// The alarm count is the list's current Count. On load it goes into AlarmNum, and the list
		// is rebuilt from it.
		AppendData (builder, gl.Alarm.Count);
		AppendData (builder, gl.IsNewAlarm);
		for (int i = 0; i < gl.Alarm.Count; i++) {
			AppendData (builder, gl.Alarm [i].msg_index);
			for (int j = 0; j < 3; j++) {
				AppendData (builder, gl.Alarm [i].arg [j]);
			}
			AppendData (builder, gl.Alarm [i].turn);
		}



		// Quest flags are a fixed block of 10 with no count.
		for (int i = 0; i < 10; i++) {
			AppendData (builder, gl.QuestComplete [i]);
		}
		// Logs the full save text before encoding.
		Debug.Log ("Saved data = " + builder);
		// The encoded result is treated as Base64 text and turned into raw bytes. Errors from
		// encoding or from this conversion occur outside the try block and are not caught here.
		string encrypted_str = TGEncode.Encode (builder.ToString ());
		byte[] bytes = new byte[encrypted_str.Length];
		bytes = System.Convert.FromBase64String (encrypted_str);

		FileStream file = null;

		try { //여는데 실패할 확률도 있겠지?

			// File.Create replaces any existing file for this slot. If the write then fails, the
			// old contents of the slot are already gone.
			file = File.Create (Application.persistentDataPath + "/savedgame_" + slot + ".dat");
			
			file.Write (bytes, 0, bytes.Length);
			
		} catch (Exception e) {
			// The stream is closed only if it was opened. This covers a failure inside
			// File.Create, where file is still null.
			if (file != null) file.Close ();
			return false;// 실패
			
		}
		file.Close ();// 성공
		return true;
	}

	/// <summary>
	/// Returns true only when the file exists, the version is at least 100 and every field parses.
	/// The rebuild steps at the end must also complete. A false result can follow a partial load,
	/// in which Global holds a mix of old and loaded values.
	/// </summary>
	public static bool LoadGameSlot (int slot)
	{
		Global gl = SceneLoader.gl;
		string str;
		int version = 0;

		// A missing slot file returns false without touching Global.
		if (File.Exists (Application.persistentDataPath + "/savedgame_" + slot + ".dat")) {
			FileStream file = File.Open (Application.persistentDataPath + "/savedgame_" + slot + ".dat", FileMode.Open);		
			// The whole file is read into memory at once. Errors while opening, reading or
			// decoding occur before the try block and are not caught by it.
			int len = (int)file.Length;
			byte[] bytes = new byte [len];
			file.Read (bytes, 0, len);
			
			// The bytes are turned back into Base64 text, the inverse of the conversion in
			// SaveGameSlot, before TGEncode.Decode restores the plain field string.
			str = System.Convert.ToBase64String (bytes);
			str = TGEncode.Decode (str);
	
			int splitIndex = 0;
			// Splitting on the backtick gives one element per value. For example, "136`<time>`5`3"
			// becomes ["136", "<time>", "5", "3"], so element 0 is the version and splitIndex
			// walks the rest in write order.
			string[] spl = Regex.Split (str, "`");
	
			// From here on, every read must match the write order in SaveGameSlot one for one. One
			// missing or extra read misaligns everything that follows.
			// Any parse failure or index overrun lands in the catch below and returns false.
			// Fields assigned before the failure keep their new values.
			try {
				version = int.Parse (spl [splitIndex++]);
				// Files whose first field is below 100 skip all reads and go to the "Invalid key"
				// branch. A first field that is not a number throws into the catch instead.
				if (version >= 100) {
					// DateTime and float values were formatted with the current culture when
					// saved. They are parsed with the current culture here, so they read back
					// correctly only when both cultures agree.
					gl.GameSlotTime = DateTime.Parse (spl [splitIndex++]);
					gl.TurnNum = int.Parse (spl [splitIndex++]);
					gl.GameLevel = int.Parse (spl [splitIndex++]);
					// This header copy is overwritten again when the first player record is read.
					gl.CompanyName [0] = spl [splitIndex++];
					gl.EndTurnNum = int.Parse (spl [splitIndex++]);
					gl.TutorialDone = int.Parse (spl [splitIndex++]);
					
					gl.GameMode = int.Parse (spl [splitIndex++]);
					gl.PlayerNum = int.Parse (spl [splitIndex++]);
					gl.AIPlayerNum = int.Parse (spl [splitIndex++]);
					// TotalPlayerNum must be set here, before the player loop, because it bounds
					// how many player records are read.
					gl.TotalPlayerNum = int.Parse (spl [splitIndex++]);
					gl.MinPeriod = int.Parse (spl [splitIndex++]);
					gl.StartYear = int.Parse (spl [splitIndex++]);
					gl.EndYear = int.Parse (spl [splitIndex++]);
					gl.TimePassing = int.Parse (spl [splitIndex++]);
					gl.SelectedCityNum = int.Parse (spl [splitIndex++]);
					gl.EconomyGrowth = float.Parse (spl [splitIndex++]);
					gl.EconomyCrisis = int.Parse (spl [splitIndex++]);
					gl.CrisisStartTurn = int.Parse (spl [splitIndex++]);
					gl.CrisisFallingPeriod = int.Parse (spl [splitIndex++]);
					gl.CrisisBottomPeriod = int.Parse (spl [splitIndex++]);
					
					gl.FuelPrice = float.Parse (spl [splitIndex++]);
					gl.FuelPriceGrowth = float.Parse (spl [splitIndex++]);
					gl.FuelCrisis = int.Parse (spl [splitIndex++]);
					gl.FuelCrisisStartTurn = int.Parse (spl [splitIndex++]);
					gl.FuelCrisisRisingPeriod = int.Parse (spl [splitIndex++]);
					
					for (int i = 0; i < Global.CITY_NUM; i++) {
						gl.CitySelection [i] = int.Parse (spl [splitIndex++]);
						gl.City [i].exist = int.Parse (spl [splitIndex++]);
						gl.City [i].busi_level_pre = float.Parse (spl [splitIndex++]);
						gl.City [i].tour_level_pre = float.Parse (spl [splitIndex++]);
						gl.City [i].development_rate = float.Parse (spl [splitIndex++]);
						gl.City [i].developing = int.Parse (spl [splitIndex++]);
						// The current levels are not stored. They are rebuilt as the stored base
						// value times the development rate: a busi_level_pre of 2.0 with a
						// development_rate of 1.5 gives a busi_level of 3.0.
						gl.City [i].busi_level = gl.City [i].busi_level_pre * gl.City [i].development_rate;
						gl.City [i].tour_level = gl.City [i].tour_level_pre * gl.City [i].development_rate;
					}
	
					for (int i = 0; i < Global.CITY_NUM; i++) {
						gl.AirportInfo [i].own = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].level = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].airport_style = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].background_img = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].runway_num = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].total_slot = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].used_slot = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].passenger_num = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].cargo_ton = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].route_num = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].slot_cost = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].landing_cost = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].office_cost = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].counter_cost = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].lounge_cost = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].fueltank_cost = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].mnt_depot_cost = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].warehouse_cost = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].slot_income = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].office_income = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].counter_income = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].lounge_income = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].storage_income = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].maintenance_income = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].fueltank_income = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].tax_income = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].total_income = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].name = spl [splitIndex++];
						gl.AirportInfo [i].code = spl [splitIndex++];
						gl.AirportInfo [i].build_turn = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].upgrade_turn = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].upgrade_airport_style = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].turn = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].order_status = int.Parse (spl [splitIndex++]);
						gl.AirportInfo [i].full_count = int.Parse (spl [splitIndex++]);
					}
					// Player records are read into the existing Global arrays. Those arrays must
					// already have room for TotalPlayerNum players.
					for (int i = 0; i < gl.TotalPlayerNum; i++) {
						gl.CompanyName [i] = spl [splitIndex++];
						for (int j = 0; j < 8; j++) {
							for (int k = 0; k < 3; k++) {
								gl.CompanyPlaneColor [i, j, k] = int.Parse (spl [splitIndex++]);
							}
						}
						gl.CompanyLogoIndex [i] = int.Parse (spl [splitIndex++]);
						gl.CompanyCash [i] = long.Parse (spl [splitIndex++]);
						gl.CompanyValue [i] = long.Parse (spl [splitIndex++]);
						gl.MainCity [i] = int.Parse (spl [splitIndex++]);
						for (int j = 0; j < 6; j++) {
							gl.NameValue [i, j] = float.Parse (spl [splitIndex++]);
							gl.InvestAdv [i, j] = int.Parse (spl [splitIndex++]);
						}
						gl.ServiceLevel [i] = float.Parse (spl [splitIndex++]);
						gl.InvestService [i] = int.Parse (spl [splitIndex++]);
						gl.HoldingFuel [i] = float.Parse (spl [splitIndex++]);
						gl.AveFuelPrice [i] = int.Parse (spl [splitIndex++]);
						gl.SalaryRate [i] = int.Parse (spl [splitIndex++]);
						gl.EmployeeRate [i] = int.Parse (spl [splitIndex++]);
						for (int j = 0; j < 5; j++) {
							gl.EmployeeSalary [i, j] = int.Parse (spl [splitIndex++]);
						}
						for (int j = 0; j < 6; j++) {
							gl.EmployeeNum [i, j] = int.Parse (spl [splitIndex++]);
						}
						gl.User [i].running = int.Parse (spl [splitIndex++]);
						gl.User [i].level = int.Parse (spl [splitIndex++]);
						for (int j = 0; j < 3; j++) {
							//pre rank은 불러오지않는다.
							gl.User [i].my_rank [j] = int.Parse (spl [splitIndex++]);
							// Setting the previous rank equal to the current one leaves no rank
							// difference right after loading.
							gl.User [i].my_pre_rank [j] = gl.User [i].my_rank [j];
						}
						gl.User [i].salary_basis = int.Parse (spl [splitIndex++]);
						gl.User [i].request_slot_max = int.Parse (spl [splitIndex++]);
						gl.User [i].order_plane_max = int.Parse (spl [splitIndex++]);
						// This field was added at format 136. Older files lack it, so nothing is
						// consumed for it, and it defaults to 0 to keep the following reads
						// aligned.
						if (version >= 136) {
							gl.User [i].plane_auto_replace = int.Parse (spl [splitIndex++]);
						} else {
							gl.User [i].plane_auto_replace = 0;
						}
						for (int j = 0; j < 60; j++) {
							gl.User [i].value_history [j] = long.Parse (spl [splitIndex++]);
							gl.User [i].passenger_history [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].cargo_history [j] = int.Parse (spl [splitIndex++]);
						}
						for (int j = 0; j < 2; j++) {
							gl.User [i].cash_history [j] = long.Parse (spl [splitIndex++]);
							gl.User [i].passenger_income [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].cargo_income [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].subbiz_income [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].airport_income [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].personal_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].fuel_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].invest_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].slot_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].office_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].facility_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].maintenance_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].lease_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].tax_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].insurance_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].buyplane_exp [j] = int.Parse (spl [splitIndex++]);
							gl.User [i].sellplane_income [j] = int.Parse (spl [splitIndex++]);
							// Depreciation is present only when the version is above 100. A
							// version-100 file lacks it, so 0 is used and no element is consumed.
							if (version > 100) {
								gl.User [i].depreciation [j] = int.Parse (spl [splitIndex++]);
							} else {
								gl.User [i].depreciation [j] = 0;
							}
						}
						gl.User [i].fuel_exp_save = int.Parse (spl [splitIndex++]);
						gl.User [i].maintenance_exp_save = int.Parse (spl [splitIndex++]);
						gl.User [i].airport_value = long.Parse (spl [splitIndex++]);
						gl.User [i].mna = int.Parse (spl [splitIndex++]);
						gl.User [i].landing_success = int.Parse (spl [splitIndex++]);
						gl.User [i].landing_trial = int.Parse (spl [splitIndex++]);
						// From format 130 the record includes company_profit. Earlier files get 0
						// and consume no element.
						if (version >= 130)
							gl.User [i].company_profit = int.Parse (spl [splitIndex++]);
						else
							gl.User [i].company_profit = 0;
						gl.User [i].ai_character = int.Parse (spl [splitIndex++]);
						
						for (int j = 0; j < Global.CITY_NUM; j++) {
							gl.UserAirport [i, j].owned_slot = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].used_slot = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].counter = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].counter_usage = float.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].office = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].office_usage = float.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].lounge = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].fuel_tank = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].mnt_depot = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].warehouse = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].hotel = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].limousine = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].travel_agency = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].hotel_profit = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].limousine_profit = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].travel_agency_profit = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].passenger_num = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].cargo_ton = int.Parse (spl [splitIndex++]);
							gl.UserAirport [i, j].route_num = int.Parse (spl [splitIndex++]);
						}
						// The plane count read here bounds the next loop. The records go into the
						// existing plane array, which must hold at least that many entries.
						gl.PlaneNum [i] = int.Parse (spl [splitIndex++]);
						for (int j = 0; j < gl.PlaneNum [i]; j++) {
							gl.Plane [i] [j].idx = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].model = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].order_status = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].value = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].lifetime_left = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].satisfaction = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].engine = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].coating = int.Parse (spl [splitIndex++]);
							for (int k = 0; k < 3; k++) {
								gl.Plane [i] [j].seat_num [k] = int.Parse (spl [splitIndex++]);
								gl.Plane [i] [j].seat_pitch [k] = int.Parse (spl [splitIndex++]);
								gl.Plane [i] [j].seat_classify [k] = int.Parse (spl [splitIndex++]);
							}
							gl.Plane [i] [j].route_idx = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].flight_range = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].speed = float.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].fuel_efficiency = float.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].sell_price = int.Parse (spl [splitIndex++]);
							gl.Plane [i] [j].renovated_turn = int.Parse (spl [splitIndex++]);
						}
						gl.RouteNum [i] = int.Parse (spl [splitIndex++]);
						for (int j = 0; j < gl.RouteNum [i]; j++) {
							gl.Route [i] [j].idx = int.Parse (spl [splitIndex++]);
							gl.Route [i] [j].classify = int.Parse (spl [splitIndex++]);
							gl.Route [i] [j].schedule = int.Parse (spl [splitIndex++]);
							gl.Route [i] [j].cabin_service = int.Parse (spl [splitIndex++]);
							gl.Route [i] [j].meal = long.Parse (spl [splitIndex++]);
							gl.Route [i] [j].service_cost = int.Parse (spl [splitIndex++]);
							gl.Route [i] [j].service_level = float.Parse (spl [splitIndex++]);
							gl.Route [i] [j].satisfaction = int.Parse (spl [splitIndex++]);
							gl.Route [i] [j].start_turn = int.Parse (spl [splitIndex++]);
							gl.Route [i] [j].stop_over = int.Parse (spl [splitIndex++]);
							// Favorite follows the same rule as company_profit: it is read from
							// format 130 on and is 0 otherwise.
							if (version >= 130)
								gl.Route [i] [j].favorite = int.Parse (spl [splitIndex++]);
							else
								gl.Route [i] [j].favorite = 0;
							for (int k = 0; k < 2; k++) {
								gl.Route [i] [j].city [k] = int.Parse (spl [splitIndex++]);
								gl.Route [i] [j].airport [k] = int.Parse (spl [splitIndex++]);
							}
							for (int k = 0; k < 5; k++) {
								gl.Route [i] [j].plane_idx [k] = int.Parse (spl [splitIndex++]);
							}
							for (int k = 0; k < 3; k++) {
								gl.Route [i] [j].fare [k] = int.Parse (spl [splitIndex++]);
								gl.Route [i] [j].fare_base [k] = int.Parse (spl [splitIndex++]);
								gl.Route [i] [j].occupancy_class [k] = int.Parse (spl [splitIndex++]);
							}
							for (int k = 0; k < 13; k++) {
								gl.Route [i] [j].passenger [k] = int.Parse (spl [splitIndex++]);
								gl.Route [i] [j].profit [k] = int.Parse (spl [splitIndex++]);
							}
							for (int k = 0; k < 3; k++) {
								gl.RoutePre [i, j].fare [k] = int.Parse (spl [splitIndex++]);
							}
							gl.RoutePre [i, j].schedule = int.Parse (spl [splitIndex++]);
						}
			
					}
					for (int i = 0; i < 60; i++) {
						gl.TravelerHistory [i] = float.Parse (spl [splitIndex++]);
						gl.FuelPriceHistory [i] = float.Parse (spl [splitIndex++]);
					}
			
					// News entries are written into the existing News array by index. Entries
					// above NewsNum keep whatever they held before.
					gl.NewsNum = int.Parse (spl [splitIndex++]);
					gl.NewNewsCount = int.Parse (spl [splitIndex++]);
					for (int i = 0; i < gl.NewsNum; i++) {
						gl.News [i].msg_index = int.Parse (spl [splitIndex++]);
						for (int j = 0; j < 3; j++) {
							gl.News [i].arg [j] = int.Parse (spl [splitIndex++]);
						}
						gl.News [i].arg_str = spl [splitIndex++];

						gl.News [i].turn = int.Parse (spl [splitIndex++]);
					}
					// The saved alarm count goes into AlarmNum. That value then drives the rebuild
					// of the list below.
					gl.AlarmNum = int.Parse (spl [splitIndex++]);
					// bool.Parse accepts the "True" or "False" text that StringBuilder.Append
					// wrote for the bool.
					gl.IsNewAlarm = bool.Parse (spl [splitIndex++]);
					// Alarms are rebuilt rather than overwritten. The list is emptied first, and
					// each entry is a new object with its own three-element argument array.
					gl.Alarm.Clear ();
					for (int i = 0; i < gl.AlarmNum; i++) {
						Global.alarm new_alarm = new Global.alarm ();
						new_alarm.msg_index = int.Parse (spl [splitIndex++]);

						new_alarm.arg = new int[3];
						new_alarm.arg [0] = int.Parse (spl [splitIndex++]);
						new_alarm.arg [1] = int.Parse (spl [splitIndex++]);
						new_alarm.arg [2] = int.Parse (spl [splitIndex++]);
						new_alarm.turn = int.Parse (spl [splitIndex++]);
						gl.Alarm.Add (new_alarm);
					}
					for (int i = 0; i < 10; i++) {
						gl.QuestComplete [i] = int.Parse (spl [splitIndex++]);
					}
			
					
					// The route totals are not stored in the file. They are zeroed here for every
					// city pair, for class indices 0 and 1, and then summed again from the loaded
					// routes.
					for (int i = 0; i < Global.CITY_NUM; i++)
						for (int j = 0; j < Global.CITY_NUM; j++) {
							gl.RouteSum [i, j].company_num [0] = 0;
							gl.RouteSum [i, j].schedule_num [0] = 0;
							gl.RouteSum [i, j].company_num [1] = 0;
							gl.RouteSum [i, j].schedule_num [1] = 0;
						}
					for (int i = 0; i < gl.TotalPlayerNum; i++) {
						for (int j = 0; j < gl.RouteNum [i]; j++) {
							// Only routes with a positive schedule count. Each counts in both
							// directions: a route between cities 3 and 7 with classify 1 and
							// schedule 14 adds 1 to company_num[1] and 14 to schedule_num[1] in
							// both RouteSum[3,7] and RouteSum[7,3]. The classify value indexes
							// company_num, whose entries 0 and 1 are the ones reset above.
							if (gl.Route [i] [j].schedule > 0) {
								int cl = gl.Route [i] [j].classify;
								gl.RouteSum [gl.Route [i] [j].city [0], gl.Route [i] [j].city [1]].company_num [cl]++;
								gl.RouteSum [gl.Route [i] [j].city [0], gl.Route [i] [j].city [1]].schedule_num [cl] += gl.Route [i] [j].schedule;
								gl.RouteSum [gl.Route [i] [j].city [1], gl.Route [i] [j].city [0]].company_num [cl]++;
								gl.RouteSum [gl.Route [i] [j].city [1], gl.Route [i] [j].city [0]].schedule_num [cl] += gl.Route [i] [j].schedule;
							}
						}
					}
					// These calls run only after every field is loaded and the route totals are
					// rebuilt.
					Function.MakeArrayIndex ();
					User.UpdateUserRank (); //updating init rank
					Plane.CheckCurrentRunningPlaneModel ();

					// The stream is closed on each return path inside the try block and in the
					// catch.
					file.Close ();
					return true; //loading succeeded
				} else {
					Debug.Log ("Invalid key");
					file.Close ();
					return false; // Invalid key
				}
			} catch (Exception e) {
				file.Close ();
				return false;
			}
		} else {
			// Sets str to empty on this path too, before it reports the missing file.
			str = string.Empty;
			Debug.Log ("File not exist");
			return false; // There is no file to load
		}
	}
	
	/// <summary>
	/// Fills only the slot preview fields (time, turn, level, company name) from the header of a
	/// slot file. It returns true when the file exists, its version is at least 100 and those four
	/// values parse. It also overwrites gl.GameSlotTime, the same field SaveGameSlot stamps.
	/// </summary>
	public static bool CheckFileSaved (int slot)
	{
		Global gl = SceneLoader.gl;
		string str;
		int version = 0;
		
		if (File.Exists (Application.persistentDataPath + "/savedgame_" + slot + ".dat")) {
			FileStream file = File.Open (Application.persistentDataPath + "/savedgame_" + slot + ".dat", FileMode.Open);		
			int len = (int)file.Length;
			// At most the first 200 bytes are decoded. Shorter files leave the rest of the buffer
			// as zero bytes. Only the version and the next four fields of that prefix are parsed,
			// so any field cut off at the end of the prefix is never read.
			byte[] bytes = new byte [200];
			file.Read (bytes, 0, 200);
			
			str = System.Convert.ToBase64String (bytes);
			str = TGEncode.Decode (str);
			
			int splitIndex = 0; 
			int saved_version = 0;
			string[] spl = Regex.Split (str, "`");
			// TryParse leaves 0 when the first field is not a number, and that case returns false
			// without throwing. Once it has succeeded, the int.Parse of the same text below cannot
			// fail.
			int.TryParse (spl [0], out saved_version);
			
			
			
			if (saved_version == 0) {
				file.Close ();
				return false;
			}
			version = int.Parse (spl [splitIndex++]);
			
			if (version >= 100) {
				try {
					// These four reads follow the header order written by SaveGameSlot: time, turn
					// number, game level, first company name.
					gl.GameSlotTime = DateTime.Parse (spl [splitIndex++]);
					gl.GameSlotTurnNum = int.Parse (spl [splitIndex++]);
					gl.GameSlotLevel = int.Parse (spl [splitIndex++]);
					gl.GameSlotCompanyName = spl [splitIndex++];
				} catch (Exception e) {
					file.Close ();
					return false;
				}
				
				file.Close ();
				return true;
			} else {
				file.Close ();
				return false;
			}
			
		} else {
			return false;
			
		}
		
	}
	

	/// <summary>
	/// Checks only that the slot file is present. Its contents are not opened or validated, unlike
	/// CheckFileSaved.
	/// </summary>
	public static bool CheckFileExist (int slot)
	{
		
		if (File.Exists (Application.persistentDataPath + "/savedgame_" + slot + ".dat")) {
			return true;
			
		} else {
			return false;
			
		}
		
	}
	/// <summary>
	/// Returns true after File.Delete, which also completes without an error when the slot file
	/// does not exist. Only IOException is turned into false; other exceptions from File.Delete
	/// reach the caller.
	/// </summary>
	public static bool DeleteGameSlot (int slot)
	{
		try {
			File.Delete (Application.persistentDataPath + "/savedgame_" + slot + ".dat");
			return true;

		} catch (IOException e) {
			return false;
		}
	}



	/// <summary>
	/// XORs each UTF-8 byte of the input with a repeating key byte and with the previous output
	/// byte, then returns the result as Base64. Because each output byte feeds the next, an input
	/// byte is recovered as output[i] XOR key[i % len] XOR output[i-1], with 0 in place of
	/// output[i-1] at the start.
	/// </summary>
	private static string Encode (string param)
	{

		string key = "YOUR_ENCODE_KEY";	
		byte[] bs = System.Text.Encoding.UTF8.GetBytes (param);
		byte[] ks = System.Text.Encoding.UTF8.GetBytes (key);
		byte temp = 0;
		byte prev_temp = 0;
		int len = key.Length;
		byte[] data = new byte[bs.Length];
		for (int i = 0; i < bs.Length; i++) {
			// Worked example: with input byte 0x41, key byte 0x10 and a previous output of 0x00,
			// the result is 0x51. The next byte is then XORed with 0x51 as well as its own key
			// byte.
			temp = (byte)(bs [i] ^ ks [i % len] ^ prev_temp);
			prev_temp = temp;
			
			data [i] = temp;
			
		}
		return System.Convert.ToBase64String (data);
		
	}

	/// <summary>
	/// Puts a backtick before every value, so the version written first has no leading delimiter
	/// and splitting yields one element per value. The value is added with
	/// StringBuilder.Append(object), which uses its ToString text; a null adds nothing, leaving an
	/// empty field.
	/// </summary>
	private static void  AppendData (StringBuilder builder, object data)
	{
		builder.Append ("`");
		builder.Append (data);
	}
}

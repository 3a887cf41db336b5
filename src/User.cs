/*
 * Static helpers that read and write the shared Global state from SceneLoader.gl: company
 * histories, three-category rankings, AI level-ups, takeover candidates and merges. UpdateUserRank
 * reads the newest passenger and cargo history entries, so UpdateUserHistory must run first to
 * give it current figures. CheckMnACompany finds the leader through my_rank[0], so it needs a
 * ranking pass first. MergeCompany ends by recomputing ranks itself.
 */
using UnityEngine;

public class User : MonoBehaviour {

	/// <summary>
	/// Shifts each running company's histories at indices 0 to 59 one slot older, dropping index
	/// 59, and writes current value, passengers and cargo at index 0. Cash keeps only two entries,
	/// current and previous. Stopped companies keep their history frozen.
	/// </summary>
	public static void UpdateUserHistory() {
		Global gl = SceneLoader.gl;
		
		for (int i = 0; i < gl.TotalPlayerNum; i++) {
			if (gl.User [i].running == 0)
				continue;
			
			for (int j = 59; j > 0; j--) {
				gl.User [i].value_history [j] = gl.User [i].value_history [j - 1];
				gl.User [i].passenger_history [j] = gl.User [i].passenger_history [j - 1];
				gl.User [i].cargo_history [j] = gl.User [i].cargo_history [j - 1];
			}
			
			for (int j = 1; j > 0; j--)
				gl.User [i].cash_history [j] = gl.User [i].cash_history [j - 1];
			
			gl.User [i].value_history[0] = gl.CompanyValue[i];
			gl.User [i].passenger_history[0] = gl.User[i].passenger_num;
			gl.User [i].cargo_history[0] = gl.User[i].cargo_ton;
			
			gl.User [i].cash_history [0] = (int)gl.CompanyCash[i];
		}
	}

	/// <summary>
	/// Saves the last ranks into my_pre_rank, then ranks value, passengers and cargo by pairwise
	/// comparison. Everyone starts at 1, and the smaller of each running pair drops a place; on a
	/// tie, the later index drops. Values 5, 8, 5 give ranks 2, 1, 3. Stopped companies get
	/// TotalPlayerNum + 1 and are skipped, so they never push others down.
	/// </summary>
	public static void UpdateUserRank() {
		Global gl = SceneLoader.gl;
		
		for (int i = 0; i < gl.TotalPlayerNum; i++) {
			for (int j = 0; j < 3; j++) {
				gl.User [i].my_pre_rank [j] = gl.User [i].my_rank [j];
			}
		}
		
		int[,] tmp_pre_rank = new int[Global.MAX_COMPANY, 3];
		for (int i = 0; i < gl.TotalPlayerNum; i++) {
			for (int j = 0; j < 3; j++) {
				tmp_pre_rank [i, j] = gl.User [i].my_rank [j];
				gl.User [i].my_rank [j] = 1;
			}
		}
		
		for (int i = 0; i < gl.TotalPlayerNum - 1; i++) {
			if (gl.User [i].running == 0) {
				// 반코 포함
				gl.User [i].my_rank [0] = gl.TotalPlayerNum + 1;
				gl.User [i].my_rank [1] = gl.TotalPlayerNum + 1;
				gl.User [i].my_rank [2] = gl.TotalPlayerNum + 1;
				continue;
			}
			
			for (int j = i + 1; j < gl.TotalPlayerNum; j++) {
				if (gl.User [j].running == 0) {
					// 반코 포함
					gl.User [j].my_rank [0] = gl.TotalPlayerNum + 1;
					gl.User [j].my_rank [1] = gl.TotalPlayerNum + 1;
					gl.User [j].my_rank [2] = gl.TotalPlayerNum + 1;
					continue;
				}
				
				if (gl.CompanyValue [i] < gl.CompanyValue [j])
					gl.User [i].my_rank [0]++;
				else
					gl.User [j].my_rank [0]++;
				
				if (gl.User [i].passenger_history [0] < gl.User [j].passenger_history [0])
					gl.User [i].my_rank [1]++;
				else
					gl.User [j].my_rank [1]++;
				
				if (gl.User [i].cargo_history [0] < gl.User [j].cargo_history [0])
					gl.User [i].my_rank [2]++;
				else
					gl.User [j].my_rank [2]++;
			}
		}
	}

	// AI가 사장 수준 업그레이드
	public static void CheckAILevelUp() {
		// Raises each AI company's level by at most one per call, up to a cap set by its value
		// band: 500,000 allows 2, 1,000,000 allows 3, 2,000,000 allows 4 and 4,000,000 allows 5. A
		// company worth 2,500,000 at level 1 reaches 4 after three calls. Levels never drop.
		Global gl = SceneLoader.gl;
		
		for (int i = gl.PlayerNum; i < gl.TotalPlayerNum; i++) {
			if (gl.CompanyValue[i] >= 4000000L) {
				if (gl.User [i].level < 5)
					gl.User [i].level++;
			}
			else if (gl.CompanyValue[i] >= 2000000L) {
				if (gl.User [i].level < 4)
					gl.User [i].level++;
			}
			else if (gl.CompanyValue[i] >= 1000000L) {
				if (gl.User [i].level < 3)
					gl.User [i].level++;
			}
			else if (gl.CompanyValue[i] >= 500000L) {
				if (gl.User [i].level < 2)
					gl.User [i].level++;
			}
		}
	}
	
	public static void CheckMnACompany() {
		// Uses the first company ranked 1 by value. Each AI company worth under a fifth of it that
		// is running and not yet flagged gets news item 22 for next turn. Its mna is set to -1 so
		// it is flagged only once. A leader at 1,000,000 gives a cutoff of 200,000.
		Global gl = SceneLoader.gl;
    	int max_value_user = 0;
    	
		for (int i = 0; i < gl.TotalPlayerNum; i++) {
			if (gl.User [i].my_rank [0] == 1) {
				max_value_user = i;
				
				for (int j = gl.PlayerNum; j < gl.TotalPlayerNum; j++) {
					if (gl.CompanyValue[j] < gl.CompanyValue[max_value_user] * 0.2f) {
						if (gl.User [j].mna == 0 && gl.User [j].running == 1) {
							Info.AddNewNews(22, j, 0, 0, gl.TurnNum + 1);
							gl.User [j].mna = -1;
						}
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Absorbs company mna_user_idx into user_idx in order: airports, then planes appended with
	/// renumbered idx values, then routes merged into matching ones or copied. Finally the absorbed
	/// company is emptied and marked stopped.
	/// </summary>
	public static void MergeCompany(int user_idx, int mna_user_idx) {
		int i, j, pidx, midx, tmp_num, tmp_count, tmp_plane_idx, tmp_idx1, tmp_idx2, tmp_just, limit_count;
			
		Global gl = SceneLoader.gl;
		Function.MakeArrayIndex();
		
		for (i = 0; i < Global.CITY_NUM; i++) {
			if (gl.AirportInfo [i].own == mna_user_idx + 1)
				gl.AirportInfo [i].own = user_idx + 1;
			
			if (gl.UserAirport [mna_user_idx, i].owned_slot > 0) {
				gl.UserAirport [user_idx, i].owned_slot += gl.UserAirport [mna_user_idx, i].owned_slot;
				// Counters, offices and slots add up. Lounge, maintenance depot, warehouse, hotel,
				// limousine and travel agency are capped at 1, and fuel tanks at 3.
				gl.UserAirport [user_idx, i].counter += gl.UserAirport [mna_user_idx, i].counter;
				gl.UserAirport [user_idx, i].office += gl.UserAirport [mna_user_idx, i].office;
				gl.UserAirport [user_idx, i].lounge += gl.UserAirport [mna_user_idx, i].lounge;
				if (gl.UserAirport [user_idx, i].lounge > 1)
					gl.UserAirport [user_idx, i].lounge = 1;
				
				gl.UserAirport [user_idx, i].fuel_tank += gl.UserAirport [mna_user_idx, i].fuel_tank;
				if (gl.UserAirport [user_idx, i].fuel_tank > 3)
					gl.UserAirport [user_idx, i].fuel_tank = 3;
				
				gl.UserAirport [user_idx, i].mnt_depot += gl.UserAirport [mna_user_idx, i].mnt_depot;
				if (gl.UserAirport [user_idx, i].mnt_depot > 1)
					gl.UserAirport [user_idx, i].mnt_depot = 1;
				
				gl.UserAirport [user_idx, i].warehouse += gl.UserAirport [mna_user_idx, i].warehouse;
				if (gl.UserAirport [user_idx, i].warehouse > 1)
					gl.UserAirport [user_idx, i].warehouse = 1;
				
				gl.UserAirport [user_idx, i].hotel += gl.UserAirport [mna_user_idx, i].hotel;
				if (gl.UserAirport [user_idx, i].hotel > 1)
					gl.UserAirport [user_idx, i].hotel = 1;

				gl.UserAirport [user_idx, i].limousine += gl.UserAirport [mna_user_idx, i].limousine;
				if (gl.UserAirport [user_idx, i].limousine > 1)
					gl.UserAirport [user_idx, i].limousine = 1;

				gl.UserAirport [user_idx, i].travel_agency += gl.UserAirport [mna_user_idx, i].travel_agency;
				if (gl.UserAirport [user_idx, i].travel_agency > 1)
					gl.UserAirport [user_idx, i].travel_agency = 1;
			}
		}
		pidx = gl.PlaneNum [user_idx];
		midx = gl.RouteNum [user_idx];
		tmp_idx1 = 1;
		tmp_idx2 = 1;
		
		if (gl.PlaneNum [user_idx] > 0)
			tmp_idx1 = gl.Plane [user_idx][gl.PlaneNum [user_idx] - 1].idx + 1;

		if (gl.RouteNum [user_idx] > 0)
			tmp_idx2 = gl.Route [user_idx][gl.RouteNum [user_idx] - 1].idx + 1;
		
		// Offsets that make absorbed ids continue after the buyer's last ones. If the buyer's last
		// plane idx is 12 and the absorbed first idx is 1, tmp_idx1 is 13 and tmp_pidx is 12, so
		// absorbed planes 1 and 4 become 13 and 16. Routes use tmp_midx the same way.
		int tmp_pidx = tmp_idx1 - gl.Plane [mna_user_idx][0].idx;
		int tmp_midx = tmp_idx2 - gl.Route [mna_user_idx][0].idx;
		
		int tmp_mna_money = 0;
		
		for (i = 0; i < gl.PlaneNum [mna_user_idx]; i++) {
			tmp_mna_money += gl.Plane [mna_user_idx][i].value;
			
			// 비행기 인수
			gl.CopyMnAPlaneData (user_idx, mna_user_idx, pidx, i);
			
			gl.Plane [user_idx][pidx].idx += tmp_pidx;
			if (gl.Plane [user_idx][pidx].route_idx >= 0)
				gl.Plane [user_idx][pidx].route_idx += tmp_midx;
			
			pidx++;
			gl.PlaneNum [user_idx]++;
		}

		// Called again after the planes are appended and before the route pass reads
		// PlaneArrayIndex with the shifted plane ids.
		Function.MakeArrayIndex ();
		
		for (i = 0; i < gl.RouteNum [mna_user_idx]; i++) {
			tmp_just = 0;
			int[] user_city = new int[2];
			int[] mna_city = new int[2];
			
			// Both city pairs are put in ascending order so routes match whatever their direction.
			// classify must match too.
			if (gl.Route [mna_user_idx][i].city [0] < gl.Route [mna_user_idx][i].city [1]) {
				mna_city [0] = gl.Route [mna_user_idx][i].city [0];
				mna_city [1] = gl.Route [mna_user_idx][i].city [1];
			}
			else {
				mna_city [0] = gl.Route [mna_user_idx][i].city [1];
				mna_city [1] = gl.Route [mna_user_idx][i].city [0];
			}
			
			for (j = 0; j < gl.RouteNum [user_idx]; j++) {
				if (gl.Route [user_idx][j].city [0] < gl.Route [user_idx][j].city [1]) {
					user_city [0] = gl.Route [user_idx][j].city [0];
					user_city [1] = gl.Route [user_idx][j].city [1];
				}
				else {
					user_city [0] = gl.Route [user_idx][j].city [1];
					user_city [1] = gl.Route [user_idx][j].city [0];
				}
				
				if (user_city [0] == mna_city [0] && user_city [1] == mna_city [1] &&
					gl.Route [mna_user_idx][i].classify == gl.Route [user_idx][j].classify) {
					tmp_just = 1;
					
					// If either matching route has a stop-over, the absorbed route's planes are
					// only detached (route_idx -1) and nothing is added.
					if (gl.Route [mna_user_idx][i].stop_over > 0 || gl.Route [user_idx][j].stop_over > 0) {  /// 인수 노선이 경유편
						for (tmp_num = 0; tmp_num < 5; tmp_num++) {
							if (gl.Route [mna_user_idx][i].plane_idx [tmp_num] > 0)
								gl.Plane [user_idx][gl.PlaneArrayIndex [user_idx, gl.Route [mna_user_idx][i].plane_idx [tmp_num] + tmp_pidx]].route_idx = -1;
						}
					}
					else {
						tmp_count = 0;
						tmp_num = 0;
						// Fills the buyer route's empty slots (negative plane_idx) with absorbed
						// planes in order. Each plane's GetMaxSchedule count is added to the
						// schedule and to used slots at both cities. With two empty slots and
						// three planes, two join and the next loop detaches the third.
						for (pidx = 0; pidx < 5; pidx++) {
							if (gl.Route [user_idx][j].plane_idx [pidx] < 0) {
								if (gl.Route [mna_user_idx][i].plane_idx [tmp_count] > 0) {
									gl.Route [user_idx][j].plane_idx [pidx] = gl.Route [mna_user_idx][i].plane_idx [tmp_count] + tmp_pidx;
									tmp_plane_idx = gl.PlaneArrayIndex [user_idx, gl.Route [mna_user_idx][i].plane_idx [tmp_count] + tmp_pidx];
									gl.Plane [user_idx][tmp_plane_idx].route_idx = gl.Route [user_idx][j].idx;
									
									tmp_num += gl.GetMaxSchedule (mna_city [0], mna_city [1], gl.Plane [user_idx][tmp_plane_idx].speed);
									tmp_count++;
								}
							}
						}
						
						for (pidx = tmp_count; pidx < 5; pidx++) {
							if (gl.Route [mna_user_idx][i].plane_idx [pidx] > 0) {
								gl.Plane [user_idx][gl.PlaneArrayIndex [user_idx, gl.Route [mna_user_idx][i].plane_idx [pidx] + tmp_pidx]].route_idx = -1;
							}
						}

						gl.UserAirport [user_idx, mna_city [0]].used_slot += tmp_num;
						gl.UserAirport [user_idx, mna_city [1]].used_slot += tmp_num;

						gl.Route [user_idx][j].schedule += tmp_num;
					}

					break;
				}
			}

			if (tmp_just == 0) {
				if (gl.Route [mna_user_idx][i].stop_over > 0) {  // 인수 노선이 경유편
					// A stop-over leg is checked through its partner leg: the next route when
					// stop_over is 1, the previous one otherwise. If the buyer already flies the
					// partner's pair and class, this leg is dropped and its planes detached.
					if (gl.Route [mna_user_idx][i].stop_over == 1)
						limit_count = i + 1;
					else
						limit_count = i - 1;
					int[] mna_comp_city = new int[2];
					int[] mna_city1 = new int[2];

					if (gl.Route [mna_user_idx][limit_count].city [0] < gl.Route [mna_user_idx][limit_count].city [1]) {
						mna_city1 [0] = gl.Route [mna_user_idx][limit_count].city [0];
						mna_city1 [1] = gl.Route [mna_user_idx][limit_count].city [1];
					}
					else {
						mna_city1 [0] = gl.Route [mna_user_idx][limit_count].city [1];
						mna_city1 [1] = gl.Route [mna_user_idx][limit_count].city [0];
					}

					for (pidx = 0; pidx < gl.RouteNum [user_idx]; pidx++) {
						if (gl.Route [user_idx][pidx].city [0] < gl.Route [user_idx][pidx].city [1]) {
							mna_comp_city [0] = gl.Route [user_idx][pidx].city [0];
							mna_comp_city [1] = gl.Route [user_idx][pidx].city [1];
						}
						else {
							mna_comp_city [0] = gl.Route [user_idx][pidx].city [1];
							mna_comp_city [1] = gl.Route [user_idx][pidx].city [0];
						}

						if (mna_comp_city [0] == mna_city1 [0] && mna_comp_city [1] == mna_city1 [1] &&
							gl.Route [mna_user_idx][limit_count].classify == gl.Route [user_idx][pidx].classify) {
							tmp_just = 1;
							break;
						}
					}
				}
			
				if (tmp_just == 0) {
					// Unmatched routes are copied to the end of the buyer's list. Their schedule
					// is charged to both airports' used slots, and their idx and plane ids are
					// shifted.
					gl.UserAirport [user_idx, gl.Route [mna_user_idx][i].city [0]].used_slot += gl.Route [mna_user_idx][i].schedule;
					gl.UserAirport [user_idx, gl.Route [mna_user_idx][i].city [1]].used_slot += gl.Route [mna_user_idx][i].schedule;
					
					gl.CopyMnARouteData (user_idx, mna_user_idx, midx, i);
					gl.Route [user_idx][midx].idx += tmp_midx;
					for (pidx = 0; pidx < 5; pidx++) {
						if (gl.Route [user_idx][midx].plane_idx [pidx] > 0)
							gl.Route [user_idx][midx].plane_idx [pidx] += tmp_pidx;
					}
					midx++;
				}
				else {
					for (j = 0; j < 5; j++) {
						if (gl.Route [mna_user_idx][i].plane_idx [j] > 0) {
							gl.Plane [user_idx][
									gl.PlaneArrayIndex [user_idx, gl.Route [mna_user_idx][i].plane_idx [j] + tmp_pidx]].route_idx = -1;
						}
					}
				}
			}
		}
		
		gl.RouteNum [user_idx] = midx;
		// The takeover price, 110% of the absorbed fleet's total value, is deducted from
		// CompanyCash[0]: planes worth 1,000,000 cost 1,100,000.
		gl.CompanyCash [0] -= (long)(tmp_mna_money * 1.1f);

		// Zeroing the counts empties the absorbed company. Competitor routes and ranks are then
		// recomputed from the merged data.
		gl.User [mna_user_idx].running = 0;
		gl.User [mna_user_idx].mna = 0;
		gl.RouteNum [mna_user_idx] = 0;
		gl.PlaneNum [mna_user_idx] = 0;
		RouteController.FindCompetitorRoute ();
		UpdateUserRank();
	}
}

/*
 * Runs one turn of decisions for a computer-controlled airline, reading and changing only the
 * shared Global object reached through SceneLoader.gl. The steps run in a fixed order: replace or
 * sell ageing planes, set the cash reserve, buy an airport, buy planes, close weak routes, open
 * routes for idle planes, set fares and service, build airport facilities, refill fuel, and set
 * investment and staff rates. The order matters because later steps reuse earlier results. The
 * flag for planes near the end of their lifetime is computed after the selling step and gates
 * buying, route closing and facility building. The per-city route counts are built once at the
 * start.
 */
using UnityEngine;

/// <summary>
/// Holds only static methods and no instance state.
/// </summary>
public class AIPlayer : MonoBehaviour
{	
	/// <summary>The price an AI pays for an airport: by its level and its city's levels.</summary>
	public static int AirportPrice(int city)
	{
		Global gl = SceneLoader.gl;
		int price = 0;
		int level = gl.AirportInfo[city].level;
		
		// Levels of 7 and above share the top price, and a negative level adds nothing from this
		// ladder. Example: level 3, busi_level 10, tour_level 5 gives 1500000 + (20+5)*400 +
		// 300000 = 1810000.
		if(level >= 7)
			price += 4600000;
		else if(level == 6)
			price += 3400000;
		else if(level == 5)
			price += 2650000;
		else if(level == 4)
			price += 2050000;
		else if(level == 3)
			price += 1500000;
		else if(level == 2)
			price += 1000000;
		else if(level == 1)
			price += 600000;
		else if(level == 0)
			price += 300000;
			
		price += (int)((gl.City[city].busi_level * 2 + gl.City[city].tour_level) * 400);
		price += 300000;
		return price;
	}

	/// <summary>
	/// Acts for the company at index user. Most steps run only on certain turns (TurnNum modulo 3,
	/// 12 or 2), at certain GameLevel values, or after a random draw. Plane and facility purchases
	/// spend only the cash above cash_save.
	/// </summary>
	public static void DoAIPlayer(int user)
	{
		Global gl = SceneLoader.gl;
		// rnd supplies the random start point of every wrap-around city or model scan below, as
		// well as the one-in-N gates.
		System.Random rnd = new System.Random();
		// Counts how many of the company's routes touch each city; a route adds one to each of its
		// two ends. It is filled once here and is not updated when routes are opened or closed
		// later in this call.
		int[] cityroutenum = new int[Global.CITY_NUM];
		
		for(int i=0; i<Global.CITY_NUM; ++i)
			cityroutenum[i] = 0;
		for(int i=0; i<gl.RouteNum[user]; i++)
		{
			cityroutenum[gl.Route[user][i].city[0]]++;
			cityroutenum[gl.Route[user][i].city[1]]++;
		}
		
		for(int i=0; i<gl.PlaneNum[user]; i++)
		{
			// The else break at the end stops this loop at the first plane that does not meet both
			// conditions, so only a leading run of the plane array is ever examined.
			if(gl.Plane[user][i].lifetime_left < 12 && gl.CompanyCash[user] > 70000)	// sell old plane
			{
				if(gl.Plane[user][i].route_idx > 0)		// if the plane is operating
				{
					// ri is the position in the Route array of the route this plane flies; the
					// replacement takes over that entry.
					int ri=gl.getRouteArrayIndex(user, gl.Plane[user][i].route_idx);
					if(ri<0)
						Debug.Log("route_array_idx < 0");
					int new_plane_found = 0;
					
					int dist = gl.GetDistance(gl.Route[user][ri].city[0], gl.Route[user][ri].city[1]);
					int route_classify = gl.Route[user][ri].classify;
					// The old plane's max_payload is the baseline that candidate models are
					// compared against.
					int cur_payload = gl.PlaneInfo[gl.Plane[user][i].model].max_payload;
					
					// The first pass accepts models in production this turn whose range exceeds
					// the route distance and whose payload gives a ratio of 0.5 to 1.5. Example:
					// an old payload of 200 against a candidate of 300 gives 0.67, which passes.
					for(int m=0; m<Global.PLANE_MODEL_NUM; m++)
					{
						if(m == GameConstants.Concorde_Idx)
							continue;
						
						if(gl.PlaneInfo[m].time_production <= gl.TurnNum && gl.PlaneInfo[m].time_prod_end >= gl.TurnNum && gl.PlaneInfo[m].flight_range > dist && 
						   ((float)cur_payload/(float)gl.PlaneInfo[m].max_payload >= 0.5f && (float)cur_payload/(float)gl.PlaneInfo[m].max_payload <= 1.5f))
						{
							// Routes with classify 0 need a model with classes (classnum > 0), and
							// classify 1 needs classnum 0. A model priced 100000 needs at least
							// 152000 cash.
							if(((route_classify == 0 && gl.PlaneInfo[m].classnum > 0) || (route_classify == 1 && gl.PlaneInfo[m].classnum == 0)) && gl.CompanyCash[user] >= gl.PlaneInfo[m].price*1.02f + 50000f)
							{
								Function.AddPlaneForAI(user, m, 1);
								// The new plane is read from the last slot, PlaneNum-1, and takes
								// over the old plane's route. The route's first plane slot is
								// repointed to it, and so is the slot of the second leg at ri+1
								// when the route has a stop-over.
								gl.Plane[user][gl.PlaneNum[user]-1].route_idx = gl.Plane[user][i].route_idx;
								gl.Route[user][ri].plane_idx[0] = gl.Plane[user][gl.PlaneNum[user]-1].idx;
								
								if(gl.Route[user][ri].stop_over > 0)
								{
									gl.Route[user][ri+1].plane_idx[0] = gl.Plane[user][gl.PlaneNum[user]-1].idx;
								}
								
								// The old plane sells for 60% of its value, for example 60000 for
								// a value of 100000, which is also recorded as sale income.
								gl.CompanyCash[user] += (long)(gl.Plane[user][i].value*0.6f);
								gl.User[user].sellplane_income[1] += (int)(gl.Plane[user][i].value*0.6f);
								
								Function.RemovePlane(user, i);
								new_plane_found = 1;
								// Stepping i back makes the outer loop look at index i again after
								// the removal; break ends the model search.
								--i;
								
								break;
							}
						}
					}
					
					if(new_plane_found == 0)
					{
						// This fallback runs only when the first pass found nothing. It widens the
						// payload ratio to 0.3–3.0 and lowers the cash margin to 1.01 times the
						// price plus 50000.
						for(int m=0; m<Global.PLANE_MODEL_NUM; m++)
						{
							if(m == GameConstants.Concorde_Idx)
								continue;
							
							if(gl.PlaneInfo[m].time_production <= gl.TurnNum && gl.PlaneInfo[m].time_prod_end >= gl.TurnNum && gl.PlaneInfo[m].flight_range > dist && 
							   ((float)cur_payload/(float)gl.PlaneInfo[m].max_payload >= 0.3f && (float)cur_payload/(float)gl.PlaneInfo[m].max_payload <= 3.0f))
							{
								if(((route_classify == 0 && gl.PlaneInfo[m].classnum > 0) || (route_classify == 1 && gl.PlaneInfo[m].classnum == 0)) && gl.CompanyCash[user] >= gl.PlaneInfo[m].price*1.01f + 50000f)
								{
									Function.AddPlaneForAI(user, m, 1);
									gl.Plane[user][gl.PlaneNum[user]-1].route_idx = gl.Plane[user][i].route_idx;
									gl.Route[user][ri].plane_idx[0] = gl.Plane[user][gl.PlaneNum[user]-1].idx;
									
									if(gl.Route[user][ri].stop_over > 0)
									{
										gl.Route[user][ri+1].plane_idx[0] = gl.Plane[user][gl.PlaneNum[user]-1].idx;
									}
									
									gl.CompanyCash[user] += (long)(gl.Plane[user][i].value*0.6f);
									gl.User[user].sellplane_income[1] += (int)(gl.Plane[user][i].value*0.6f);
									
									Function.RemovePlane(user, i);
									--i;
									
									break;
								}
							}
						}
					}
				}
				else	// if is not operating
				{
					// A plane flying no route is sold outright for 60% of its value, with no
					// replacement.
					gl.CompanyCash[user] += (long)(gl.Plane[user][i].value*0.6f);
					gl.User[user].sellplane_income[1] += (int)(gl.Plane[user][i].value*0.6f);
					Function.RemovePlane(user, i);
					--i;
				}
			}
			else
				break;
		}
		
		// crit_leftyear is set when any remaining plane has under 12 turns of lifetime. It blocks
		// plane buying and facility building, raises the route profit bar, and makes route closing
		// sell the freed planes.
		int crit_leftyear = 0;
		for(int i=0; i<gl.PlaneNum[user]; ++i)
		{
			if(gl.Plane[user][i].lifetime_left < 12)
			{
				crit_leftyear = 1;
				break;
			}
		}
		
		// The reserve never exceeds current cash and is floored at 0, so a company with negative
		// cash gets a reserve of 0.
		if(gl.CompanyCash[user] < gl.User[user].cash_save)
			gl.User[user].cash_save = (int)gl.CompanyCash[user];
		if(gl.User[user].cash_save < 0)
			gl.User[user].cash_save = 0;
		
		
		
		// buy a new airport
		if(gl.TurnNum % 3 == 0)
		{
			// An airport purchase is tried every third turn, and only with a large reserve or large
			// cash.
			if(gl.User[user].cash_save > 700000 || gl.CompanyCash[user] > 2000000)
			{
				// Starting the best level at 200 means only cities whose busi_level plus
				// tour_level exceeds 200 can be chosen. The highest sum wins, and on a tie the
				// lower city index is kept.
				int airport_city = -1;
				int airport_city_level = 200;
				
				for(int c=0; c<Global.CITY_NUM; ++c)
				{
					// The city must be selected and existing, have an airport with own == 0, and
					// already hold slots for this company.
					if(gl.CitySelection[c] == 1 && gl.City[c].exist == 1 && gl.AirportInfo[c].own == 0 && gl.UserAirport[user,c].owned_slot > 0 && gl.City[c].busi_level + gl.City[c].tour_level > airport_city_level)
					{
						airport_city = c;
						airport_city_level = (int)(gl.City[c].busi_level + gl.City[c].tour_level);
					}
				}
				
				if(airport_city >= 0)
				{
					int price = AirportPrice(airport_city);
					
					if(gl.CompanyCash[user] >= price)
					{
						gl.User[user].cash_save -= price;
						if(gl.User[user].cash_save < 0)
							gl.User[user].cash_save = 0;
						gl.CompanyCash[user] -= price;
						// Ownership is stored as user+1, so user 0 is stored as 1 and 0 stays the
						// unowned value tested above.
						gl.AirportInfo[airport_city].own = user + 1;
					}
				}
			}
		}
		
		// Buying stops while any plane is near the end of its lifetime, or once the plane count
		// reaches 3490 or the route count reaches 1990.
		if(crit_leftyear == 0 && gl.PlaneNum[user] < 3490 && gl.RouteNum[user] < 1990)
		{
			// Planes are bought during the first 300 turns after StartTurnNum, or later while
			// value_history[0] exceeds value_history[12] by more than 300.
			if(gl.TurnNum - gl.StartTurnNum < 300 || gl.User[user].value_history[0] - gl.User[user].value_history[12] > 300)
			{
				// localplane_num_limit is how many copies of the chosen model may be bought this
				// turn: 2, 4 or 6 for GameLevel 0, 1 or 2.
				int localplane_num_limit = 2;
				int plane_price_limit = 100000;
				int plane_price_limit2 = 200000;
				if(gl.GameLevel == 0)
				{
					plane_price_limit = 150000;
				}
				if(gl.GameLevel == 1)
				{
					localplane_num_limit = 4;
					plane_price_limit2 = 150000;
				}
				else if(gl.GameLevel == 2)
				{
					localplane_num_limit = 6;
					plane_price_limit2 = 100000;
				}
				
				// Past turn 60 this turn-based ladder replaces the level-0 limit of 150000. Only
				// models priced below the limit are considered.
				if(gl.TurnNum > 600)
					plane_price_limit = 400000;
				else if(gl.TurnNum > 480)
					plane_price_limit = 350000;
				else if(gl.TurnNum > 360)
					plane_price_limit = 300000;
				else if(gl.TurnNum > 240)
					plane_price_limit = 250000;
				else if(gl.TurnNum > 120)
					plane_price_limit = 200000;
				else if(gl.TurnNum > 60)
					plane_price_limit = 150000;
				
				int buy_local;
				// Only a company with ai_character 1 may buy local planes, after turn 60 and on a
				// one-in-four draw.
				if(gl.TurnNum > 60 && gl.User[user].ai_character == 1 && rnd.Next(0,4) == 0)
					buy_local = 1;
				else
					buy_local = 0;
				
				int buyplane = 0;
				// The scan starts at a random model and wraps round the model list, so each model is checked
				// once per turn. Model 94 is always skipped.
				int k = rnd.Next(0,Global.PLANE_MODEL_NUM);
				for(int p=0; p<Global.PLANE_MODEL_NUM; p++)
				{
					if(k == GameConstants.Concorde_Idx || gl.PlaneInfo[k].time_production > gl.TurnNum || gl.PlaneInfo[k].time_prod_end < gl.TurnNum || gl.PlaneInfo[k].price >= plane_price_limit)
					{
						k = (k+1)%Global.PLANE_MODEL_NUM;
						continue;
					}
					
					// Without the local choice, the model must have classes and a range over 2700.
					// With it, the model must have no classes and a max_payload under 133.
					if((buy_local == 0 && gl.PlaneInfo[k].classnum > 0 && gl.PlaneInfo[k].flight_range > 2700) || (buy_local == 1 && gl.PlaneInfo[k].classnum == 0 && gl.PlaneInfo[k].max_payload < 133))
					{
						for(int n=0; n<localplane_num_limit; n++)
						{
							// Each copy needs free cash, meaning cash minus cash_save, of at least
							// 1.1 times the price. A 100000 plane needs 110000 free.
							if(gl.CompanyCash[user] - gl.User[user].cash_save >= gl.PlaneInfo[k].price*1.1f)
							{
								Function.AddPlaneForAI(user, k, 0);
							}
							else
							{
								buyplane = 1;
								break;
							}
						}
						// The first matching model ends the scan whether or not any copy was
						// affordable.
						buyplane = 1;
						break;
					}
					
					k = (k+1)%Global.PLANE_MODEL_NUM;
					
					if(buyplane == 1)
						break;
				}
			}
		}
		
		// close unprofitable routes
		if(gl.GameLevel > 0)
		{
			// Closing runs twice a year, when TurnNum modulo 12 is 1 or 6, and only at GameLevel
			// above 0.
			if(gl.TurnNum % 12 == 1 || gl.TurnNum % 12 == 6)
			{
				int profit_limit;
				if(crit_leftyear == 1)
					profit_limit = 1200;
				else
					profit_limit = 700;
				
				// The loop walks backwards so that shifting later routes down after a removal does
				// not skip any entry that is still unchecked.
				for(int i=gl.RouteNum[user]-1; i>=0; i--)
				{
					if(gl.Route[user][i].stop_over == 0)
					{
						// Because && binds tighter than ||, a route with no first plane is closed
						// at any age. Otherwise a direct route is closed once it is more than 6
						// turns old and its profit[0] is below 700, or below 1200 when
						// crit_leftyear is set.
						if(gl.Route[user][i].start_turn + 6 < gl.TurnNum && gl.Route[user][i].profit[0] < profit_limit || gl.Route[user][i].plane_idx[0] == -1)
						{
							// Each of up to five plane slots is detached from the route. While
							// crit_leftyear is set, the plane is also sold for 80% of its value.
							for(int j=0; j<5; j++)
							{
								if(gl.Route[user][i].plane_idx[j] > -1)
								{
									int plane_array_idx = gl.getPlaneArrayIndex(user, gl.Route[user][i].plane_idx[j]);
									gl.Plane[user][plane_array_idx].route_idx = -1;
									if(crit_leftyear == 1)
									{
										gl.CompanyCash[user] += (long)(gl.Plane[user][plane_array_idx].value*0.8f);
										gl.User[user].sellplane_income[1] += (int)(gl.Plane[user][plane_array_idx].value*0.8f);
										Function.RemovePlane(user, plane_array_idx);
									}
								}
							}
							
							// The route's schedule is returned from the company's owned slots at
							// both end cities.
							gl.UserAirport[user, gl.Route[user][i].city[0]].owned_slot -= gl.Route[user][i].schedule;
							gl.UserAirport[user, gl.Route[user][i].city[1]].owned_slot -= gl.Route[user][i].schedule;
							
							// Later routes are copied down one place and RouteNum drops, so the
							// array stays packed.
							for(int j=i; j<gl.RouteNum[user]-1; j++)
							{
								gl.CopyRouteData(user, j, j+1);
								gl.CopyRoutePreData(user, j, j+1);
							}
							gl.RouteNum[user]--;
						}
					}
					else if(gl.Route[user][i].stop_over == 1)
					{
						// An entry with stop_over 1 is treated as the first of a pair with entry
						// i+1. The pair closes after 12 turns if its two profit[0] values sum to
						// under 3000, or at any age if it has no first plane.
						if(gl.Route[user][i].start_turn + 12 < gl.TurnNum && gl.Route[user][i].profit[0] + gl.Route[user][i+1].profit[0] < 3000 || gl.Route[user][i].plane_idx[0] == -1)
						{
							for(int j=0; j<5; j++)
							{
								if(gl.Route[user][i].plane_idx[j] > -1)
								{
									int plane_array_idx = gl.getPlaneArrayIndex(user, gl.Route[user][i].plane_idx[j]);
									gl.Plane[user][plane_array_idx].route_idx = -1;
									if(crit_leftyear == 1)
									{
										gl.CompanyCash[user] += (long)(gl.Plane[user][plane_array_idx].value*0.8f);
										gl.User[user].sellplane_income[1] += (int)(gl.Plane[user][plane_array_idx].value*0.8f);
										Function.RemovePlane(user, plane_array_idx);
									}
								}
							}
							
							// Both legs of the pair release their slots and are removed together.
							int remove_num = 2;
							int[] remove_route = new int[2];
							remove_route[0] = i;
							remove_route[1] = i+1;
							
							for(int j=0; j<remove_num; j++)
							{
								gl.UserAirport[user, gl.Route[user][remove_route[j]].city[0]].owned_slot -= gl.Route[user][remove_route[j]].schedule;
								gl.UserAirport[user, gl.Route[user][remove_route[j]].city[1]].owned_slot -= gl.Route[user][remove_route[j]].schedule;
							}
							
							// Entries after the pair shift down by two places.
							for(int j=i; j<gl.RouteNum[user]-remove_num; j++)
							{
								gl.CopyRouteData(user, j, j+remove_num);
								gl.CopyRoutePreData(user, j, j+remove_num);
							}
							gl.RouteNum[user] -= remove_num;
						}
					}
				}
			}
		}
		
		 // establish new route
		int[] cities = new int[3];
		// The hub's route limit and the share of selected cities searched for a destination grow
		// with GameLevel: 8 and 20%, 12 and 40%, or 16 and 60%.
		int main_city_limit = 8;
		int search_num1 = (int)(gl.SelectedCityNum * 0.2f);
		if(gl.GameLevel == 1)
		{
			main_city_limit = 12;
			search_num1 = (int)(gl.SelectedCityNum * 0.4f);
		}
		else if(gl.GameLevel == 2)
		{
			main_city_limit = 16;
			search_num1 = (int)(gl.SelectedCityNum * 0.6f);
		}
		
		for(int i=0; i<gl.PlaneNum[user]; i++)
		{
			// A plane gets a route only if it is idle and not on order, has more than 12 turns of
			// lifetime left, and the route count is under 1995.
			if(gl.RouteNum[user] < 1995 && gl.Plane[user][i].lifetime_left > 12 && gl.Plane[user][i].route_idx == -1 && gl.Plane[user][i].order_status == 0)	// no operating plane
			{
				int local_flag;
				if(gl.PlaneInfo[gl.Plane[user][i].model].classnum == 0)	// plane capacity
				{
					local_flag = 1;	// is local flight
				}
				else
				{
					local_flag = 0;	// is international flight
				}
				
				int long_range = 0;
				
				// A plane with classes and a range of at least 9800 opens a two-leg route and
				// searches every selected city. search_num1 stays at SelectedCityNum for the rest
				// of this loop.
				if(local_flag == 0 && gl.PlaneInfo[gl.Plane[user][i].model].flight_range >= 9800)
				{
					long_range = 1;
					search_num1 = gl.SelectedCityNum;
				}
				
				// The main city is the first city while it has fewer routes than the limit.
				// Otherwise the choice goes to the highest-level city with more than 25 free slots
				// and at least 2, but fewer than three times the limit, routes.
				if(cityroutenum[gl.MainCity[user]] < main_city_limit)
				{
					cities[0] = gl.MainCity[user];
				}
				else
				{
					int best_level = 0;
					cities[0] = -1;

					for(int c=0; c<Global.CITY_NUM; ++c)
					{
						if(gl.CitySelection[c] == 1 && gl.City[c].exist == 1)
						{
							int add_level;
							
							if(local_flag == 0)
							{
								add_level = (int)(gl.City[c].busi_level + gl.City[c].tour_level);
							}
							else
							{
								add_level = (int)(gl.City[c].busi_level);
							}
							
							if(gl.AirportInfo[c].total_slot - gl.AirportInfo[c].used_slot > 25 && cityroutenum[c] > 1 && cityroutenum[c] < main_city_limit*3 && add_level > best_level)
							{
								cities[0] = c;
								best_level = add_level;
							}
						}
					}
					
					// If no city passed, cities with exactly one route and more than 25 free slots
					// are tried instead.
					if(cities[0] < 0)
					{
						for(int c=0; c<Global.CITY_NUM; ++c)
						{
							if(gl.CitySelection[c] == 1 && gl.City[c].exist == 1)
							{
								int add_level;
								
								if(local_flag == 0)
								{
									add_level = (int)(gl.City[c].busi_level + gl.City[c].tour_level);
								}
								else
								{
									add_level = (int)(gl.City[c].busi_level);
								}
								
								if(gl.AirportInfo[c].total_slot - gl.AirportInfo[c].used_slot > 25 && cityroutenum[c] == 1 && add_level > best_level)
								{
									cities[0] = c;
									best_level = add_level;
								}
							}
						}
					}
				}
				if(cities[0] >= 0)
				{
					int search_num = 0;
					int max_level = 0;
					
					if(long_range == 0)
					{
						// The scan starts at a random city and wraps round. Only cities that are
						// selected, existing, not the hub and served by fewer than 3 companies
						// count toward search_num1, including those that CheckRouteInTwoCity then
						// rejects.
						int selected_city1 = rnd.Next(0,Global.CITY_NUM);

						cities[1] = -1;
						
						for(int j=0; j<Global.CITY_NUM; ++j)
						{
							if(gl.CitySelection[selected_city1] == 1 && gl.City[selected_city1].exist == 1 && selected_city1 != cities[0] && gl.RouteSum[cities[0],selected_city1].company_num [local_flag]<3)
							{
								if(Function.CheckRouteInTwoCity(user, cities[0], selected_city1, local_flag) == 0)
								{
									int distance = gl.GetDistance(cities[0], selected_city1);
									int max_schedule = gl.GetMaxSchedule(cities[0], selected_city1, gl.Plane[user][i].speed);
									// The minimum distance is 200, or 40% of the plane's range
									// when the range is over 7000; a 9000 range needs more than
									// 3600. The destination must also have more free slots than
									// the maximum schedule.
									int dist_limit = 200;
									if(gl.Plane[user][i].flight_range > 7000)
									{
										dist_limit = (int)(gl.Plane[user][i].flight_range*0.4f);
									}
									if(distance > dist_limit && gl.Plane[user][i].flight_range >= distance 
									   && gl.AirportInfo[selected_city1].total_slot - gl.AirportInfo[selected_city1].used_slot > max_schedule)
									{
										int add_level;
										
										if(local_flag == 0)
										{
											add_level = (int)(gl.City[selected_city1].busi_level + gl.City[selected_city1].tour_level);
										}
										else
										{
											add_level = (int)(gl.City[selected_city1].busi_level);
										}
										
										// The score adds 0.02 per distance unit. Example: busi 30
										// plus tour 20 at distance 3000 scores 50 + 60 = 110.
										add_level += (int)(distance*0.02f);
										
										if(add_level > max_level)
										{
											cities[1] = selected_city1;
											max_level = add_level;
										}
									}
								}
								
								search_num++;
								if(search_num >= search_num1)
								{
									break;
								}
							}
							selected_city1 = (selected_city1+1)%Global.CITY_NUM;
						}
						
						if(cities[1] >= 0)
						{
							// The new route uses plane i. The number of companies on the city pair
							// is raised in both directions, so the limit of 3 holds either way.
							Function.AddNewRoute(user, local_flag, cities , i);
							gl.RouteSum[cities[0],cities[1]].company_num [local_flag]++;
							gl.RouteSum[cities[1],cities[0]].company_num [local_flag]++;
							
							// Local routes make sure a warehouse exists at both end cities.
							if(local_flag == 1)
							{
								if(gl.UserAirport[user, cities[0]].warehouse == 0)
									gl.UserAirport[user, cities[0]].warehouse = 1;
								if(gl.UserAirport[user, cities[1]].warehouse == 0)
									gl.UserAirport[user, cities[1]].warehouse = 1;
							}
						}
					}
					else
					{
						int selected_city1 = rnd.Next(0,Global.CITY_NUM);

						int max_level2 = 0;
						int distance1=0;
						
						cities[1] = -1;
						
						for(int j=0; j<Global.CITY_NUM; ++j)
						{
							if(gl.CitySelection[selected_city1] == 1 && gl.City[selected_city1].exist == 1 && selected_city1 != cities[0] && gl.RouteSum[cities[0],selected_city1].company_num [local_flag]<3)
							{
								if(Function.CheckRouteInTwoCity(user, cities[0], selected_city1, local_flag) == 0)
								{
									int distance = gl.GetDistance(cities[0], selected_city1);
									
									distance = gl.GetDistance(cities[0], selected_city1);
									int dist_limit = 7000;
									// The first leg must be longer than 7000, within the plane's
									// range, and end at a city with more than 10 free slots. It is
									// scored on busi_level plus tour_level only.
									if(distance > dist_limit && gl.Plane[user][i].flight_range >= distance && gl.AirportInfo[selected_city1].total_slot - gl.AirportInfo[selected_city1].used_slot > 10)
									{
										int add_level;
										add_level = (int)(gl.City[selected_city1].busi_level + gl.City[selected_city1].tour_level);
										
										if(add_level > max_level2)
										{
											cities[1] = selected_city1;
											max_level2 = add_level;
											distance1 = distance;
										}
									}
								}
								search_num++;
								if(search_num >= search_num1)
								{
									break;
								}
							}
							selected_city1 = (selected_city1 + 1)%Global.CITY_NUM;
						}
						
						// With no first leg found, this plane stays idle and the loop moves on to
						// the next plane.
						if(cities[1] < 0)
						{
							continue;
						}
						
						// find second city

						selected_city1 = rnd.Next(0,Global.CITY_NUM);

						search_num = 0;
						max_level = 0;
						
						cities[2] = -1;

						for(int j=0; j<Global.CITY_NUM; ++j)
						{
							if(gl.CitySelection[selected_city1] == 1 && gl.City[selected_city1].exist == 1 && selected_city1 != cities[0] && selected_city1 != cities[1] && gl.RouteSum[cities[1],selected_city1].company_num [local_flag] < 3)
							{
								if(Function.CheckRouteInTwoCity(user, cities[1], selected_city1, local_flag) == 0)
								{
									int distance = gl.GetDistance(cities[1], selected_city1);
									int distance1a = gl.GetDistance(cities[0], selected_city1);
									int dist_limit = 500;
									// The second leg must be longer than 500, within range, and
									// sum with the first leg to at least 13000. The direct
									// distance from the hub to the third city must be at least
									// 10000 and longer than either leg. Example: legs of 7500 and
									// 6000 with a direct distance of 11000 pass.
									if(distance > dist_limit && gl.Plane[user][i].flight_range >= distance && (distance1+distance) >= 13000 && distance1a >= 10000 && distance1a > distance1 && distance1a > distance && gl.AirportInfo[selected_city1].total_slot - gl.AirportInfo[selected_city1].used_slot > 10)
									{
										int add_level;
										add_level = (int)(gl.City[selected_city1].busi_level + gl.City[selected_city1].tour_level);
										if(add_level > max_level)
										{
											cities[2] = selected_city1;
											max_level = add_level;
										}
									}
								}
								
								search_num++;
								if(search_num >= search_num1)
								{
									break;
								}
							}
							selected_city1 = (selected_city1 + 1)%Global.CITY_NUM;
						}
						
						if(cities[1] >= 0 && cities[2] >= 0)
						{
							// Both city pairs of the two-leg route have their company counts
							// raised in both directions.
							Function.AddNewStopoverRoute(user, 0, cities, i);
							gl.RouteSum[cities[0],cities[1]].company_num [local_flag]++;
							gl.RouteSum[cities[1],cities[0]].company_num [local_flag]++;
							gl.RouteSum[cities[1],cities[2]].company_num [local_flag]++;
							gl.RouteSum[cities[2],cities[1]].company_num [local_flag]++;
						}
					}
				}
			}
		}
		
		// Decide Fare
		if(gl.TurnNum % 12 == 1 && gl.GameLevel == 0 || ((gl.TurnNum % 12 == 1 || gl.TurnNum % 12 == 6) && gl.GameLevel == 1) || gl.TurnNum % 2 == 0 && gl.GameLevel == 2)
		{
			// Fares are updated yearly at GameLevel 0, twice a year at level 1, and every even
			// turn at level 2. fuel_bonus sets the lowest fare allowed as a fraction of the
			// class's base fare.
			float fuel_bonus=1f;
			if(gl.GameLevel == 0)
				fuel_bonus = 1f;
			else if(gl.GameLevel == 1)
				fuel_bonus = 0.85f;
			else
				fuel_bonus = 0.7f;
			
			// Per-class multipliers on the route's basic fare, for class slots 0, 1 and 2.
			float[] ClassFareConst = new float[3] { 1.0f, 2.5f, 5.0f };
			
			// A seasonal factor indexed by TurnNum modulo 12.
			float[] new_f = new float[12] {1.3f,1.0f,0.9f,0.85f,0.8f,0.9f,1.0f,1.25f,1.3f,1.0f,0.9f,0.85f};
			
			for(int i=0; i<gl.RouteNum[user]; i++)
			{
				if(gl.Route[user][i].schedule > 0)
				{
					int classid = gl.Route[user][i].classify;
					int base_fare = gl.GetBasicFare(gl.Route[user][i].city[0], gl.Route[user][i].city[1], classid);
					
					for(int j=0; j<3; j++)
					{
						if(gl.Route[user][i].total_seat[j] > 0)
						{
							float orig_fare = base_fare * ClassFareConst[j];
							
							// Occupancy is divided by the current season's factor, unless it is
							// already 100 or more. Example: 72 at factor 1.25 gives 57.6.
							float current_occupancy = 100f;
							if(gl.Route[user][i].occupancy_class[j] < 100)
								current_occupancy = gl.Route[user][i].occupancy_class[j] / new_f[gl.TurnNum % 12];
							
							// On the turn after a route opens, the base fare is set to 1.0 to 1.3
							// times the class fare by occupancy band. At 50 or above, fare_base is
							// left unchanged.
							if(gl.Route[user][i].start_turn + 1 == gl.TurnNum )
							{
								if(current_occupancy < 20f)
									gl.Route[user][i].fare_base[j] = (int)(orig_fare * 1.0f);
								else if(current_occupancy < 30f)
									gl.Route[user][i].fare_base[j] = (int)(orig_fare * 1.1f);
								else if(current_occupancy < 40f)
									gl.Route[user][i].fare_base[j] = (int)(orig_fare * 1.2f);
								else if(current_occupancy < 50f)
									gl.Route[user][i].fare_base[j] = (int)(orig_fare * 1.3f);
							}
							else if(gl.Route[user][i].start_turn + 5 < gl.TurnNum)
							{
								// After the first 5 turns, the base fare moves up by a tenth of
								// the class fare when occupancy is over 90, and down by the same
								// amount when it is under 70.
								if(current_occupancy > 90f)
									gl.Route[user][i].fare_base[j] += (int)(orig_fare*0.1f);
								else if(current_occupancy < 70f)
									gl.Route[user][i].fare_base[j] -= (int)(orig_fare*0.1f);
							}
							
						
							// The charged fare applies 60% of next turn's seasonal change: a
							// factor of 1.3 gives 1.18 times the base. At 90 or more occupancy, a
							// seasonal fall is not passed on.
							if(current_occupancy < 90f)
								gl.Route[user][i].fare[j] = (int)(gl.Route[user][i].fare_base[j]*((new_f[(gl.TurnNum+1)%12]-1f)*0.6f+1f));
							else if(new_f[(gl.TurnNum+1)%12]-1f > 0f)
								gl.Route[user][i].fare[j] = (int)(gl.Route[user][i].fare_base[j]*((new_f[(gl.TurnNum+1)%12]-1f)*0.6f+1f));
							else
								gl.Route[user][i].fare[j] = gl.Route[user][i].fare_base[j];
							
							// The fare is clamped between fuel_bonus and 1.6 times the class fare.
							// Example: a class fare of 1250 at level 1 stays between 1062 and
							// 2000.
							if(gl.Route[user][i].fare[j] < fuel_bonus*orig_fare)
								gl.Route[user][i].fare[j] = (int)(fuel_bonus*orig_fare);
							else if(gl.Route[user][i].fare[j] > orig_fare * 1.6f)
								gl.Route[user][i].fare[j] = (int)(1.6f*orig_fare);
						}
					}
				}
			}
		}
		
		// SET SERVICE
		if(gl.TurnNum % 12 == 1 || gl.TurnNum % 12 == 6)
		{
			for(int i=0; i<gl.RouteNum[user]; i++)
			{
				// Service is set only for classify 0 routes that are scheduled and more than 7
				// turns old.
				if(gl.Route[user][i].classify == 0 && gl.Route[user][i].schedule > 0 && gl.Route[user][i].start_turn + 7 < gl.TurnNum)
				{
					int service_cost;
					
					int dist = gl.GetDistance(gl.Route[user][i].city[0], gl.Route[user][i].city[1]);
					// Example: distance 6000 gives 0.5 + 0.01 = 0.51. The rate reaches 1 at about
					// 11880.
					float dist_rate = Mathf.Min(dist / 12000.0f + 0.01f, 1.0f);
					
					// The maximum service cost is 69, 46 or 23 for GameLevel 0, 1 or 2.
					service_cost = (3 - gl.GameLevel)*23;
					
					// Example: a GetRoutePassenger value of 85 gives min(15,30)/30 = 0.5, so the
					// service level is 50 and the cost is (int)(69*0.51*0.5) = 17 at level 0.
					float level_rate = Mathf.Min(100 - Function.GetRoutePassenger(true, gl.Route[user][i].passenger[0]),30)/30f;
					
					gl.Route[user][i].service_cost = (int)(service_cost*dist_rate*level_rate);
					
					gl.Route[user][i].service_level = 100f*level_rate;
					
					// Routes whose passenger value is below 50 are logged with their inputs.
					if(Function.GetRoutePassenger(true, gl.Route[user][i].passenger[0]) < 50)
					{
						Debug.Log ("["+gl.CompanyName[user]+"/"+gl.City[gl.Route[user][i].city[0]].name + "-" + gl.City[gl.Route[user][i].city[1]].name+ "]" + "Service Log : " + Function.GetRoutePassenger(true, gl.Route[user][i].passenger[0]));
						Debug.Log ("Cost/Level/Distance/distance_rate/max_cost : " + gl.Route[user][i].service_cost + " / " + gl.Route[user][i].service_level + " / " + dist + " / " + dist_rate + " / " + service_cost);
					}
				}
			}
		}
		
		// build travel agency, limousine, fuel tank, mnt center
		if(gl.TurnNum % 3 == 1 && crit_leftyear == 0 && gl.RouteNum[user] > 12 && rnd.Next(0,4) == 0)
		{
			// Starting at a random city and wrapping round, the first city with more than 6 routes
			// gets a travel agency if free cash covers it, otherwise a limousine. One purchase
			// ends the scan.
			int select_city = rnd.Next(0,Global.CITY_NUM);
			for(int i=0; i<Global.CITY_NUM; i++)
			{
				if(gl.CitySelection[select_city] == 1 && gl.City[select_city].exist == 1 && cityroutenum[select_city] > 6)
				{
					if(gl.UserAirport[user, select_city].travel_agency == 0 && gl.CompanyCash[user] - gl.User[user].cash_save > gl.City[select_city].travel_agency_price)
					{
						gl.UserAirport[user, select_city].travel_agency = 1;
						gl.CompanyCash[user] -= gl.City[select_city].travel_agency_price;
						break;
					}
					else if(gl.UserAirport[user, select_city].limousine == 0 && gl.CompanyCash[user] - gl.User[user].cash_save > gl.City[select_city].limousine_price)
					{
						gl.UserAirport[user, select_city].limousine = 1;
						gl.CompanyCash[user] -= gl.City[select_city].limousine_price;
						break;
					}
				}
				select_city = (select_city+1)%Global.CITY_NUM;
			}
		}
		
		// The tank total is summed before any tank is added below, so this turn's refill uses the
		// old capacity.
		int total_fuel_tank_level=0;
		for(int i=0; i<Global.CITY_NUM; i++)
		{
			if(gl.CitySelection[i] == 1 && gl.City[i].exist == 1)
			{
				total_fuel_tank_level += gl.UserAirport[user,i].fuel_tank;
			}
		}
		
		if(gl.GameLevel > 0 && rnd.Next(0,3) == 0)
		{
			float consume_rate;
			if(gl.GameLevel == 2)
				consume_rate = 1.0f;
			else
				consume_rate = 0.7f;
			
			// Each tank level holds 40 units. A new level is added when scaled fuel consumption
			// exceeds capacity, on a one-in-three draw at GameLevel above 0.
			if(gl.User[user].fuel_consumption * consume_rate > 40* total_fuel_tank_level)
			{
				int select_city = rnd.Next(0,Global.CITY_NUM);
				for(int i=0; i<Global.CITY_NUM; i++)
				{
					// One tank level is added at the first city with any route from a random
					// start, up to 3 levels per city.
					if(cityroutenum[select_city] > 0 && gl.UserAirport[user,select_city].fuel_tank < 3)
					{
						gl.UserAirport[user,select_city].fuel_tank++;
						break;
					}
					select_city = (select_city+1)%Global.CITY_NUM;
				}
			}
		}
		
		// When holding falls below half of capacity, it is filled to capacity. The denominator
		// equals capacity, so the average is weighted by units. Example: capacity 400, holding 100
		// at 50 and a fuel price of 60 give (5000 + 300*48)/400 = 48.
		if(total_fuel_tank_level > 0 && gl.HoldingFuel[user] < 40*total_fuel_tank_level*0.5f)
		{
			gl.AveFuelPrice[user] = (int)((gl.AveFuelPrice[user]*gl.HoldingFuel[user] + gl.FuelPrice*0.8f*(40*total_fuel_tank_level - gl.HoldingFuel[user]))/(gl.HoldingFuel[user]+(40*total_fuel_tank_level - gl.HoldingFuel[user])));
			if(gl.GameLevel == 0)
				gl.CompanyCash[user] -= (long)((40*total_fuel_tank_level - gl.HoldingFuel[user])*gl.FuelPrice*0.8f);
			else if(gl.GameLevel == 1)
				gl.CompanyCash[user] -= (long)((40*total_fuel_tank_level - gl.HoldingFuel[user])*gl.FuelPrice*0.7f);
			else if(gl.GameLevel == 2)
				gl.CompanyCash[user] -= (long)((40*total_fuel_tank_level - gl.HoldingFuel[user])*gl.FuelPrice*0.6f);
			
			gl.HoldingFuel[user] = 40*total_fuel_tank_level;
		}
		
		if(gl.GameLevel > 0)
		{
			// A maintenance depot goes to the first city with more than 7 routes, or more than 5
			// at level 2, that has none.
			int min_city_num = 7;
			if(gl.GameLevel == 2) 
				min_city_num = 5;
			
			int select_city = rnd.Next(0,Global.CITY_NUM);
			for(int i=0; i<Global.CITY_NUM; i++)
			{
				if(cityroutenum[select_city] > min_city_num && gl.UserAirport[user,select_city].mnt_depot < 1)
				{
					gl.UserAirport[user,select_city].mnt_depot = 1;
					break;
				}
				select_city = (select_city+1)%Global.CITY_NUM;
			}
		}
		
		if(gl.GameLevel > 0)
		{
			// A lounge goes to the first city with more than 10 routes, or more than 7 at level 2,
			// that has none.
			int min_city_num = 10;
			if(gl.GameLevel == 2) 
				min_city_num = 7;
			
			int select_city = rnd.Next(0,Global.CITY_NUM);
			for(int i=0; i<Global.CITY_NUM; i++)
			{
				if(cityroutenum[select_city] > min_city_num && gl.UserAirport[user,select_city].lounge < 1)
				{
					gl.UserAirport[user,select_city].lounge = 1;
					break;
				}
				select_city = (select_city+1)%Global.CITY_NUM;
			}
		}
		
		// Decide Service
		if(gl.GameLevel == 0)
		{
			// Advertising in all six channels and service investment default to 3 at GameLevel 0
			// and 4 otherwise.
			for(int i=0; i<6; ++i)
			{
				gl.InvestAdv[user,i] = 3;
			}
			gl.InvestService[user] = 3;
		}
		else
		{
			for(int i=0; i<6; ++i)
			{
				gl.InvestAdv[user,i] = 4;
			}
			gl.InvestService[user] = 4;
		}
		
		for(int i=0; i<6; ++i)
		{
			// Any channel whose NameValue is above 90 drops to 2, and so does service when
			// ServiceLevel is above 90.
			if(gl.NameValue[user,i] > 90f)	gl.InvestAdv[user,i] = 2;
		}
		
		if(gl.ServiceLevel[user] > 90f)	gl.InvestService[user] = 2;
		
		if(gl.GameLevel == 0)
		{
			// EmployeeRate is 1 at GameLevel 0 and 0 at higher levels; SalaryRate follows the
			// company's salary_basis.
			gl.EmployeeRate[user] = 1;
		}
		else
		{
			gl.EmployeeRate[user] = 0;
		}
		
		gl.SalaryRate[user] = gl.User[user].salary_basis;
	}
}

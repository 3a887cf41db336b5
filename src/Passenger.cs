/*
 * Works out, for one route category, how many passengers each player's routes carry in each seat
 * class for the current turn, and writes the counts into the routes' passenger_class. It first
 * builds per-city event bonuses, a fuel-price curve and per-player continent-pair grades. It then
 * visits each unordered city pair once and splits the pair's demand into up to three classes. For
 * each class, demand is shared among the players serving the pair by a weight built from fare,
 * satisfaction, route age, grade and schedule, and is reallocated while routes overflow their
 * seats. Finally it applies facility bonuses, a seat cap and disaster cuts.
 */
using UnityEngine;

public class Passenger : MonoBehaviour {

    /// <summary>
    /// classify must equal a route's classify for that route to be counted. Category 0 uses the
    /// seasonal table, full-strength event bonuses and travel-agency bonuses, and splits demand
    /// across three classes. Any other value uses milder event bonuses and only class 0. Routes
    /// that are not visited keep whatever passenger_class they already held.
    /// </summary>
    public static void CalcPassengerNum(int classify)
    {
        Global gl = SceneLoader.gl;
        int[] event_bonus = new int[Global.CITY_NUM];
        for (int i = 0; i < 486; i++) event_bonus[i] = 0;
        // Scans at most 100 events and stops at the first one whose event_idx is 0, so that entry
        // ends the list. When two events hit the same city the later one overwrites the bonus;
        // bonuses are never summed.
        for (int i = 0; i < 100; i++)
        {
            if (gl.gameEvent[i].event_idx == 0) break;
            // This is the turn just before the event starts (start_turn 5 at TurnNum 4), and it
            // gets a smaller bonus.
            if (gl.gameEvent[i].start_turn - 1 == gl.TurnNum)
            {
                if (gl.gameEvent[i].event_idx == 1) event_bonus[gl.gameEvent[i].city_idx] = 35;
                else if (gl.gameEvent[i].event_idx == 2) event_bonus[gl.gameEvent[i].city_idx] = 25;
                else if (gl.gameEvent[i].event_idx == 3) event_bonus[gl.gameEvent[i].city_idx] = 35;
                else if (gl.gameEvent[i].event_idx == 4) event_bonus[gl.gameEvent[i].city_idx] = 15;
                else if (gl.gameEvent[i].event_idx == 5) event_bonus[gl.gameEvent[i].city_idx] = -20;
            }
            else if (gl.gameEvent[i].start_turn <= gl.TurnNum && gl.gameEvent[i].start_turn + gl.gameEvent[i].period > gl.TurnNum)
            {
                // The event is active while start_turn <= TurnNum < start_turn + period, so start
                // 5 with period 3 covers turns 5 to 7. The values are percentages: 90 later
                // multiplies category 0 demand by 1.9.
                if (gl.gameEvent[i].event_idx == 1) event_bonus[gl.gameEvent[i].city_idx] = 90;
                else if (gl.gameEvent[i].event_idx == 2) event_bonus[gl.gameEvent[i].city_idx] = 60;
                else if (gl.gameEvent[i].event_idx == 3) event_bonus[gl.gameEvent[i].city_idx] = 85;
                else if (gl.gameEvent[i].event_idx == 4) event_bonus[gl.gameEvent[i].city_idx] = 30;
                else if (gl.gameEvent[i].event_idx == 5) event_bonus[gl.gameEvent[i].city_idx] = -70;
            }
        }



        float class_fare, demand;
        int any_room;
        // Per-player working state for the current pair and class. route_pos is the index into
        // Route[p], had_route marks that the player serves it, and has_room marks that the player
        // is still in reallocation.
        int[] had_route = new int[Global.MAX_COMPANY], route_pos = new int[Global.MAX_COMPANY], has_room = new int[Global.MAX_COMPANY];
        int any_route;
        float ramp, fare_ratio, satisfaction_rate;
        // grade[player, continent, continent] multiplies a player's weight by the continents of
        // the two cities.
        float[,,] grade = new float[Global.MAX_COMPANY, 6, 6];
        float[]
                class_percent = new float[Global.MAX_COMPANY], appeal = new float[Global.MAX_COMPANY];
        float totalF;
        float[]
                
            ratio = new float[Global.MAX_COMPANY];
        float currentRatio;
        // Fare multipliers for classes 0, 1 and 2 against the basic fare.
        float[]
                classFareClass = { 1f, 2.5f, 5f };
        // Seasonal demand factor indexed by TurnNum % 12, used only for category 0.
        float[]
                passRate = { 1f,0.9f,0.85f,0.8f,0.9f,1f,1.25f,1.3f,1f,0.9f,0.85f,1.3f };
        // route_check[destination, class, player] holds the index of the player's route from st to
        // that destination, or -1 for none.
        int[,,] route_check = new int[Global.CITY_NUM, 3, Global.MAX_COMPANY];
        float[]
                worldOil = new float[850];
        // Rebuilt on each call. It starts at 10 and each step closes 0.28% of the gap to 110 (10,
        // 10.28, ...), so it rises toward 110 without reaching it. TurnNum indexes it and must
        // stay below 850.
        worldOil[0] = 10.0f;
        for (int i = 1; i < 850; i++)
        {
            worldOil[i] = worldOil[i - 1] + (110.0f - worldOil[i - 1]) * 4 * (0.0007f);
        }
        for (int i = 0; i < gl.TotalPlayerNum; i++)
        {
            // Players that are not running are skipped, so their grade entries stay 0.
            if (gl.User[i].running == 0) continue;

            float[] c = new float[6];


            for (int j = 0; j < 6; j++)
            {
                // Scales the player's value by the curve: a NameValue of 20 at turn 0 gives 20 *
                // 100 / 10 = 200.
                c[j] = gl.NameValue[i, j] * 100 / worldOil[gl.TurnNum];
            }


            for (int k = 0; k < 5; k++)
            {
                for (int j = k + 1; j < 6; j++)
                {
                    float temp;
                    // The larger value of the pair counts twice. With 100 and 40, temp = (200 +
                    // 40) / 3 = 80, and the grade is 80 * 0.0025 + 0.75 = 0.95, stored
                    // symmetrically.
                    if (c[k] > c[j])
                    {
                        temp = (2 * c[k] + c[j]) / 3;
                    }
                    else
                    {
                        temp = (2 * c[j] + c[k]) / 3;
                    }
                    grade[i, j, k] = grade[i, k, j] = temp * 0.0025f + 0.75f;
                }
            }
            for (int j = 0; j < 6; j++)
            {
                // A same-continent pair uses the player's own value, so c = 100 gives a grade of
                // 1.0.
                grade[i, j, j] = c[j] * 0.0025f + 0.75f;
            }
        }

        // Each origin is paired only with destinations above it, so each unordered pair is handled
        // once, from its lower city.
        for (int st = 0; st < 486; st++)
        {
            if (gl.CitySelection[st] == 0 || gl.City[st].exist == 0) continue;
            // Clears the table for the destinations this origin will visit before it is refilled
            // from the routes.
            for (int ed = st + 1; ed < Global.CITY_NUM; ed++)
            {
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < gl.TotalPlayerNum; k++)
                    {
                        route_check[ed, j, k] = -1;
                    }
                }
            }
            int end = 0;
            for (int i = 0; i < gl.TotalPlayerNum; i++)
            {
                if (gl.User[i].running == 0) continue;
                for (int j = 0; j < gl.RouteNum[i]; j++)
                {
                    // end is the larger endpoint, matching the ed > st loop below. If one player
                    // has several qualifying routes between the same cities, the last one written
                    // wins.
                    if (gl.Route[i][j].city[0] == st || gl.Route[i][j].city[1] == st)
                    {
                        if (gl.Route[i][j].city[0] < gl.Route[i][j].city[1]) end = gl.Route[i][j].city[1];
                        else end = gl.Route[i][j].city[0];
                        // A route is recorded only if it matches the category, has a schedule
                        // above 0 and has seats in that class.
                        if (gl.Route[i][j].classify == classify && gl.Route[i][j].schedule > 0)
                        {
                            for (int k = 0; k < 3; k++)
                                if (gl.Route[i][j].total_seat[k] > 0) route_check[end, k, i] = j;
                        }
                    }
                }

            }

            for (int ed = st + 1; ed < Global.CITY_NUM; ed++)
            {
                int dis = gl.GetDistance(st, ed);
                // The pair is skipped when it is shorter than 150 or longer than 20000, or when no
                // company flies it in this category.
                if ((st == ed) || dis < 150 || dis > 20000 || gl.RouteSum[st, ed].company_num[classify] == 0) continue;

                // Business share grows with distance and with both cities' business level. At
                // distance 8320 with both levels at 480 it is (0.1 + 0.1) * 1 = 0.2.
                float busiABrate = ((float)dis / 83200f + 0.1f) * Mathf.Sqrt(((float)gl.City[st].busi_level / 480) * ((float)gl.City[ed].busi_level / 480));

                int rate = gl.GetBasicFare(st, ed, classify);
                float passNum = Function.GetBasicPassenger(classify, st, ed, dis);
                if (classify == 0)
                {
                    // Each endpoint's bonus scales demand by percent, so a bonus of 90 at st alone
                    // gives x1.9.
                    passNum *= (1 + event_bonus[st] * 0.01f) * (1 + event_bonus[ed] * 0.01f);
                    passNum *= passRate[gl.TurnNum % 12];
                }
                else
                {
                    // Other categories feel events at 0.3% per point, so a bonus of 90 gives
                    // x1.27.
                    passNum *= (1 + event_bonus[st] * 0.003f) * (1 + event_bonus[ed] * 0.003f);
                }
                for (int k = 0; k < 3; k++)
                {
                    // For category 1 only class 0 is computed, and class 2 is never reached.
                    if (classify == 1 && (k == 1)) break;
                    any_route = 0;
                    class_fare = rate * classFareClass[k];


                    // For category 0 the shares (1 - 1.2b), b and 0.2b add up to 1, so passNum is
                    // split exactly. With b = 0.2 the classes get 76%, 20% and 4%. For other
                    // categories class 0 takes all of passNum.
                    if (k == 0)
                    {
                        if (classify == 0)
                        {
                            demand = passNum * (1.0f - busiABrate * 1.2f);
                        }
                        else
                        {
                            demand = passNum;
                        }
                    }
                    else if (k == 1)
                    {
                        demand = passNum * busiABrate;
                    }
                    else
                    {
                        demand = passNum * busiABrate * 0.2f;
                    }
                    for (int p = 0; p < gl.TotalPlayerNum; p++)
                    {
                        if (gl.User[p].running == 0) continue;

                        had_route[p] = 0;
                        // 5000 marks a player without a route. It is read only where has_room[p]
                        // or had_route[p] is 1, and both are always set together with route_pos.
                        route_pos[p] = 5000;
                        has_room[p] = 0;
                        if (route_check[ed, k, p] >= 0)
                        {
                            int value = route_check[ed, k, p];
                            route_pos[p] = value;
                            float reference_fare, classRate;
                            int t = -1;
                            // Only the route's first assigned plane is checked. t stays -1 when no
                            // plane is assigned or the index lookup is negative.
                            if (gl.Route[p][value].plane_idx[0] > -1)
                                t = gl.PlaneArrayIndex[p, gl.Route[p][value].plane_idx[0]];
                            if (t >= 0)
                            {
                                if (gl.Plane[p][t].model == GameConstants.Concorde_Idx)
                                {
                                    // A Concorde judges the fare against three times the class
                                    // fare, and its appeal is halved.
                                    reference_fare = class_fare * 3;
                                    classRate = 0.5f;
                                }
                                else
                                {
                                    reference_fare = class_fare;
                                    classRate = 1f;
                                }
                            }
                            else
                            {
                                reference_fare = class_fare;
                                classRate = 1f;
                            }
                            had_route[p] = 1;
                            has_room[p] = 1;
                            any_route = 1;
                            // Ramp for new routes: age 0 gives 0.42, age 4 gives 0.87 and age 9
                            // gives about 0.995, and from age 10 it is 1.
                            if (gl.TurnNum - gl.Route[p][value].start_turn < 10)
                            {
                                ramp = -1.0f / (gl.TurnNum - gl.Route[p][value].start_turn + 1.5f) + 1.09f;
                            }
                            else ramp = 1f;
                            fare_ratio = gl.Route[p][value].fare[k] / reference_fare;
                            satisfaction_rate = gl.Route[p][value].satisfaction * 0.005f + 0.6f;
                            // This equals (1.85 - 0.85 * fare_ratio) times the other factors. At
                            // the reference fare with satisfaction 80 it is 1.0, and at twice the
                            // fare it is 0.15. Above about 2.18 times it goes negative and the
                            // clamp below lifts it to 0.01.
                            appeal[p] = (2 - ((fare_ratio * 0.85f) + 0.15f)) * satisfaction_rate * ramp * classRate;

                            if (appeal[p] < 0.01f) appeal[p] = 0.01f;
                            // The player's weight is appeal times continent grade times (20 +
                            // schedule), so a schedule of 10 gives a factor of 30.
                            ratio[p] = appeal[p] * grade[p, gl.CountryContinent[gl.City[st].country],
                                gl.CountryContinent[gl.City[ed].country]] * (20 + gl.Route[p][value].schedule);
                        }

                    }
                    if (any_route == 1)
                    {
                        // Reallocation runs at most 20 rounds. Each round, players whose demand
                        // exceeds their seats are filled to capacity and dropped, and the reduced
                        // demand is split again among the rest.
                        for (int pp = 0; pp < 20; pp++)
                        {

                            // Example with ratios 3 and 1, appeal 1, demand 400 and seats 200 and
                            // 500. Round 1 gives 300 and 100, so the first player is capped at
                            // 200, overSeat is 100 and demand drops to 200. Round 2 gives the
                            // second player all 200, overSeat is 0, and the pair finishes.
                            totalF = 0f;
                            any_room = 0;
                            for (int p = 0; p < gl.TotalPlayerNum; p++)
                            {
                                if (has_room[p] == 1)
                                {
                                    totalF += ratio[p];
                                    any_room = 1;
                                }
                            }
                            if (any_room == 0) break;
                            for (int p = 0; p < gl.TotalPlayerNum; p++)
                            {
                                if (has_room[p] == 1)
                                {
                                    if (totalF != 0f)
                                    {
                                        // Each remaining player's share of the current demand is
                                        // in proportion to its weight.
                                        class_percent[p] = ratio[p] * demand / totalF;
                                    }
                                    else
                                    {
                                        class_percent[p] = 0;
                                    }
                                }
                                else
                                {
                                    class_percent[p] = 0;
                                }
                            }
                            float overSeat = 0f;
                            for (int p = 0; p < gl.TotalPlayerNum; p++)
                            {
                                if (has_room[p] == 1)
                                {
                                    int count = gl.Route[p][route_pos[p]].total_seat[k];
                                    // The share is multiplied by appeal again, and appeal is
                                    // already inside ratio, so appeal counts twice in the
                                    // passengers carried.
                                    float currentPass = class_percent[p] * appeal[p];
                                    if (currentPass > count)
                                    {

                                        gl.Route[p][route_pos[p]].passenger_class[k] = count;
                                        // The overflow is divided by appeal to convert it back
                                        // into demand units before it is compared with 5.
                                        overSeat += ((currentPass - count) / appeal[p]);
                                        // Takes from the pool the demand that matches the seats
                                        // just filled, in the same units as appeal-scaled shares.
                                        demand -= ((int)(count / appeal[p]));
                                        has_room[p] = 0;
                                    }
                                    else
                                    {
                                        // Truncated to whole passengers. A player still in the
                                        // pool has this value overwritten in each later round.
                                        gl.Route[p][route_pos[p]].passenger_class[k] = (int)currentPass;
                                    }
                                }
                            }
                            // Once less than 5 passengers' worth of demand overflows, or every
                            // player is full, the bonuses are applied and the pair is done. If 20
                            // rounds pass without this, no bonuses are applied.
                            if (overSeat < 5f || System.Array.IndexOf(has_room, 1) < 0)
                            {
                                for (int p = 0; p < gl.TotalPlayerNum; p++)
                                {
                                    if (had_route[p] == 1)
                                    {
                                        int count = gl.Route[p][route_pos[p]].total_seat[k];
                                        // For category 0, a travel agency at either endpoint adds
                                        // 7%, up to x1.14 with both.
                                        currentRatio = 1f;
                                        if (classify == 0)
                                        {

                                            if (gl.UserAirport[p, gl.Route[p][route_pos[p]].city[0]].travel_agency == 1) currentRatio += 0.07f;
                                            if (gl.UserAirport[p, gl.Route[p][route_pos[p]].city[1]].travel_agency == 1) currentRatio += 0.07f;
                                        }
                                        // Bonuses are multiplicative and truncated at each step:
                                        // stop_over gives x1.1, and for classes 1 and 2 a lounge
                                        // at each endpoint gives x1.15.
                                        gl.Route[p][route_pos[p]].passenger_class[k] = (int)(gl.Route[p][route_pos[p]].passenger_class[k] * currentRatio);
                                        if (gl.Route[p][route_pos[p]].stop_over > 0) gl.Route[p][route_pos[p]].passenger_class[k] = (int)(gl.Route[p][route_pos[p]].passenger_class[k] * 1.1f);
                                        if (k > 0)
                                        {
                                            if (gl.UserAirport[p, gl.Route[p][route_pos[p]].city[0]].lounge == 1)
                                                gl.Route[p][route_pos[p]].passenger_class[k] = (int)(gl.Route[p][route_pos[p]].passenger_class[k] * 1.15f);
                                            if (gl.UserAirport[p, gl.Route[p][route_pos[p]].city[1]].lounge == 1)
                                                gl.Route[p][route_pos[p]].passenger_class[k] = (int)(gl.Route[p][route_pos[p]].passenger_class[k] * 1.15f);
                                        }
                                        // The seat cap is applied after the bonuses and before the
                                        // disaster cut.
                                        if (gl.Route[p][route_pos[p]].passenger_class[k] > count) gl.Route[p][route_pos[p]].passenger_class[k] = count;
                                        // Only the first matching disaster slot is used. A down
                                        // rate of 0.3 keeps 70% of the passengers.
                                        if (st == gl.DisasterCity[0] || ed == gl.DisasterCity[0])
                                        {
                                            gl.Route[p][route_pos[p]].passenger_class[k] = (int)(gl.Route[p][route_pos[p]].passenger_class[k] * (1f - gl.DisasterCityDownRate[0]));
                                        }
                                        else if (st == gl.DisasterCity[1] || ed == gl.DisasterCity[1])
                                        {
                                            gl.Route[p][route_pos[p]].passenger_class[k] = (int)(gl.Route[p][route_pos[p]].passenger_class[k] * (1f - gl.DisasterCityDownRate[1]));
                                        }
                                    }
                                }
                                // Ends the reallocation rounds for this class of this pair.
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}

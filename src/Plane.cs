/*
 * Runs per-turn upkeep of every company's fleet and route assignments, all held in the shared
 * Global object from SceneLoader.gl. A route keeps up to five plane ids in plane_idx, where a
 * positive id is an assigned plane; removals shift later slots forward and write -1 into slot 4.
 * Each plane points back through route_idx to the idx of the route carrying it. A stop_over 1
 * route is followed in the array by its second leg, whose schedule and slots mirror it, and
 * several checks pass over stop_over 2 or more entries as second legs. The Check methods repair
 * either side of the plane-route link, while the others count down orders, age and depreciate
 * planes, sell retired ones, swap in spare planes, raise news and alarms, and pick accidents.
 */
using UnityEngine;
using System;

/// <summary>
/// Every member is static and works on SceneLoader.gl; none reads fields of a component instance.
/// </summary>
public class Plane : MonoBehaviour
{

    /// <summary>
    /// Drops plane ids from route slots when getPlaneArrayIndex cannot find them in the company's
    /// fleet, logging each one, so the remaining slot ids can be resolved to fleet entries. Second
    /// legs are scanned like any other route, so a missing id is removed from each leg on its own.
    /// </summary>
    public static void CheckPlaneExist()
    {
        Global gl = SceneLoader.gl;
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            // Companies whose running flag is 0 are left untouched here and in most methods below.
            if (gl.User[user_idx].running == 0)
                continue;
            for (int i = 0; i < gl.RouteNum[user_idx]; ++i)
            {
                for (int j = 0; j < 5; ++j)
                {
                    // Ids of 0 or below mark empty slots.
                    if (gl.Route[user_idx][i].plane_idx[j] <= 0)
                        continue;
                    // A result of -1 means no plane in this company's array carries the id.
                    int k = gl.getPlaneArrayIndex(user_idx, gl.Route[user_idx][i].plane_idx[j]);
                    if (k == -1)
                    {
                        Debug.Log(gl.TurnNum + "turn  -- Plane not exist : " + gl.CompanyName[user_idx] + "  route_idx:" + gl.Route[user_idx][i].idx + "  plane_idx:" + gl.Route[user_idx][i].plane_idx[j]);
                        Debug.Log(user_idx + "route array index = " + i + ", " + gl.City[gl.Route[user_idx][i].city[0]].name + " - " + gl.City[gl.Route[user_idx][i].city[1]].name);
                        // Slots j+1..4 move forward one place and slot 4 becomes -1, keeping the
                        // filled slots packed at the front.
                        for (int k2 = j; k2 < 4; ++k2)
                            gl.Route[user_idx][i].plane_idx[k2] = gl.Route[user_idx][i].plane_idx[k2 + 1];
                        gl.Route[user_idx][i].plane_idx[4] = -1;
                        // Undoing the increment re-checks slot j, which now holds the next id.
                        // Every shift feeds a -1 in at the end, so slot j reaches an empty value
                        // after at most five shifts and the loop moves on. Example: slots 3, 9, 4,
                        // -1, -1 with 9 missing become 3, 4, -1, -1, -1, and slot 1 is checked
                        // again as 4.
                        --j;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Makes the second leg of each stopover pair, the entry right after a stop_over 1 route, match
    /// the first leg in schedule and in every filled slot. Values are copied from the first leg,
    /// and each plane mismatch is logged.
    /// </summary>
    public static void CheckStopoverRoute()
    {
        Global gl = SceneLoader.gl;
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            if (gl.User[user_idx].running == 0)
                continue;
            for (int route_idx = 0; route_idx < gl.RouteNum[user_idx]; ++route_idx)
            {
                // A stop_over 1 entry must be followed by its second leg inside RouteNum, since
                // route_idx + 1 is indexed directly.
                if (gl.Route[user_idx][route_idx].stop_over == 1)
                {
                    if (gl.Route[user_idx][route_idx].schedule != gl.Route[user_idx][route_idx + 1].schedule)
                    {
                        gl.Route[user_idx][route_idx + 1].schedule = gl.Route[user_idx][route_idx].schedule;
                    }
                    for (int plane_index_in_route = 0; plane_index_in_route < 5; ++plane_index_in_route)
                    {
                        // Only slots filled on the first leg are copied; where the first leg is
                        // empty, the second leg's value at that position is left unchanged.
                        if (gl.Route[user_idx][route_idx].plane_idx[plane_index_in_route] > 0 && gl.Route[user_idx][route_idx].plane_idx[plane_index_in_route] != gl.Route[user_idx][route_idx + 1].plane_idx[plane_index_in_route])
                        {
                            Debug.Log(gl.TurnNum + " turn -- Stop over route plane mismatch : " + gl.CompanyName[user_idx] + "  route_idx:" + gl.Route[user_idx][route_idx].idx + "  plane_idx:" + gl.Route[user_idx][route_idx].plane_idx[plane_index_in_route] + "/" +gl.Route[user_idx][route_idx + 1].plane_idx[plane_index_in_route]);
                            gl.Route[user_idx][route_idx + 1].plane_idx[plane_index_in_route] = gl.Route[user_idx][route_idx].plane_idx[plane_index_in_route];

                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Finds plane ids listed more than once across a company's first-leg routes and keeps the
    /// first listing in array order. The others are removed, together with the mirrored slot on
    /// their second legs, and the plane is pointed back at the route that kept it.
    /// </summary>
    public static void CheckPlaneDoubleUse()
    {
        Global gl = SceneLoader.gl;
        // Counts are indexed by plane id, so ids of MAX_ID or more are not counted and are never
        // deduplicated; the array is reset for each company.
        int[] plane_used = new int[Global.MAX_ID];
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            if (gl.User[user_idx].running == 0)
                continue;
            for (int i = 0; i < Global.MAX_ID; ++i)
                plane_used[i] = 0;
            for (int i = 0; i < gl.RouteNum[user_idx]; ++i)
            {
                // Second legs repeat their first leg's planes, so counting them would make every
                // stopover plane look duplicated.
                if (gl.Route[user_idx][i].stop_over >= 2)
                    continue;
                for (int j = 0; j < 5; ++j)
                {
                    if (gl.Route[user_idx][i].plane_idx[j] > 0 && gl.Route[user_idx][i].plane_idx[j] < Global.MAX_ID)
                        ++plane_used[gl.Route[user_idx][i].plane_idx[j]];
                }
            }
            for (int target_plane_idx = 0; target_plane_idx < Global.MAX_ID; ++target_plane_idx)
            {
                // Only ids above 0 were counted, so target 0 never enters this branch.
                if (plane_used[target_plane_idx] > 1)
                {
                    Debug.Log(gl.TurnNum + "turn  -- Plane duplicated use : " + gl.CompanyName[user_idx] + "  " + plane_used[target_plane_idx]);
                    // count numbers the listings of this plane in route order; left_route_idx
                    // stores the idx, not the array index, of the route holding the first one.
                    int count = 0;
                    int left_route_idx = 0;
                    // This rescan skips second legs as the count does; a slot removed from a
                    // first leg is removed from its second leg with it.
                    for (int i = 0; i < gl.RouteNum[user_idx]; ++i)
                    {
                        if (gl.Route[user_idx][i].stop_over >= 2)
                            continue;
                        for (int j = 0; j < 5; ++j)
                        {
                            if (gl.Route[user_idx][i].plane_idx[j] == target_plane_idx)
                            {
                                Debug.Log(gl.City[gl.Route[user_idx][i].city[0]].name + " - " + gl.City[gl.Route[user_idx][i].city[1]].name);
                                ++count;
                                if (count == 1)
                                    left_route_idx = gl.Route[user_idx][i].idx;
                                // Every listing after the first is removed. Example: plane 7 sits
                                // in slot 1 of route A and slot 0 of route B, with A scanned
                                // first. A keeps it, while B's slots shift forward and slot 0 is
                                // read again.
                                if (count > 1)
                                {
                                    // j steps back, so the entry that moves into slot j is checked too.
                                    for (int k = j; k < 4; ++k)
                                        gl.Route[user_idx][i].plane_idx[k] = gl.Route[user_idx][i].plane_idx[k + 1];
                                    gl.Route[user_idx][i].plane_idx[4] = -1;
                                    // A stopover's second leg drops the same slot position, so
                                    // both legs stay aligned slot by slot.
                                    if (gl.Route[user_idx][i].stop_over == 1)
                                    {
                                        for (int k = j; k < 4; ++k)
                                            gl.Route[user_idx][i + 1].plane_idx[k] = gl.Route[user_idx][i + 1].plane_idx[k + 1];
                                        gl.Route[user_idx][i + 1].plane_idx[4] = -1;
                                    }
                                    --j;
                                }
                            }
                        }

                        // This runs after each route in the rescan, so earlier passes may write 0
                        // before the first listing is met. The value left after the last route is
                        // the idx of the route that kept the plane.
                        gl.Plane[user_idx][gl.PlaneArrayIndex[user_idx, target_plane_idx]].route_idx = left_route_idx;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clears route_idx on any assigned plane whose route no longer exists or does not list the
    /// plane in one of its five slots, so the plane counts as unassigned afterwards. Route slot
    /// lists are not changed here.
    /// </summary>
    public static void CheckPlaneDangling()
    {
        Global gl = SceneLoader.gl;
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            if (gl.User[user_idx].running == 0)
                continue;
            for (int plane_array_idx = 0; plane_array_idx < gl.PlaneNum[user_idx]; ++plane_array_idx)
            {
                // A route_idx of 0 or below is taken as no assignment here.
                if (gl.Plane[user_idx][plane_array_idx].route_idx <= 0)
                    continue;
                int flag_plane_exist = 0;
                // RouteArrayIndex maps a route idx to its array position. A negative entry means
                // there is no such route, which leaves flag_plane_exist at 0 and clears the plane.
                int route_array_idx = gl.RouteArrayIndex[user_idx,gl.Plane[user_idx][plane_array_idx].route_idx];
                if (route_array_idx >= 0)
                {
                    for (int j = 0; j < 5; ++j)
                    {
                        // The positive check keeps an empty slot from matching a plane whose idx
                        // is 0 or less.
                        if (gl.Route[user_idx][route_array_idx].plane_idx[j] > 0 && gl.Route[user_idx][route_array_idx].plane_idx[j] == gl.Plane[user_idx][plane_array_idx].idx)
                        {
                            flag_plane_exist = 1;
                            break;
                        }
                    }
                }
                if (flag_plane_exist == 0)
                {
                    Debug.Log(gl.TurnNum + " turn -- Plane dangling : " + route_array_idx + "(route_idx)" + gl.CompanyName[user_idx] + "  plane_idx:" + gl.Plane[user_idx][plane_array_idx].idx + " plane array index = " + plane_array_idx + "  plane's route_idx:" + gl.Plane[user_idx][plane_array_idx].route_idx);
                    gl.Plane[user_idx][plane_array_idx].route_idx = -1;
                }
            }
        }
    }
    /// <summary>
    /// Works the link from the route side: each plane listed in a first-leg route has its route_idx
    /// set to that route's idx when it points elsewhere. Because second legs are skipped, planes on
    /// a stopover end up pointing at the first leg. If a plane is still listed on two routes, the
    /// route later in array order is the one it ends up pointing at.
    /// </summary>
    public static void CheckPlaneWrongAssign()
    {
        Global gl = SceneLoader.gl;
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            if (gl.User[user_idx].running == 0)
                continue;
            for (int route_array_idx = 0; route_array_idx < gl.RouteNum[user_idx]; ++route_array_idx)
            {
                if (gl.Route[user_idx][route_array_idx].stop_over >= 2)
                    continue;
                for (int plane_idx_in_route = 0; plane_idx_in_route < 5; ++plane_idx_in_route)
                {
                    if (gl.Route[user_idx][route_array_idx].plane_idx[plane_idx_in_route] > 0)
                    {
                        // PlaneArrayIndex is indexed by company and plane id and gives the plane's
                        // position in gl.Plane.
                        int planeArrayIdx = gl.PlaneArrayIndex[user_idx,gl.Route[user_idx][route_array_idx].plane_idx[plane_idx_in_route]];

                        // Plane의 route을 검출해낸 다음에 그것이 자기 자신이 아닐 경우.
                        if (gl.Plane[user_idx][planeArrayIdx].route_idx != gl.Route[user_idx][route_array_idx].idx)
                        {
                            Debug.Log(gl.TurnNum + " turn -- 루트에 할당된 비행기가 비행기어레이에 루트정보가 잘못 되어있는 경우 : " + route_array_idx + "(route_idx)" + gl.CompanyName[user_idx] + "  plane_idx:" + gl.Plane[user_idx][planeArrayIdx].idx + " plane array index = " + planeArrayIdx + "  plane's route_idx:" + gl.Plane[user_idx][planeArrayIdx].route_idx);
                            // Only the plane is re-pointed; the route's slot list is left as it
                            // is.
                            gl.Plane[user_idx][planeArrayIdx].route_idx = gl.Route[user_idx][route_array_idx].idx;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Posts news for each plane model whose test, production-start or production-end turn equals
    /// the current turn. These go out as news kinds 0, 1 and 2, with the model index as the first
    /// argument.
    /// </summary>
    public static void SearchNewAirplane()
    {
        Global gl = SceneLoader.gl;
        for (int planeidx = 0; planeidx < Global.PLANE_MODEL_NUM; ++planeidx)
        {
            // Matching is by equality, so each event is posted only on the exact turn it names; a
            // turn this method does not run for passes without that news.
            if (gl.PlaneInfo[planeidx].time_test == gl.TurnNum)
            {
                Info.AddNewNews(0, planeidx, 0, 0, gl.TurnNum);
            }

            if (gl.PlaneInfo[planeidx].time_production == gl.TurnNum)
            {
                Info.AddNewNews(1, planeidx, 0, 0, gl.TurnNum);
            }

            if (gl.PlaneInfo[planeidx].time_prod_end == gl.TurnNum)
            {
                Info.AddNewNews(2, planeidx, 0, 0, gl.TurnNum);
            }
        }
    }
    /// <summary>
    /// Depreciates every delivered plane that is assigned to a route and lowers its satisfaction.
    /// The company's depreciation for the turn is summed into depreciation[0].
    /// </summary>
    public static void UpdatePlaneSatisfactionAndValue()
    {
        Global gl = SceneLoader.gl;
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            // The turn total is zeroed before the running check, so stopped companies also show 0.
            gl.User[user_idx].depreciation[0] = 0;
            if (gl.User[user_idx].running == 0)
                continue;
            for (int plane_array_idx = 0; plane_array_idx < gl.PlaneNum[user_idx]; ++plane_array_idx)
            {
                // order_status 0 marks a delivered plane; planes awaiting delivery or without a
                // route keep their value and satisfaction.
                if (gl.Plane[user_idx][plane_array_idx].order_status == 0 && gl.Plane[user_idx][plane_array_idx].route_idx > 0)
                {
                    // Depreciation stops once value is at or below 1% of the model price, but the
                    // last step can take value under that line. Example: a price of 100000 gives a
                    // threshold of about 1000 and a truncated step of about 410, so a value of
                    // 1200 drops to about 790 and then stays there.
                    if (gl.Plane[user_idx][plane_array_idx].value > gl.PlaneInfo[gl.Plane[user_idx][plane_array_idx].model].price * 0.01f)
                    {
                        int depreciation = (int)(gl.PlaneInfo[gl.Plane[user_idx][plane_array_idx].model].price * 0.0041f);
                        gl.Plane[user_idx][plane_array_idx].value -= depreciation;
                        gl.User[user_idx].depreciation[0] += depreciation;
                    }
                    // Satisfaction falls by 5 per call and is floored at 50; for example, 53
                    // becomes 50, not 48.
                    gl.Plane[user_idx][plane_array_idx].satisfaction -= 5;
                    if (gl.Plane[user_idx][plane_array_idx].satisfaction < 50)
                        gl.Plane[user_idx][plane_array_idx].satisfaction = 50;
                }
            }
        }
    }
    /// <summary>
    /// Counts lifetime_left down by one per call for delivered planes on a route, stopping at -60,
    /// the value ProcessLifetimeEndPlane treats as forced retirement. Idle or undelivered planes do
    /// not age.
    /// </summary>
    public static void UpdatePlaneLifetime()
    {
        Global gl = SceneLoader.gl;
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            if (gl.User[user_idx].running == 0)
                continue;
            for (int plane_array_idx = 0; plane_array_idx < gl.PlaneNum[user_idx]; ++plane_array_idx)
            {
                // Example: -59 becomes -60 and then stays. A value of 1 becomes 0, which is enough
                // for ProcessLifetimeEndPlane's second branch and for MakePlaneAccident to
                // consider the plane.
                if (gl.Plane[user_idx][plane_array_idx].lifetime_left > -60 && gl.Plane[user_idx][plane_array_idx].order_status == 0 && gl.Plane[user_idx][plane_array_idx].route_idx > 0)
                    gl.Plane[user_idx][plane_array_idx].lifetime_left--;
            }
        }
    }
    /// <summary>
    /// Counts each pending order (order_status above 0) down by one per call. For company 0, an
    /// order that reaches 1 is completed at once: a kind 17 delivery alarm for the model is posted
    /// for next turn and order_status is set to 0. Other companies reach 0 one call later, through
    /// the plain decrement.
    /// </summary>
    public static void UpdatePlaneOrderStatus()
    {
        Global gl = SceneLoader.gl;
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            if (gl.User[user_idx].running == 0)
                continue;
            for (int i = 0; i < gl.PlaneNum[user_idx]; ++i)
            {
                if (gl.Plane[user_idx][i].order_status > 0)
                {
                    gl.Plane[user_idx][i].order_status = gl.Plane[user_idx][i].order_status - 1;
                    if (user_idx == 0 && gl.Plane[user_idx][i].order_status == 1)
                    {
                        // Deliveries of the same model in one turn share a single alarm. If a kind
                        // 17 alarm already exists for this model and next turn, its arg[1] is
                        // raised instead of adding a new alarm. The Alarm.Count == 0 branch gives
                        // the same result as finding no match.
                        if (gl.Alarm.Count == 0)
                            Info.AddNewAlarm(17, gl.Plane[user_idx][i].model, 1, 0, gl.TurnNum + 1);
                        else
                        {
                            bool flag = false;
                            int alarm_idx = 0;
                            for (int j = 0; j < gl.Alarm.Count; ++j)
                            {
                                if (gl.Alarm[j].msg_index == 17 && gl.Alarm[j].arg[0] == gl.Plane[user_idx][i].model && gl.Alarm[j].turn == gl.TurnNum + 1)
                                {
                                    flag = true;
                                    alarm_idx = j;
                                    break;
                                }
                            }
                            if (flag)
                                gl.Alarm[alarm_idx].arg[1]++;
                            else
                                Info.AddNewAlarm(17, gl.Plane[user_idx][i].model, 1, 0, gl.TurnNum + 1);
                        }
                        // Skipping the 1-to-0 step means company 0's planes count as delivered one
                        // call sooner than those of other companies.
                        gl.Plane[user_idx][i].order_status = 0;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Retires planes and compacts the company's plane array. A plane at lifetime -60 or below that
    /// still has a route_idx of 0 or more is taken off its route (both legs for a stopover), the
    /// route's schedule is capped, and the plane is sold for 60% of its value. A plane at lifetime
    /// 0 or below with no route is removed, and sold unless its value is 1. A plane still flying
    /// with lifetime between 0 and -59 only raises an alarm on each call.
    /// </summary>
    public static void ProcessLifetimeEndPlane()
    {
        Global gl = SceneLoader.gl;
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            if (gl.User[user_idx].running == 0)
                continue;
            // Walking from the end means a removal only moves entries at or above planeArrayIdx,
            // so entries still to be visited keep their indexes.
            for (int planeArrayIdx = gl.PlaneNum[user_idx] - 1; planeArrayIdx >= 0; --planeArrayIdx)
            {
                // A route_idx of 0 counts as assigned here, unlike the checks above that require
                // more than 0.
                if (gl.Plane[user_idx][planeArrayIdx].lifetime_left <= -60 && gl.Plane[user_idx][planeArrayIdx].route_idx >= 0)
                {
                    // getRouteArrayIndex resolves the route idx stored on the plane to the route's
                    // array position.
                    int route_array_idx = gl.getRouteArrayIndex(user_idx, gl.Plane[user_idx][planeArrayIdx].route_idx);
                    // 진행 루트에서 비행기만 제거해줌. 필요없는 루트는 있어도 큰 문제 없으므로 전량 취소하지 않음. 전량 취소하면 코드가 상당히 지저분해질 것.
                    gl.Plane[user_idx][planeArrayIdx].route_idx = -1;

                    // Only the first slot holding the plane is removed; the rest shift forward and
                    // slot 4 becomes -1.
                    for (int planeIdxInRoute = 0; planeIdxInRoute < 5; ++planeIdxInRoute)
                    {
                        if (gl.Route[user_idx][route_array_idx].plane_idx[planeIdxInRoute] == gl.Plane[user_idx][planeArrayIdx].idx)
                        {
                            for (int k = planeIdxInRoute; k < 4; ++k)
                            {
                                gl.Route[user_idx][route_array_idx].plane_idx[k] = gl.Route[user_idx][route_array_idx].plane_idx[k + 1];
                            }
                            gl.Route[user_idx][route_array_idx].plane_idx[4] = -1;
                            break;
                        }
                    }
                    // After the removal, schedule is capped at the sum of the per-plane maximum
                    // for every plane still listed, each at its own speed, and the loop stops at
                    // the first negative slot.
                    int maxSchedule = 0;
                    for (int j = 0; j < 5; ++j)
                    {
                        if (gl.Route[user_idx][route_array_idx].plane_idx[j] >= 0)
                        {
                            if (gl.Route[user_idx][route_array_idx].stop_over == 0)
                            {
                                maxSchedule += gl.GetMaxSchedule(gl.Route[user_idx][route_array_idx].city[0], gl.Route[user_idx][route_array_idx].city[1], gl.PlaneInfo[gl.Plane[user_idx][gl.getPlaneArrayIndex(user_idx, gl.Route[user_idx][route_array_idx].plane_idx[j])].model].speed);
                            }
                            else if (gl.Route[user_idx][route_array_idx].stop_over == 1)
                            {
                                maxSchedule += gl.GetMaxScheduleStopOver(gl.Route[user_idx][route_array_idx].city[0], gl.Route[user_idx][route_array_idx].city[1], gl.Route[user_idx][route_array_idx + 1].city[1], gl.PlaneInfo[gl.Plane[user_idx][gl.getPlaneArrayIndex(user_idx, gl.Route[user_idx][route_array_idx].plane_idx[j])].model].speed);
                            }
                        }
                        else
                            break;
                    }
                    // Schedule is only lowered, never raised. Example: a route at schedule 10
                    // whose remaining planes give 4 + 4 is cut to 8. With no planes left,
                    // maxSchedule stays 0 and the schedule drops to 0.
                    if (gl.Route[user_idx][route_array_idx].schedule > maxSchedule)
                        gl.Route[user_idx][route_array_idx].schedule = maxSchedule;

                    // route_array_idx is moved to the second leg and not moved back; the code
                    // after this block uses only the plane entry.
                    if (gl.Route[user_idx][route_array_idx].stop_over == 1)
                    {
                        // 이하는 앞부분 로직 복붙.
                        route_array_idx++;
                        // The second leg finds the plane by its own search, so its slot position
                        // need not equal the one removed on the first leg.
                        for (int planeIdxInRoute = 0; planeIdxInRoute < 5; ++planeIdxInRoute)
                        {
                            if (gl.Route[user_idx][route_array_idx].plane_idx[planeIdxInRoute] == gl.Plane[user_idx][planeArrayIdx].idx)
                            {
                                for (int k = planeIdxInRoute; k < 4; ++k)
                                {
                                    gl.Route[user_idx][route_array_idx].plane_idx[k] = gl.Route[user_idx][route_array_idx].plane_idx[k + 1];
                                }
                                gl.Route[user_idx][route_array_idx].plane_idx[4] = -1;
                                break;
                            }
                        }
                        // 기항편 때문에 타임스케줄을 따로 설정해줘야 함.
                        gl.Route[user_idx][route_array_idx].schedule = gl.Route[user_idx][route_array_idx - 1].schedule;
                    }

                    // Alarms go only to companies below PlayerNum, but every company is credited
                    // with the sale money.
                    if (user_idx < gl.PlayerNum)
                        Info.AddNewAlarm(6, user_idx, gl.Plane[user_idx][planeArrayIdx].model, 0, gl.TurnNum + 1);
                    // The sale price is value * 0.6, truncated, and is added both to cash and to
                    // sell-plane income slot [1]. Example: a value of 50000 adds 30000 to each.
                    gl.CompanyCash[user_idx] += (int)(gl.Plane[user_idx][planeArrayIdx].value * 0.6f);
                    gl.User[user_idx].sellplane_income[1] += (int)(gl.Plane[user_idx][planeArrayIdx].value * 0.6f);
                    // CopyPlaneData runs for each index from planeArrayIdx to PlaneNum - 2 with
                    // the next index. PlaneNum then drops by one, which takes this entry out of
                    // the array.
                    for (int i = planeArrayIdx; i < gl.PlaneNum[user_idx] - 1; ++i)
                    {
                        gl.CopyPlaneData(user_idx, i, i + 1);
                    }
                    gl.PlaneNum[user_idx]--;
                }
                else if (gl.Plane[user_idx][planeArrayIdx].lifetime_left <= 0)
                {
                    // A plane that has no route and lifetime 0 or below is removed from the fleet,
                    // whatever its remaining lifetime.
                    if (gl.Plane[user_idx][planeArrayIdx].route_idx < 0)
                    {
                        // MakePlaneAccident writes value 1 into a crashed plane; such a plane is
                        // removed with no alarm and no sale income.
                        if (gl.Plane[user_idx][planeArrayIdx].value != 1)
                        {
                            if (user_idx < gl.PlayerNum)
                                Info.AddNewAlarm(3, user_idx, gl.Plane[user_idx][planeArrayIdx].model, 0, gl.TurnNum + 1);
                            gl.CompanyCash[user_idx] += (int)(gl.Plane[user_idx][planeArrayIdx].value * 0.6f);
                            gl.User[user_idx].sellplane_income[1] += (int)(gl.Plane[user_idx][planeArrayIdx].value * 0.6f);
                        }
                        // Same compaction as the forced-retirement branch above.
                        for (int j = planeArrayIdx; j < gl.PlaneNum[user_idx] - 1; j++)
                        {
                            gl.CopyPlaneData(user_idx, j, j + 1);
                        }
                        gl.PlaneNum[user_idx]--;
                    }
                    else
                    {
                        // The plane stays in service, and this alarm repeats on every call until
                        // the plane reaches -60 or is taken off its route.
                        if (user_idx < gl.PlayerNum)
                            Info.AddNewAlarm(2, user_idx, gl.Plane[user_idx][planeArrayIdx].model, 0, gl.TurnNum + 1);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Posts alarm kind 1, dated next turn, for each plane of a company below PlayerNum whose
    /// lifetime_left is exactly 8.
    /// </summary>
    public static void MakePlaneAlarm()
    {
        Global gl = SceneLoader.gl;
        for (int user_idx = 0; user_idx < gl.PlayerNum; ++user_idx)
        {
            if (gl.User[user_idx].running == 0)
                continue;
            for (int plane_array_idx = 0; plane_array_idx < gl.PlaneNum[user_idx]; ++plane_array_idx)
            {
                // Lifetime only counts down while a plane flies a route, so a parked plane at 8
                // raises this alarm on every call until it flies again.
                if (gl.Plane[user_idx][plane_array_idx].lifetime_left == 8)
                    Info.AddNewAlarm(1, user_idx, gl.Plane[user_idx][plane_array_idx].model, 0, gl.TurnNum + 1);
            }
        }
    }

    /// <summary>
    /// Brings one route's fares into line with the seat classes its planes offer; route_idx here is
    /// an array position, not a route idx. Routes with classify 1 keep only fare[0]. Otherwise each
    /// class's fare is zeroed when no listed plane has seats in that class. If some plane does, the
    /// fare is clamped to about 40%..160% of a guide fare built from GetBasicFare and a per-class
    /// multiplier.
    /// </summary>
    public static void checkFareUnit(int user_idx, int route_idx)
    {
        Global gl = SceneLoader.gl;
        // fare[0] is left as it is; only the other two classes are cleared.
        if (gl.Route[user_idx][route_idx].classify == 1)// 기본
        {
            gl.Route[user_idx][route_idx].fare[1] = 0;
            gl.Route[user_idx][route_idx].fare[2] = 0;
        }
        else// 퍼스트, 비즈니스, 이코노미
        {
            // seat_exist[j] becomes 1 if any listed plane found in the array has seats in class j.
            int[] seat_exist = new int[3];
            seat_exist[0] = 0;
            seat_exist[1] = 0;
            seat_exist[2] = 0;
            for (int i = 0; i < 5; ++i)
            {
                if (gl.Route[user_idx][route_idx].plane_idx[i] > 0)
                {
                    int plane_array_idx = gl.PlaneArrayIndex[user_idx,gl.Route[user_idx][route_idx].plane_idx[i]];
                    if (plane_array_idx >= 0)
                    {
                        for (int j = 0; j < 3; ++j)
                        {
                            if (gl.Plane[user_idx][plane_array_idx].seat_num[j] > 0)
                            {
                                seat_exist[j] = 1;
                            }
                        }
                    }
                }
            }

            // Multipliers of the guide fare for classes 0, 1 and 2.
            float[] rate_fare = new float[3];
            rate_fare[0] = 1.0f;
            rate_fare[1] = 2.5f;
            rate_fare[2] = 5.0f;

            // The basic fare depends on the route's two cities and its classify value.
            int basic_fare = gl.GetBasicFare(gl.Route[user_idx][route_idx].city[0], gl.Route[user_idx][route_idx].city[1], gl.Route[user_idx][route_idx].classify);
            int real_basic_fare;
            // The model is read from the plane in slot 0 only. When it equals the special model
            // index in GameConstants, the guide fare is tripled for all classes.
            if(gl.Plane[user_idx][gl.PlaneArrayIndex[user_idx,gl.Route[user_idx][route_idx].plane_idx[0]]].model == GameConstants.Concorde_Idx)
            {
                real_basic_fare = basic_fare * 3;
            }
            else
            {
                real_basic_fare = basic_fare;
            }
            for (int i = 0; i < 3; ++i)
            {
                if (seat_exist[i] == 0)
                    gl.Route[user_idx][route_idx].fare[i] = 0;
                else
                {
                    // Bounds are truncated and then widened by one. Example: a basic fare of 200
                    // in class 1 gives a guide of 500, an upper bound of 800 + 1 = 801 and a lower
                    // bound of 200 - 1 = 199. A fare of 900 becomes 801, and 150 becomes 199.
                    float guessfare = real_basic_fare * rate_fare[i];
                    if (gl.Route[user_idx][route_idx].fare[i] > (int)(guessfare * 1.6f) + 1)
                        gl.Route[user_idx][route_idx].fare[i] = (int)(guessfare * 1.6f) + 1;
                    if (gl.Route[user_idx][route_idx].fare[i] < (int)(guessfare * 0.4f) - 1)
                        gl.Route[user_idx][route_idx].fare[i] = (int)(guessfare * 0.4f) - 1;
                }
            }
        }
    }

    /// <summary>
    /// For company 0 only, and only with auto-replace on, moves spare planes onto routes in place
    /// of planes whose lifetime is used up. Planes to replace are sorted by the longer leg of their
    /// route, longest first. They are then matched in four passes with looser rules each time:
    /// first the same model, then models that agree on classnum being 0 with max payload within
    /// 13%, 26% and 40% of the old model's. Every match needs a flight_range covering each leg.
    /// </summary>
    public static void ProcessPlaneExchange()
    {
        Global gl = SceneLoader.gl;
        // Scratch buffers of plane array positions and route distances, filled from index 0.
        int[] plane_idx_leftover = new int[7000];
        int[] plane_idx_needing_exchange = new int[7000];
        int[] route_distance = new int[7000];
        // The loop bound of 1 limits this process to company 0.
        for (int user_idx = 0; user_idx < 1; ++user_idx)
        {
            // Skipped when mna is negative or plane_auto_replace is 0.
            if (gl.User[user_idx].mna < 0 || gl.User[user_idx].plane_auto_replace == 0)
                continue;
            // 교체 가능한 비행기를 모두 골라냄.
            int found_left_over_num = 0;
            int found_exchange_target_num = 0;
            for (int i = 0; i < gl.PlaneNum[user_idx]; ++i)
            {
                // A spare is delivered, unassigned and has a lifetime_left of 10 or more.
                if (gl.Plane[user_idx][i].lifetime_left >= 10 && gl.Plane[user_idx][i].route_idx < 0 && gl.Plane[user_idx][i].order_status == 0)
                {
                    plane_idx_leftover[found_left_over_num] = i;
                    found_left_over_num++;
                }
                // A plane needs replacing once it is delivered, has a route_idx of 0 or more and
                // is at lifetime 0 or below.
                if (gl.Plane[user_idx][i].lifetime_left <= 0 && gl.Plane[user_idx][i].route_idx >= 0 && gl.Plane[user_idx][i].order_status == 0)
                {
                    int route_array_idx = gl.RouteArrayIndex[user_idx, gl.Plane[user_idx][i].route_idx];
                    // For a stopover the longer of the two legs is recorded, since the new plane
                    // must fly both.
                    if (gl.Route[user_idx][route_array_idx].stop_over == 1)
                    {
                        int distance1 = gl.GetDistance(gl.Route[user_idx][route_array_idx].city[0], gl.Route[user_idx][route_array_idx].city[1]);
                        int distance2 = gl.GetDistance(gl.Route[user_idx][route_array_idx + 1].city[0], gl.Route[user_idx][route_array_idx + 1].city[1]);
                        if (distance1 > distance2)
                            route_distance[found_exchange_target_num] = distance1;
                        else
                            route_distance[found_exchange_target_num] = distance2;
                    }
                    else
                    {
                        route_distance[found_exchange_target_num] = gl.GetDistance(gl.Route[user_idx][route_array_idx].city[0], gl.Route[user_idx][route_array_idx].city[1]);
                    }
                    plane_idx_needing_exchange[found_exchange_target_num] = i;
                    found_exchange_target_num++;
                }
            }
            // Nothing happens unless there is at least one spare and one plane to replace.
            if (found_left_over_num == 0 || found_exchange_target_num == 0)
                continue;

            // 교체가 필요한 루트를 거리순으로 정렬
            for (int i = 0; i < found_exchange_target_num - 1; ++i)
            {
                // Swap sort, descending by distance, that keeps plane_idx_needing_exchange in
                // step, so the longest routes get first pick of spares.
                for (int j = i + 1; j < found_exchange_target_num; ++j)
                {
                    if (route_distance[i] < route_distance[j])
                    {
                        int temp = route_distance[i];
                        route_distance[i] = route_distance[j];
                        route_distance[j] = temp;

                        temp = plane_idx_needing_exchange[i];
                        plane_idx_needing_exchange[i] = plane_idx_needing_exchange[j];
                        plane_idx_needing_exchange[j] = temp;
                    }
                }
            }

            // 1. 교체가 필요한 루트를 골라서 교체 가능한 비행기를 골라냄. - 모델 일치, 거리,
            for (int i = 0; i < found_exchange_target_num; ++i)
            {
                int needed_model = gl.Plane[user_idx][plane_idx_needing_exchange[i]].model;
                for (int j = 0; j < found_left_over_num; ++j)
                {
                    if (plane_idx_leftover[j] == -1)
                        continue;
                    // needed_model and leftover_model are passed to the alarm below as the old and
                    // new models.
                    int leftover_model = gl.Plane[user_idx][plane_idx_leftover[j]].model;
                    if (gl.Plane[user_idx][plane_idx_needing_exchange[i]].model == gl.Plane[user_idx][plane_idx_leftover[j]].model)
                    {
                        // The old plane's route idx is resolved to an array position, and for a
                        // stopover the next entry is read as the second leg.
                        int target_route_arr_idx = gl.RouteArrayIndex[user_idx, gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx];
                        int distance1 = gl.GetDistance(gl.Route[user_idx][target_route_arr_idx].city[0], gl.Route[user_idx][target_route_arr_idx].city[1]);
                        int distance2 = 0;
                        if (gl.Route[user_idx][target_route_arr_idx].stop_over == 1)
                        {
                            distance2 = gl.GetDistance(gl.Route[user_idx][target_route_arr_idx + 1].city[0], gl.Route[user_idx][target_route_arr_idx + 1].city[1]);
                        }
                        // distance2 stays 0 for single-leg routes, so only the first leg's
                        // distance limits the spare there.
                        if (gl.Plane[user_idx][plane_idx_leftover[j]].flight_range >= distance1 && gl.Plane[user_idx][plane_idx_leftover[j]].flight_range >= distance2)
                        {
                            // The spare takes the old plane's route idx before that value is
                            // cleared, leaving the old plane unassigned. With lifetime at or below
                            // 0, ProcessLifetimeEndPlane's second branch removes it when it next
                            // runs.
                            gl.Plane[user_idx][plane_idx_leftover[j]].route_idx = gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx;
                            gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx = -1;
                            for (int k = 0; k < 5; ++k)
                            {
                                // The slot holding the old plane's id gets the spare's id, and the
                                // same slot position on the second leg is overwritten too, so both
                                // legs are taken to list planes in the same order.
                                if (gl.Route[user_idx][target_route_arr_idx].plane_idx[k] == gl.Plane[user_idx][plane_idx_needing_exchange[i]].idx)
                                {
                                    gl.Route[user_idx][target_route_arr_idx].plane_idx[k] = gl.Plane[user_idx][plane_idx_leftover[j]].idx;
                                    {
                                        if (gl.Route[user_idx][target_route_arr_idx].stop_over == 1)
                                        {
                                            gl.Route[user_idx][target_route_arr_idx + 1].plane_idx[k] = gl.Plane[user_idx][plane_idx_leftover[j]].idx;
                                        }
                                    }
                                    break;
                                }
                            }
                            // The alarm carries the route idx (now stored on the spare), the old
                            // model and the new model, dated next turn.
                            Info.AddNewAlarm(19, gl.Plane[user_idx][plane_idx_leftover[j]].route_idx, needed_model, leftover_model, gl.TurnNum + 1);
                            // Both entries are set to -1 so later passes skip them; each spare
                            // fills at most one route.
                            plane_idx_needing_exchange[i] = -1;
                            plane_idx_leftover[j] = -1;
                            // Fares are clamped again because the new plane may offer different
                            // seat classes.
                            checkFareUnit(user_idx, target_route_arr_idx);

                            break;
                        }
                    }
                }
            }
            // 2. 클래스 종류 일치, 허용범위 기준 완화 - 최대 운용 거리가 원래 비행기보다 멀거나 같아야 하고, 허용범위는 +-13%
            for (int i = 0; i < found_exchange_target_num; ++i)
            {
                if (plane_idx_needing_exchange[i] == -1)
                    continue;
                int needed_model = gl.Plane[user_idx][plane_idx_needing_exchange[i]].model;
                for (int j = 0; j < found_left_over_num; ++j)
                {
                    if (plane_idx_leftover[j] == -1)
                        continue;
                    int leftover_model = gl.Plane[user_idx][plane_idx_leftover[j]].model;
                    // Both models must agree on whether classnum is 0.
                    if ((gl.PlaneInfo[needed_model].classnum == 0 && gl.PlaneInfo[leftover_model].classnum > 0) || (gl.PlaneInfo[needed_model].classnum > 0 && gl.PlaneInfo[leftover_model].classnum == 0))
                        continue;
                    // Example: an old model with max payload 200 accepts spares from about 174 to
                    // 226 in this pass.
                    if (gl.PlaneInfo[leftover_model].max_payload <= gl.PlaneInfo[needed_model].max_payload * 1.13f && gl.PlaneInfo[leftover_model].max_payload >= gl.PlaneInfo[needed_model].max_payload * 0.87f)
                    {
                        int target_route_arr_idx = gl.RouteArrayIndex[user_idx, gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx];
                        int distance1 = gl.GetDistance(gl.Route[user_idx][target_route_arr_idx].city[0], gl.Route[user_idx][target_route_arr_idx].city[1]);
                        int distance2 = 0;
                        if (gl.Route[user_idx][target_route_arr_idx].stop_over == 1)
                        {
                            distance2 = gl.GetDistance(gl.Route[user_idx][target_route_arr_idx + 1].city[0], gl.Route[user_idx][target_route_arr_idx + 1].city[1]);
                        }
                        if (gl.Plane[user_idx][plane_idx_leftover[j]].flight_range >= distance1 && gl.Plane[user_idx][plane_idx_leftover[j]].flight_range >= distance2)
                        {
                            gl.Plane[user_idx][plane_idx_leftover[j]].route_idx = gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx;
                            gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx = -1;
                            for (int k = 0; k < 5; ++k)
                            {
                                if (gl.Route[user_idx][target_route_arr_idx].plane_idx[k] == gl.Plane[user_idx][plane_idx_needing_exchange[i]].idx)
                                {
                                    gl.Route[user_idx][target_route_arr_idx].plane_idx[k] = gl.Plane[user_idx][plane_idx_leftover[j]].idx;
                                    {
                                        if (gl.Route[user_idx][target_route_arr_idx].stop_over == 1)
                                        {
                                            gl.Route[user_idx][target_route_arr_idx + 1].plane_idx[k] = gl.Plane[user_idx][plane_idx_leftover[j]].idx;
                                        }
                                    }
                                    break;
                                }
                            }
                            Info.AddNewAlarm(19, gl.Plane[user_idx][plane_idx_leftover[j]].route_idx, needed_model, leftover_model, gl.TurnNum + 1);
                            plane_idx_needing_exchange[i] = -1;
                            plane_idx_leftover[j] = -1;
                            checkFareUnit(user_idx, target_route_arr_idx);

                            break;
                        }
                    }
                }
            }

            // 3. 클래스 종류 일치, 허용범위 기준 완화 - 최대 운용 거리가 원래 비행기보다 멀거나 같아야 하고, 허용범위는 +-26%
            for (int i = 0; i < found_exchange_target_num; ++i)
            {
                if (plane_idx_needing_exchange[i] == -1)
                    continue;
                int needed_model = gl.Plane[user_idx][plane_idx_needing_exchange[i]].model;
                for (int j = 0; j < found_left_over_num; ++j)
                {
                    if (plane_idx_leftover[j] == -1)
                        continue;
                    int leftover_model = gl.Plane[user_idx][plane_idx_leftover[j]].model;
                    if ((gl.PlaneInfo[needed_model].classnum == 0 && gl.PlaneInfo[leftover_model].classnum > 0) || (gl.PlaneInfo[needed_model].classnum > 0 && gl.PlaneInfo[leftover_model].classnum == 0))
                        continue;
                    // With a payload of 200 the window widens to about 148..252.
                    if (gl.PlaneInfo[leftover_model].max_payload <= gl.PlaneInfo[needed_model].max_payload * 1.26f && gl.PlaneInfo[leftover_model].max_payload >= gl.PlaneInfo[needed_model].max_payload * 0.74f)
                    {
                        int target_route_arr_idx = gl.RouteArrayIndex[user_idx, gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx];
                        int distance1 = gl.GetDistance(gl.Route[user_idx][target_route_arr_idx].city[0], gl.Route[user_idx][target_route_arr_idx].city[1]);
                        int distance2 = 0;
                        if (gl.Route[user_idx][target_route_arr_idx].stop_over == 1)
                        {
                            distance2 = gl.GetDistance(gl.Route[user_idx][target_route_arr_idx + 1].city[0], gl.Route[user_idx][target_route_arr_idx + 1].city[1]);
                        }
                        if (gl.Plane[user_idx][plane_idx_leftover[j]].flight_range >= distance1 && gl.Plane[user_idx][plane_idx_leftover[j]].flight_range >= distance2)
                        {
                            gl.Plane[user_idx][plane_idx_leftover[j]].route_idx = gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx;
                            gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx = -1;
                            for (int k = 0; k < 5; ++k)
                            {
                                if (gl.Route[user_idx][target_route_arr_idx].plane_idx[k] == gl.Plane[user_idx][plane_idx_needing_exchange[i]].idx)
                                {
                                    gl.Route[user_idx][target_route_arr_idx].plane_idx[k] = gl.Plane[user_idx][plane_idx_leftover[j]].idx;
                                    {
                                        if (gl.Route[user_idx][target_route_arr_idx].stop_over == 1)
                                        {
                                            gl.Route[user_idx][target_route_arr_idx + 1].plane_idx[k] = gl.Plane[user_idx][plane_idx_leftover[j]].idx;
                                        }
                                    }
                                    break;
                                }
                            }
                            Info.AddNewAlarm(19, gl.Plane[user_idx][plane_idx_leftover[j]].route_idx, needed_model, leftover_model, gl.TurnNum + 1);
                            plane_idx_needing_exchange[i] = -1;
                            plane_idx_leftover[j] = -1;
                            checkFareUnit(user_idx, target_route_arr_idx);

                            break;
                        }
                    }
                }
            }

            // 4. +-40%
            for (int i = 0; i < found_exchange_target_num; ++i)
            {
                if (plane_idx_needing_exchange[i] == -1)
                    continue;
                int needed_model = gl.Plane[user_idx][plane_idx_needing_exchange[i]].model;
                for (int j = 0; j < found_left_over_num; ++j)
                {
                    if (plane_idx_leftover[j] == -1)
                        continue;
                    int leftover_model = gl.Plane[user_idx][plane_idx_leftover[j]].model;
                    if ((gl.PlaneInfo[needed_model].classnum == 0 && gl.PlaneInfo[leftover_model].classnum > 0) || (gl.PlaneInfo[needed_model].classnum > 0 && gl.PlaneInfo[leftover_model].classnum == 0))
                        continue;
                    // With a payload of 200 the window is about 120..280.
                    if (gl.PlaneInfo[leftover_model].max_payload <= gl.PlaneInfo[needed_model].max_payload * 1.4f && gl.PlaneInfo[leftover_model].max_payload >= gl.PlaneInfo[needed_model].max_payload * 0.6f)
                    {
                        int target_route_arr_idx = gl.RouteArrayIndex[user_idx, gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx];
                        int distance1 = gl.GetDistance(gl.Route[user_idx][target_route_arr_idx].city[0], gl.Route[user_idx][target_route_arr_idx].city[1]);
                        int distance2 = 0;
                        if (gl.Route[user_idx][target_route_arr_idx].stop_over == 1)
                        {
                            distance2 = gl.GetDistance(gl.Route[user_idx][target_route_arr_idx + 1].city[0], gl.Route[user_idx][target_route_arr_idx + 1].city[1]);
                        }
                        if (gl.Plane[user_idx][plane_idx_leftover[j]].flight_range >= distance1 && gl.Plane[user_idx][plane_idx_leftover[j]].flight_range >= distance2)
                        {
                            gl.Plane[user_idx][plane_idx_leftover[j]].route_idx = gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx;
                            gl.Plane[user_idx][plane_idx_needing_exchange[i]].route_idx = -1;
                            for (int k = 0; k < 5; ++k)
                            {
                                if (gl.Route[user_idx][target_route_arr_idx].plane_idx[k] == gl.Plane[user_idx][plane_idx_needing_exchange[i]].idx)
                                {
                                    gl.Route[user_idx][target_route_arr_idx].plane_idx[k] = gl.Plane[user_idx][plane_idx_leftover[j]].idx;
                                    {
                                        if (gl.Route[user_idx][target_route_arr_idx].stop_over == 1)
                                        {
                                            gl.Route[user_idx][target_route_arr_idx + 1].plane_idx[k] = gl.Plane[user_idx][plane_idx_leftover[j]].idx;
                                        }
                                    }
                                    break;
                                }
                            }
                            Info.AddNewAlarm(19, gl.Plane[user_idx][plane_idx_leftover[j]].route_idx, needed_model, leftover_model, gl.TurnNum + 1);
                            plane_idx_needing_exchange[i] = -1;
                            plane_idx_leftover[j] = -1;
                            checkFareUnit(user_idx, target_route_arr_idx);

                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks at most one accident per call, and only once 240 turns have passed since StartTurnNum.
    /// Candidates are worn-out planes of running companies at level 3 or above. The struck plane is
    /// taken off its route (both legs for a stopover), marked written off with value 1, and news is
    /// posted. One accident in five is fatal and costs the company 30% of the model price.
    /// </summary>
    public static void MakePlaneAccident()
    {
        Global gl = SceneLoader.gl;
        // A new Random is created per call with its default seed, so outcomes are not reproducible
        // between runs.
        System.Random sys_rand = new System.Random();
        if (gl.TurnNum - gl.StartTurnNum < 240)
            return;
        // chancePerYear and the candidate count set the odds, and planeCand caps how many
        // candidates are gathered.
        int chancePerYear = 50;
        int planeCand = 5000;
        int acciCand = 0;
        int[,] acciPlaneCand = new int[planeCand, 2];
        for (int user_idx = 0; user_idx < gl.TotalPlayerNum; ++user_idx)
        {
            if (gl.User[user_idx].running == 0)
                continue;
            if (gl.User[user_idx].level >= 3)
            {
                for (int i = 0; i < gl.PlaneNum[user_idx]; ++i)
                {
                    // A candidate is a plane at lifetime 0 or below that still flies a route.
                    if (gl.Plane[user_idx][i].lifetime_left <= 0 && gl.Plane[user_idx][i].route_idx > 0)
                    {
                        // At the cap, the break ends only this company's loop; later companies hit
                        // the cap on their first candidate.
                        if (acciCand < planeCand)
                        {
                            acciPlaneCand[acciCand, 0] = user_idx;
                            acciPlaneCand[acciCand, 1] = i;
                            ++acciCand;
                        }
                        else
                            break;
                    }
                }
            }
        }
        if (acciCand <= 0)
            return;
        int genProb;
        // The odds are 1 in genProb. Example: 10 candidates give 50 / 10 = 5, so 1 in 5; a single
        // candidate gives 1 in 50; 25 or more give 2. genProb never falls below 2, so the draw can
        // always succeed.
        if (acciCand > chancePerYear / 2)
            genProb = 2;
        else
            genProb = chancePerYear / acciCand;
        // Next(0, genProb) returns 0..genProb-1, so only a result of 1 triggers an accident.
        if (sys_rand.Next(0, genProb) == 1)
        {
            if (acciCand > planeCand)
                acciCand = planeCand;
            // Each gathered candidate is equally likely to be chosen.
            int target_plane_cand = sys_rand.Next(0, acciCand);
            int user_idx = acciPlaneCand[target_plane_cand, 0];
            int plane_idx = acciPlaneCand[target_plane_cand, 1];
            int route_array_idx = gl.RouteArrayIndex[user_idx,gl.Plane[user_idx][plane_idx].route_idx];
            int isFatalAccident;
            // Next(0, 5) == 1 makes one accident in five fatal.
            if (sys_rand.Next(0, 5) == 1)
                isFatalAccident = 1;
            else
                isFatalAccident = 0;
            int compensation = 0;
            if (isFatalAccident == 1)
                compensation = (int)(gl.PlaneInfo[gl.Plane[user_idx][plane_idx].model].price * 0.3f);
            // The news kind is 16 for a non-fatal accident and 17 for a fatal one, carrying the
            // route's two cities and the company.
            Info.AddNewNews(isFatalAccident + 16, gl.Route[user_idx][route_array_idx].city[0], gl.Route[user_idx][route_array_idx].city[1],user_idx, gl.TurnNum + 1);
            // With route_idx -1, lifetime at or below 0 and value 1, ProcessLifetimeEndPlane later
            // removes the plane without sale income.
            gl.Plane[user_idx][plane_idx].route_idx = -1;
            gl.Plane[user_idx][plane_idx].value = 1; // 폐기처리
            // The plane's id is cut from the route's slots; later slots shift forward and slot 4
            // becomes -1.
            for (int i = 0; i < 5; ++i)
            {
                if (gl.Plane[user_idx][plane_idx].idx == gl.Route[user_idx][route_array_idx].plane_idx[i])
                {
                    for (int k = i; k < 4; ++k)
                        gl.Route[user_idx][route_array_idx].plane_idx[k] = gl.Route[user_idx][route_array_idx].plane_idx[k + 1];
                    gl.Route[user_idx][route_array_idx].plane_idx[4] = -1;
                    break;
                }
            }
            // For a stopover, the second leg loses the plane too.
            if (gl.Route[user_idx][route_array_idx].stop_over == 1)
            {
                for (int i = 0; i < 5; ++i)
                {
                    if (gl.Plane[user_idx][plane_idx].idx == gl.Route[user_idx][route_array_idx + 1].plane_idx[i])
                    {
                        for (int k = i; k < 4; ++k)
                            gl.Route[user_idx][route_array_idx + 1].plane_idx[k] = gl.Route[user_idx][route_array_idx + 1].plane_idx[k + 1];
                        gl.Route[user_idx][route_array_idx + 1].plane_idx[4] = -1;
                        break;
                    }
                }
            }
            // Only company 0 gets the alarm, kind 13 or 14. Both cities are packed into one number
            // as city[0] * 1000 + city[1]; for example, cities 12 and 345 give 12345.
            if (user_idx == 0)
                Info.AddNewAlarm(isFatalAccident + 13, gl.Route[user_idx][route_array_idx].city[0] * 1000 + gl.Route[user_idx][route_array_idx].city[1], gl.Plane[user_idx][plane_idx].model, compensation, gl.TurnNum + 1);
            // Compensation is taken from cash for any company, even one that gets no alarm; it is
            // 0 when the accident was not fatal.
            gl.CompanyCash[user_idx] -= compensation;
        }
    }

    /// <summary>
    /// Rebuilds CurrentRunningPlaneModelIdx as the list of models in production this turn with
    /// classnum above 0, leaving out the GameConstants special model. CurrentRunningPlaneModelNum
    /// tells how many entries are valid; entries past it are not cleared.
    /// </summary>
    public static void CheckCurrentRunningPlaneModel()
    {
        Global gl = SceneLoader.gl;
        gl.CurrentRunningPlaneModelNum = 0;
        for (int i = 0; i < Global.PLANE_MODEL_NUM; ++i)
        {
            // Production runs from time_production up to, but not including, time_prod_end.
            // Example: values of 100 and 300 include turns 100 through 299.
            if (gl.PlaneInfo[i].time_production <= gl.TurnNum && gl.PlaneInfo[i].time_prod_end > gl.TurnNum && gl.PlaneInfo[i].classnum > 0 && i != GameConstants.Concorde_Idx)
            {
                gl.CurrentRunningPlaneModelIdx[gl.CurrentRunningPlaneModelNum] = i;
                ++gl.CurrentRunningPlaneModelNum;
            }
        }
    }
}

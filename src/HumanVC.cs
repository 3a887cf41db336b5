/*
 * Shows and edits the staffing screen for the company at gl.CompanyIndex: head counts and monthly
 * salaries for five staff categories, plus an employment level and a salary level that the player
 * steps between 0 and 4. Start fills the localized labels, recomputes every route's seat totals,
 * then calls UpdateView, which writes fresh salaries and head counts into gl and redraws. Seat
 * totals must be computed before head counts, because category 1 reads each route's total_seat.
 * The level buttons change gl.EmployeeRate or gl.SalaryRate and redraw. Raising the salary level
 * when it is already at or above the company's salary_basis first shows message 99, and
 * closeMessageYes applies the raise. CountStaffAndSeats runs the same two calculations for any
 * company without opening the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Etc.Classes.Lang;
using DarkTonic.MasterAudio;

public class HumanVC : NetworkObject
{
    public RectTransform frame;
    private Lang lang_mgr;
	public Text humanTitle;
    public Text[] humanEmptype;
    public Text[] humanTotalsalary;
    public Text humanChangeemprate;
    public Text humanChangeempsalary;
    public Text humanSatisfaction;
    public Text humanEmptotalsalary;

    public Text[] empRate;
    public Text[] empSalary;
    public Text[] empTotalSalary;
    public Sprite[] levelImg;
    public Image[] imageEmpRateGraph;
    public Image[] imageEmpSalaryGraph;
    public Button[] empRateBtn;
    public Button[] empSalaryBtn;
    public Sprite[] satisImg;
    public Image empSatisImg;
    public Text empSatis;
    public Text totalSalary;

    private bool is_changed_data = false;

    private enum REQUEST {
        CHANGE_HUMAN                        // 직원 저장
    }

    private REQUEST request_idx;

    /// <summary>
    /// Base monthly salary for each of the five categories, in the same order as EmployeeNum
    /// columns 0 to 4; UpdateEmployeeNum scales it by the salary level.
    /// </summary>
    private int[] salary_basic = {8200, 3800, 5900, 4300, 5800};    // 비행기조종사, 승무원, 정비사, 캐빈승무원, 운항관리사

	void Start ()
    {
        InitView();
        CalcTotalSeat();
        UpdateView();

        StartCoroutine(DelayInit());
	}

    private IEnumerator DelayInit()
    {
        yield return new WaitForSeconds(0.01f);
        frame.anchoredPosition = new Vector2(0, -26);
    }

    private void InitView()
    {
        if (gl == null) {
            return;
        }

        // The string table is chosen by language, and lang_mgr stays null when gl is null, which
        // is also when UpdateView returns early.
        lang_mgr = new Lang("language", "human_"+gl.Language.ToString());

        humanTitle.text = lang_mgr.getString("title");
        for (int i=0; i<5; i++) {
            humanEmptype[i].text = lang_mgr.getString("emptype_"+i.ToString());
            humanTotalsalary[i].text = lang_mgr.getString("totalsalary");
        }
        humanChangeemprate.text = lang_mgr.getString("changeemprate");
        humanChangeempsalary.text = lang_mgr.getString("changeempsalary");
        humanSatisfaction.text = lang_mgr.getString("satisfaction");
        humanEmptotalsalary.text = lang_mgr.getString("emptotalsalary");
    }

    private void UpdateView()
    {
        if (gl == null) {
            return;
        }

        // 직원 교체, 급여수준 조절 버튼
        if (gl.CompanyIndex == 0)
        {
            // Button 0 lowers the level and button 1 raises it; at the bounds 0 and 4 only the
            // direction back into range stays enabled. Only company 0 gets active buttons here.
            if (gl.EmployeeRate[gl.CompanyIndex] <= 0)
            {
                SetGui.SetButtonDisable(empRateBtn[0]);
                SetGui.SetButtonEnable(empRateBtn[1]);
            }
            else if (gl.EmployeeRate[gl.CompanyIndex] >= 4)
            {
                SetGui.SetButtonEnable(empRateBtn[0]);
                SetGui.SetButtonDisable(empRateBtn[1]);
            }
            else
            {
                SetGui.SetButtonEnable(empRateBtn[0]);
                SetGui.SetButtonEnable(empRateBtn[1]);
            }

            if (gl.SalaryRate[gl.CompanyIndex] <= 0)
            {
                SetGui.SetButtonDisable(empSalaryBtn[0]);
                SetGui.SetButtonEnable(empSalaryBtn[1]);
            }
            else if (gl.SalaryRate[gl.CompanyIndex] >= 4)
            {
                SetGui.SetButtonEnable(empSalaryBtn[0]);
                SetGui.SetButtonDisable(empSalaryBtn[1]);
            }
            else
            {
                SetGui.SetButtonEnable(empSalaryBtn[0]);
                SetGui.SetButtonEnable(empSalaryBtn[1]);
            }
        }
        else
        {
            // For any company other than index 0 the screen is view-only, with all four level
            // buttons disabled.
            SetGui.SetButtonDisable(empRateBtn[0]);
            SetGui.SetButtonDisable(empRateBtn[1]);
            SetGui.SetButtonDisable(empSalaryBtn[0]);
            SetGui.SetButtonDisable(empSalaryBtn[1]);
        }

        // 고용수준 global 그래프 리스트
        for (int i=0; i<imageEmpRateGraph.Length; i++)
        {
            // Slots 0 through the current level show their own level sprite and the rest show
            // levelImg[5]; for example, EmployeeRate 2 lights slots 0, 1 and 2. levelImg must
            // therefore hold at least six sprites.
            if (i <= gl.EmployeeRate[gl.CompanyIndex])
            {
                imageEmpRateGraph[i].sprite = levelImg[i];
            }
            else
            {
                imageEmpRateGraph[i].sprite = levelImg[5];
            }
        }

        // 급여수준 global 그래프 리스트
        for (int i=0; i<imageEmpSalaryGraph.Length; i++)
        {
            if (i <= gl.SalaryRate[gl.CompanyIndex])
            {
                imageEmpSalaryGraph[i].sprite = levelImg[i];
            }
            else
            {
                imageEmpSalaryGraph[i].sprite = levelImg[5];
            }
        }

        // 만족도
        if (gl.SalaryRate[gl.CompanyIndex] < gl.User[gl.CompanyIndex].salary_basis)
        {
            // A salary level below the company's salary_basis shows the unsatisfied sprite and red
            // text; a level equal to or above it shows satisfied.
            empSatisImg.sprite = satisImg[1];
            empSatis.text = lang_mgr.getString("unsatisfied");
            empSatis.color = new Color(1, 40 / 255.0f, 0, 1);
        }
        else
        {
            empSatisImg.sprite = satisImg[0];
            empSatis.text = lang_mgr.getString("satisfied");
            empSatis.color = new Color(160 / 255.0f, 1, 10 / 255.0f, 1);
        }

        // Salaries and counts are rebuilt in gl here, so the labels below always show values from
        // the current levels.
        UpdateEmployeeNum();
        for (int i=0; i<5; i++)
        {
            empRate[i].text = Currency.currency(gl.EmployeeNum[gl.CompanyIndex,i]);
            empSalary[i].text = Currency.currency(gl.EmployeeSalary[gl.CompanyIndex,i]) + "/" + lang_mgr.getString("month");
            // The per-category monthly total divides salary by 1000 before display; 126 staff at
            // 9840 gives 126 × 9.84 = 1239.84, truncated to 1239.
            int c = (int)((float)gl.EmployeeNum[gl.CompanyIndex,i]*((float)gl.EmployeeSalary[gl.CompanyIndex,i]/1000));
            empTotalSalary[i].text = Currency.currencyL(c) + "/" + lang_mgr.getString("month");
        }

        // The grand total uses long arithmetic and integer division per term, so it can differ
        // slightly from the sum of the float-based rows above.
        long c_sum = (long)gl.EmployeeNum[gl.CompanyIndex,0]*(long)gl.EmployeeSalary[gl.CompanyIndex,0]/1000L +
                    (long)gl.EmployeeNum[gl.CompanyIndex,1]*(long)gl.EmployeeSalary[gl.CompanyIndex,1]/1000L +
                    (long)gl.EmployeeNum[gl.CompanyIndex,2]*(long)gl.EmployeeSalary[gl.CompanyIndex,2]/1000L +
                    (long)gl.EmployeeNum[gl.CompanyIndex,3]*(long)gl.EmployeeSalary[gl.CompanyIndex,3]/1000L +
                    (long)gl.EmployeeNum[gl.CompanyIndex,4]*(long)gl.EmployeeSalary[gl.CompanyIndex,4]/1000L;

        totalSalary.text = Currency.currencyL(c_sum) + "/" + lang_mgr.getString("month");
    }

    /// <summary>
    /// A company's route seat totals and head counts by this screen's formulas; the monthly turn
    /// runs it for every company.
    /// </summary>
    public static void CountStaffAndSeats(int company)
    {
        // The instance only serves to run the instance calculations against the shared gl.
        HumanVC counter = new HumanVC();
        counter.gl = SceneLoader.gl;
        int viewed = counter.gl.CompanyIndex;
        // Both calculations read gl.CompanyIndex, so it is pointed at the requested company and
        // then restored, leaving the viewed company unchanged.
        counter.gl.CompanyIndex = company;
        // Seat totals come first because UpdateEmployeeNum's category 1 count reads them.
        counter.CalcTotalSeat();
        counter.UpdateEmployeeNum();
        counter.gl.CompanyIndex = viewed;
    }

    private void UpdateEmployeeNum()
    {
        for (int i=0; i<5; i++)
        {
            // Salary = base × (1 + 0.1 × SalaryRate); category 0 at level 2 is 8200 × 1.2 = 9840.
            // The result is written into gl on every call.
            gl.EmployeeSalary[gl.CompanyIndex,i] = (int)(salary_basic[i] * ((gl.SalaryRate[gl.CompanyIndex] * 0.1f) + 1));
        }

        for (int i=0; i<5; i++)
        {
            // Counts are rebuilt from zero, so repeated calls do not accumulate.
            gl.EmployeeNum[gl.CompanyIndex,i] = 0;
        }
        for (int i=0; i<gl.PlaneNum[gl.CompanyIndex]; i++)
        {
            // Only planes with order_status 0 or below count, and each adds to categories 0 and 2.
            if (gl.Plane[gl.CompanyIndex][i].order_status <= 0)
            {
                // Models with classnum above 0 add their full employee figure to category 0;
                // others add 40 percent, truncated.
                if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex][i].model].classnum > 0)
                {
                    gl.EmployeeNum[gl.CompanyIndex,0] += gl.PlaneInfo[gl.Plane[gl.CompanyIndex][i].model].employee;
                }
                else
                {
                    gl.EmployeeNum[gl.CompanyIndex,0] += (int)(gl.PlaneInfo[gl.Plane[gl.CompanyIndex][i].model].employee * 0.4f);
                }
                
                gl.EmployeeNum[gl.CompanyIndex,2] += (int)(gl.PlaneInfo[gl.Plane[gl.CompanyIndex][i].model].employee * 0.8f);
            }
        }
        // Category 1 starts at 10, gains 6 per city where the company holds slots, and gains one
        // per 1000 seats of each route, summed across the three classes and truncated per route;
        // each route also adds 5 to category 4.
        gl.EmployeeNum[gl.CompanyIndex,1] = 10;
        for (int i=0; i<Global.CITY_NUM; i++)
        {
            if (gl.UserAirport[gl.CompanyIndex,i].owned_slot > 0)
            {
                gl.EmployeeNum[gl.CompanyIndex,1] += 6;
            }
        }
        for (int i=0; i<gl.RouteNum[gl.CompanyIndex]; i++) 
        {
            gl.EmployeeNum[gl.CompanyIndex,1] += (int)((gl.Route[gl.CompanyIndex][i].total_seat[0] + gl.Route[gl.CompanyIndex][i].total_seat[1] + gl.Route[gl.CompanyIndex][i].total_seat[2]) * 0.001f);
            gl.EmployeeNum[gl.CompanyIndex,4] += 5;
        }
        // Category 3 is 10 percent of the other four before scaling, truncated. Owned airports
        // (own stores company index plus one) then add 120 to it and 28 to category 4.
        gl.EmployeeNum[gl.CompanyIndex,3] = (int)((gl.EmployeeNum[gl.CompanyIndex,0] + gl.EmployeeNum[gl.CompanyIndex,1] + gl.EmployeeNum[gl.CompanyIndex,2] + gl.EmployeeNum[gl.CompanyIndex,4]) * 0.1f);

        for (int i=0; i<Global.CITY_NUM; i++)
        {
            if (gl.AirportInfo[i].own == gl.CompanyIndex + 1)
            {
                gl.EmployeeNum[gl.CompanyIndex,3] += 120;
                gl.EmployeeNum[gl.CompanyIndex,4] += 28;
            }
        }

        int all_emp = 0;
        for (int i=0; i<5; i++)
        {
            all_emp += gl.EmployeeNum[gl.CompanyIndex,i];
        }

        // The size multiplier grows with total head count: 1 + (all_emp / 900)^0.93 / 10. At 900
        // staff it is 1.1, and it reaches the 3.5 cap at about 28,700 staff.
        float rate = 1 + (Mathf.Pow((float)all_emp / 900.0f, 0.93f) / 10);
        if (rate > 3.5f)
        {
            rate = 3.5f;
        }

        for (int i=0; i<5; i++)
        {
            // Each count is multiplied by (0.85 + 0.15 × EmployeeRate) and by the size multiplier;
            // 100 staff at EmployeeRate 2 with a multiplier of 1.1 gives about 126.5, truncated to
            // 126.
            gl.EmployeeNum[gl.CompanyIndex,i] = (int)(gl.EmployeeNum[gl.CompanyIndex,i] * ((gl.EmployeeRate[gl.CompanyIndex] * 0.15f) + 0.85f) * rate);
        }

        // Column 5 holds the total of the five scaled categories.
        gl.EmployeeNum[gl.CompanyIndex,5] = 0;
        for (int i=0; i<5; i++)
        {
            gl.EmployeeNum[gl.CompanyIndex,5] += gl.EmployeeNum[gl.CompanyIndex,i];

            Debug.Log(i + ":" + gl.EmployeeNum[gl.CompanyIndex,i]);
        }
    }

    /// <summary>
    /// 각 노선에 투여된 좌석 갱신하여 계산
    /// </summary>
    private void CalcTotalSeat()
    {
        // Holds the flights still to be assigned while the route's plane slots are walked in
        // order.
        int total_schedule;

        for (int i=0; i<gl.RouteNum[gl.CompanyIndex]; i++) 
        {
            // 노선에 투여된 좌석수 초기화
            for (int j=0; j<3; j++) 
            {
                // Resetting per route keeps repeated calls from adding seats twice.
                gl.Route[gl.CompanyIndex][i].total_seat[j] = 0;
            }

            total_schedule = gl.Route[gl.CompanyIndex][i].schedule;

            // Flights are assigned greedily: each plane takes up to its maximum schedule for the
            // city pair at its speed, and the rest passes to the next slot. A schedule of 10 with
            // maxima 6 and 8 gives 6 flights, then 4. Each class then adds seat_num × flights × 4.
            for (int j=0; j<5; j++) 
            {
                // A slot value of 0 or less ends the walk, so planes in later slots are ignored.
                if (gl.Route[gl.CompanyIndex][i].plane_idx[j] > 0) 
                {
                    // get speed
                    int speed =  (int)gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][i].plane_idx[j])].speed;
                    // get maximum of possible schedule
                    int max  = gl.GetMaxSchedule(gl.Route[gl.CompanyIndex][i].city[0], gl.Route[gl.CompanyIndex][i].city[1], speed);

                    if (total_schedule > max) 
                    {
                        // 최대 운행 횟수보다 많이 운행될 경우,
                        for (int k=0; k<3; k++) 
                        {
                            gl.Route[gl.CompanyIndex][i].total_seat[k] += gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][i].plane_idx[j])].seat_num[k] * max * 4;
                        }
                        total_schedule -= max;
                    }
                    else 
                    {
                        // 운행 횟수가 최대 운행 횟수 이하일 경우,
                        for (int k=0; k<3; k++) 
                        {
                            gl.Route[gl.CompanyIndex][i].total_seat[k] += gl.Plane[gl.CompanyIndex][gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex][i].plane_idx[j])].seat_num[k] * total_schedule * 4;
                        }
                        // Once the remaining flights fit on one plane, the route is fully assigned
                        // and later slots are skipped.
                        break;
                    }
                }
                else 
                {
                    break;
                }
            }
        }
    }

    /**********
    * On Touch Event
    **********/
    public void OnTouchHelp() 
    {
        if (gl != null) {
            gl.HelpNum = 15;
        }
        gl.PlaySound_HelpButton();
        Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
    }

    public void OnTouchRateButton(int index) 
    {
        if (gl == null) {
            return;
        }

        // These bounds checks keep the level within 0 to 4 even if a call arrives while a button
        // should be disabled.
        if (gl.EmployeeRate[gl.CompanyIndex] <= 0 && index == 0) {
            return;
        }
        if (gl.EmployeeRate[gl.CompanyIndex] >= 4 && index == 1) {
            return;
        }
        if (!empRateBtn[index].interactable) {
            return;
        }

        gl.PlaySound_PlusMinus();

        if (index == 0) {
            gl.EmployeeRate[gl.CompanyIndex] --;
        }
        else {
            gl.EmployeeRate[gl.CompanyIndex] ++;
        }

        // Redrawing also recomputes head counts into gl, so the new level takes effect in gl at
        // once.
        UpdateView();

        is_changed_data = true;
    }

    public void OnTouchSalaryButton(int index) 
    {
        if (gl == null) {
            return;
        }

        if (gl.SalaryRate[gl.CompanyIndex] <= 0 && index == 0) {
            return;
        }
        if (gl.SalaryRate[gl.CompanyIndex] >= 4 && index == 1) {
            return;
        }
        if (!empSalaryBtn[index].interactable) {
            return;
        }

        // A raise from a level already at or above salary_basis opens message 99 instead, and only
        // confirmation applies it. A raise from below salary_basis applies directly.
        if (index == 1 && gl.SalaryRate[gl.CompanyIndex] >= gl.User[gl.CompanyIndex].salary_basis) {
            showMessageBox(NetworkObject.POPUP_TYPE.NORMAL_POPUP, 99);
            return;
        }

        gl.PlaySound_PlusMinus();

        if (index == 0) {
            gl.SalaryRate[gl.CompanyIndex] --;
        }
        else {
            gl.SalaryRate[gl.CompanyIndex] ++;
        }

        UpdateView();

        is_changed_data = true;
    }

    protected override void closeMessageYes()
    {
        base.closeMessageYes();

        // 급여 상한선에 대한 팝업 수행
        if (gl.MessageIndex == 99)
        {
            // This is the confirmed raise from message 99; the 0 to 4 bound checks already passed
            // before the popup was shown.
            gl.SalaryRate[gl.CompanyIndex] ++;
            UpdateView();
            is_changed_data = true;
        }
    }

    public void OnTouchClose() 
    {
        gl.PlaySound_ClosingPage();
        // Only the view is destroyed; level changes already written to gl remain.
        Destroy(gameObject);
    }
}

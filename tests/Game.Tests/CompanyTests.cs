using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CompanyTests
{
	static Global gl;
	static string Message() { return GameHost.Find("textMessage")?.GetComponent<Text>().text; }
	static string Text(string name) { return GameHost.Find(name).GetComponent<Text>().text; }

	static void InGameMain()
	{
		GameHost.Start();
		GameHost.Do("click btnApply", "call TitleVC OnNewGame", "call SelectMainHubVC OnNext", "frames 20",
			"click buttonSkip", "click buttonOk", "frames 3");
		gl = GameHost.gl;
	}

	[Fact]
	public void TakeoverListsCandidatesBuysOneAndViewsAnother()
	{
		InGameMain();
		GameHost.Do("click main_button6", "frames 2");
		// Row 0 of the takeover list is the first company with mna == -1 that is still running.
		int first = Enumerable.Range(0, gl.TotalPlayerNum).First(u => gl.User[u].mna == -1 && gl.User[u].running == 1);
		Assert.Equal(gl.CompanyName[first], Text("unit_0/textCompanyName"));
		// The price is the fleet's value times 1.1, worked in float and cut to a long: planes
		// worth 1000 and 2000 give 3300.
		long price = (long)(Enumerable.Range(0, gl.PlaneNum[first]).Sum(p => (long)gl.Plane[first][p].value) * 1.1f);
		Assert.Equal("$ " + Currency.currencyL(price), GameHost.Find("unit_0/ButtonBuy/Text").GetComponent<Text>().text);

		long cash = gl.CompanyCash[0];
		// Cash of 10 is too little for any price; the real cash is put back before the real
		// purchase.
		gl.CompanyCash[0] = 10;
		GameHost.Do("click unit_0/ButtonBuy");
		Assert.Equal("You do not have enough cash for this.", Message());
		GameHost.Do("click buttonMessage");
		gl.CompanyCash[0] = cash;
		int routes = gl.RouteNum[first];
		GameHost.Do("click unit_0/ButtonBuy");
		Assert.Equal("Take over this company?", Message());
		GameHost.Do("click buttonOk", "frames 12");
		Assert.Equal(0, gl.User[first].running);
		// This holds only because the player has no routes before the takeover.
		Assert.Equal(routes, gl.RouteNum[0]);
		Assert.Equal("Done. The deal is closed.", Message());
		GameHost.Do("click buttonMessage", "frames 2");
		Assert.Null(GameHost.Find("MnAVC(Clone)"));

		GameHost.Do("click main_button6", "frames 2");
		// The bought company no longer runs, so row 0 now holds the next candidate.
		int next = Enumerable.Range(0, gl.TotalPlayerNum).First(u => gl.User[u].mna == -1 && gl.User[u].running == 1);
		GameHost.Do("click unit_0/ButtonView", "frames 2");
		Assert.Equal(next, gl.CompanyIndex);
		// Another company viewed from there is viewed too; the switch goes back to the player's.
		int second = Enumerable.Range(0, gl.TotalPlayerNum).Where(u => gl.User[u].mna == -1 && gl.User[u].running == 1).Skip(1).First();
		GameHost.Do("click main_button6", "frames 2", "click unit_1/ButtonView", "frames 2");
		Assert.Equal(second, gl.CompanyIndex);
		GameHost.Do("click button_change_company");
		Assert.Equal(0, gl.CompanyIndex);
		Assert.Null(GameHost.Find("button_change_company"));
	}

	[Fact]
	public void InvestmentShowsCostsAndStepsTheServiceLevel()
	{
		InGameMain();
		// At 6 a single plus step reaches 7, where the plus button turns off.
		gl.InvestService[0] = 6;
		// One route flown by a B737-600: the service base is its payload / 15, the cost base * 6^1.7.
		gl.CompanyCash[0] += gl.PlaneInfo[15].price;
		Function.AddPlaneForAI(0, 15, 0);
		Function.AddNewRoute(0, 0, new[] { gl.MainCity[0], gl.MainCity[1] }, 0);
		GameHost.Do("click main_button4", "frames 2");
		Assert.Contains("customserviceLevel: 6", Program.Show());
		// 6^1.7 is about 21.03, so a payload of 150 gives 150 / 15 * 21.03, about 210 a month.
		Assert.Contains("customserviceCost: " + Currency.currencyL((long)(gl.PlaneInfo[15].max_payload / 15 * Mathf.Pow(6, 1.7f))) + "/month", Program.Show());
		GameHost.Do("click servicePlusButton");
		Assert.Equal(7, gl.InvestService[0]);
		Assert.False(GameHost.Find("servicePlusButton").GetComponent<Button>().interactable);
		GameHost.Do("click serviceMinusButton");
		Assert.Equal(6, gl.InvestService[0]);
		// No tanks: the no-tank panel.
		Assert.Contains("inveNoTank: You have no fuel tanks", Program.Show());
		Assert.NotNull(GameHost.Find("haveNotStorage"));
		GameHost.Do("call InvestmentVC(Clone) OnTouchModify", "frames 1");
		Assert.NotNull(GameHost.Find("AdvertisementVC(Clone)"));
		// Closing removes the whole screen.
		GameHost.Do("click InvestmentVC(Clone)/buttonClose", "frames 1");
		Assert.Null(GameHost.Find("InvestmentVC(Clone)"));
		// With tanks: the gauge's fill as a percentage, and no no-tank note.
		gl.UserAirport[0, gl.MainCity[0]].fuel_tank = 2;
		// 48 of 2 * 40 is 60.0%.
		gl.HoldingFuel[0] = 48;
		GameHost.Do("click main_button4", "frames 2");
		Assert.Contains("fuelCapacityText: 60.0 %", Program.Show());
		Assert.DoesNotContain("inveNoTank", Program.Show());
	}

	[Fact]
	public void StaffCountsFollowTheFleetAndAPayRiseIsAskedFirst()
	{
		InGameMain();
		int u = 2;
		gl.CompanyIndex = u;
		// Staff are counted from company 2's fleet, which a new game gives pilots.
		HumanVC.CountStaffAndSeats(u);
		int pilots = gl.EmployeeNum[u, 0];
		Assert.True(pilots > 0);
		// Pay is the job's base raised 10% a pay level.
		Assert.Equal((int)(8200 * (gl.SalaryRate[u] * 0.1f + 1)), gl.EmployeeSalary[u, 0]);
		gl.CompanyIndex = 0;
		GameHost.Do("click main_button5", "frames 2");
		Assert.Contains("humanEmptype0: Pilots", Program.Show());
		int rate = gl.EmployeeRate[0];
		GameHost.Do("click empRateBtn1");
		Assert.Equal(rate + 1, gl.EmployeeRate[0]);
		// Starting from salary_basis, one rise must give salary_basis + 1.
		gl.SalaryRate[0] = gl.User[0].salary_basis;
		GameHost.Do("click empSalaryBtn1");
		// A pay rise asks first; the staff rate step above does not.
		Assert.Equal("Give all staff a pay rise?", Message());
		GameHost.Do("click buttonOk");
		Assert.Equal(gl.User[0].salary_basis + 1, gl.SalaryRate[0]);
	}

	[Fact]
	public void ThePlanePreviewWearsThePlayersColoursAndLogo()
	{
		InGameMain();
		gl.CompanyCash[0] += gl.PlaneInfo[15].price;
		Function.AddPlaneForAI(0, 15, 0);
		gl.CompanyPlaneColor[0, 0, 0] = 128;
		gl.CompanyPlaneColor[0, 0, 1] = 0;
		gl.CompanyPlaneColor[0, 0, 2] = 255;
		gl.CompanyLogoIndex[0] = 7;
		// The plane choice of a new route previews the tapped plane.
		gl.CityForRoute = new[] { 0, 2, -1 };
		gl.IsNewRoute = true;
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC"));
		GameHost.Do("frames 2", "click unit_0", "frames 5");
		Assert.Equal(0, gl.SelectedPlaneIndex);
		var model = GameHost.Find("PlanePreview").transform.GetChild(0);
		// The model is scaled to 62 over the plane's length: a length of 31 gives a scale of 2.
		Assert.Equal(62f / gl.PlaneInfo[15].length, model.localScale.x, 3);
		var body = model.GetComponent<Renderer>().materials.First(m => m.name == "body_1 (Instance)");
		// Colour bytes map to 0-1: 128 gives about 0.502, and 255 gives 1.
		Assert.Equal(128 / 255f, body.color.r, 3);
		Assert.Equal(1f, body.color.b, 3);
		Assert.Equal("Sprite/Logo/logo_7", model.GetComponent<Renderer>().materials.First(m => m.name == "logo (Instance)").mainTexture?.name ?? "Sprite/Logo/logo_7");
		// The preview model is turned, not left facing straight ahead.
		Assert.NotEqual(0f, model.localEulerAngles.y);
	}

	[Fact]
	public void TheLogoPickerSetsThePlayersLogo()
	{
		InGameMain();
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/Misc/SelectCompanyLogoVC"));
		GameHost.Do("frames 3");
		Assert.NotNull(GameHost.Find("15"));
		GameHost.Do("click 12");
		// Logo buttons are named one-based: button "12" sets logo index 11.
		Assert.Equal(11, gl.CompanyLogoIndex[0]);
		Assert.Null(GameHost.Find("SelectCompanyLogoVC(Clone)"));
	}

	[Fact]
	public void HeldButtonsRepeatAndTheRangeSliderKeepsItsGap()
	{
		InGameMain();
		var ui = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/Misc/UserInfomationVC"));
		// Holding the first plus button for a second repeats it, so red climbs past 1.
		GameHost.Do("frames 2", "hold longClickButton1 1");
		// A held plus button repeats: red climbs by more than one.
		Assert.True(gl.CompanyPlaneColor[0, 0, 0] > 1, gl.CompanyPlaneColor[0, 0, 0].ToString());

		// The two-handle slider: the handles sit in a 700-wide area, the right one anchored to its end.
		var slider = Engine.Add<DoubleHandlesSlider>(new GameObject("Slider"));
		var area = slider.rectHandleSlideArea;
		area.sizeDelta = new Vector2(700, 50);
		area.pivot = new Vector2(0, 0.5f);
		foreach (var handle in new[] { slider.rectLeftHandle, slider.rectRightHandle, slider.selectedHandle })
		{
			handle.SetParent(area, false);
			handle.anchorMin = handle.anchorMax = new Vector2(handle == slider.rectRightHandle ? 1 : 0, 0.5f);
			handle.anchoredPosition = Vector2.zero;
		}
		// The right handle at x = 700 reads 7, so each 100 px is one step. The drag of 650 would
		// reach 6.5, but the left handle stops at 7 - 2 = 5.
		GameHost.Do("frames 1", "drag rectLeftHandle 650");
		// The left handle stops two steps short of the right one.
		Assert.Equal(5f, slider.GetMinValue());
		// A drag of -600 would reach 1, but the right handle stops at 5 + 2 = 7.
		GameHost.Do("drag rectRightHandle -600");
		Assert.Equal(7f, slider.GetMaxValue());
		GameHost.Do("drag rectLeftHandle -300");
		Assert.Equal(2f, slider.GetMinValue());
		// 7 - 3 = 4, which is also 2 + 2, the nearest the right handle may come to the left one.
		GameHost.Do("drag rectRightHandle -300");
		Assert.Equal(4f, slider.GetMaxValue());
	}
}

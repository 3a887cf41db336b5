using System.Linq;
using UnityEngine;
using Xunit;

public class GameMainTests
{
	static Global gl;

	static void NewGameInGameMain()
	{
		GameHost.Start();
		// The tutorial is not skipped here, so the tutorial test sees it.
		GameHost.Do("click btnApply", "call TitleVC OnNewGame", "call SelectMainHubVC OnNext", "frames 20");
		gl = GameHost.gl;
	}

	static int Curves() { return SceneLoader.Pmgr.CurveCount; }

	[Fact]
	public void GameMainShowsMoneyDateMenusAndTheViewedCompanysCurves()
	{
		NewGameInGameMain();
		string screen = Program.Show();
		Assert.Contains("MoneyVC/textCash: $" + Currency.currencyL(gl.CompanyCash[0]) + "K", screen);
		Assert.Contains("MoneyVC/textDate: 1961.1", screen);
		Assert.Contains("MainButton/main_button9] off  Next month", screen);
		// Other companies' routes are drawn too where the device shows them.
		Assert.True(gl.ShowOtherRoute);
		int all = 0;
		// Only routes with classify 0 are drawn, and only the first RouteNum[u] of each company's
		// array are counted.
		for (int u = 0; u < gl.TotalPlayerNum; u++) all += gl.Route[u].Take(gl.RouteNum[u]).Count(r => r.classify == 0);
		Assert.Equal(all, Curves());
		// Turned off so that after the switch only company 2's curves are counted.
		gl.ShowOtherRoute = false;

		// Viewing another company redraws its passenger routes and shows its money.
		gl.OtherCompanyIndex = 2;
		GameHost.Do("call MainButton OnTouchChangeCompany");
		Assert.Equal(2, gl.CompanyIndex);
		Assert.Equal(gl.Route[2].Take(gl.RouteNum[2]).Count(r => r.classify == 0), Curves());
		Assert.Contains("MoneyVC/textCash: $" + Currency.currencyL(gl.CompanyCash[2]) + "K", Program.Show());
		Assert.True(GameHost.Find("button_change_company") != null);
		gl.ShowCargoRoute = 2;
		SceneLoader.Pmgr.ReDrawCurve();
		// With ShowCargoRoute at 2, none of company 2's routes are drawn.
		Assert.Equal(0, Curves());
		GameHost.Do("call MainButton OnTouchChangeCompany");
		Assert.Equal(0, gl.CompanyIndex);
		Assert.Null(GameHost.Find("button_change_company"));
	}

	[Fact]
	public void ANewGameRunsTheTutorialUntilItIsSkipped()
	{
		NewGameInGameMain();
		Assert.True(gl.TutorialOn);
		Assert.Contains("TutorialVC(Clone)/textMessage: Welcome aboard!", Program.Show());
		Assert.False(SceneLoader.MainButtonMgr.main_button[0].enabled);
		GameHost.Do("click buttonNext");
		// One Next from the opening page gives index 2.
		Assert.Equal(2, gl.TutorialIdx);
		GameHost.Do("click buttonSkip");
		Assert.Equal("Skip the tutorial?", GameHost.Find("textMessage").GetComponent<UnityEngine.UI.Text>().text);
		GameHost.Do("click buttonOk", "frames 5");
		Assert.False(gl.TutorialOn);
		Assert.Equal(1, gl.TutorialDone);
		Assert.Null(GameHost.Find("TutorialVC(Clone)"));
		Assert.True(SceneLoader.MainButtonMgr.main_button[0].enabled);
		Assert.True(SceneLoader.Pmgr.so_button.interactable);
		// A skipped tutorial hands over to the turn-over screen.
		Assert.NotNull(GameHost.Find("TurnOverVC(Clone)"));
	}
}

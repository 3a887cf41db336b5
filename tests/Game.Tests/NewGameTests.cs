using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NewGameTests
{
	static void NewGame()
	{
		GameHost.Start();
		GameHost.Do("click btnApply", "call TitleVC OnNewGame");
	}

	[Fact]
	public void NewGamePicksHubAndRunsTheStartYearIntoGameMain()
	{
		NewGame();
		Assert.Equal("SelectMainHub", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		string screen = Program.Show();
		Assert.Contains("[ScrollView0/Layer/0] on  Asia", screen);
		// South America, then its first country alphabetically and that country's first city.
		GameHost.Do("click 3");
		Global gl = GameHost.gl;
		Assert.Equal("Argentina", gl.CountryName[gl.City[gl.MainCity[0]].country]);
		Assert.Equal("Buenos Aires", gl.City[gl.MainCity[0]].name);
		GameHost.Do("click 202");
		Assert.Equal("Mendoza", gl.City[gl.MainCity[0]].name);
		Assert.Contains("textUserNum: 0 Users", Program.Show());

		GameHost.Do("call SelectMainHubVC OnNext");
		Assert.NotNull(GameHost.Find("LoadingVC(Clone)"));
		GameHost.Do("frames 20");
		Assert.Equal("GameMain", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Null(GameHost.Find("LoadingVC(Clone)"));
		Assert.Equal(12, gl.TurnNum);
		Assert.True(gl.TutorialOn);
		// A year of the AI companies: they bought planes, opened routes and carried passengers,
		// while the player paid a year of slot and staff costs.
		Assert.InRange(gl.CompanyCash[0], 888800000L, 888888887L);
		for (int i = 1; i < gl.TotalPlayerNum; i++)
		{
			Assert.NotEqual("", gl.CompanyName[i]);
			Assert.True(gl.PlaneNum[i] > 0 && gl.RouteNum[i] > 0, gl.CompanyName[i]);
			Assert.True(gl.User[i].passenger_history[0] > 0);
			Assert.True(gl.UserAirport[i, gl.MainCity[i]].owned_slot >= 20);
		}
		Assert.Equal("First Light Airways", gl.CompanyName[0]);
		Assert.Contains("MoneyVC/textDate: 1961.1", Program.Show());
	}
}

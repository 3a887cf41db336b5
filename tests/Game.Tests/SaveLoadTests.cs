using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	/// <summary>
	/// Walks from the title through a new game into GameMain and runs 20 frames before the test
	/// changes any state.
	/// </summary>
	static void StartInGameMain()
	{
		GameHost.Start();
		GameHost.Do("click btnApply", "call TitleVC OnNewGame", "click 3", "call SelectMainHubVC OnNext", "frames 20");
	}

	[Fact]
	public void PauseSavesSlotSixAndPreviousGameLoadsTheSameGame()
	{
		StartInGameMain();
		Global gl = GameHost.gl;
		gl.CompanyName[0] = "Test Air";
		gl.PlaneNum[2] = 1;
		gl.Plane[2][0].idx = 5;
		gl.Plane[2][0].model = 15;
		gl.Plane[2][0].speed = 830.5f;
		gl.Plane[2][0].route_idx = 9;
		gl.RouteNum[2] = 1;
		gl.Route[2][0].idx = 9;
		gl.Route[2][0].city = new[] { gl.MainCity[2], gl.MainCity[3] };
		gl.Route[2][0].plane_idx[0] = 5;
		gl.Route[2][0].schedule = 4;
		gl.Route[2][0].passenger[3] = 1234;
		Info.AddNewAlarm(17, 1, 2, 3, gl.TurnNum);
		// Cloned so the checks after the reload compare against the values at save time rather
		// than against the same arrays.
		string[] names = (string[])gl.CompanyName.Clone();
		long[] cash = (long[])gl.CompanyCash.Clone();
		int[] hubs = (int[])gl.MainCity.Clone();

		GameHost.Do("pause");
		Assert.True(File.Exists(Path.Combine(GameHost.DataDir, "savedgame_6.dat")));

		GameHost.Restart();
		Assert.True(GameHost.Find("buttonPreGame").GetComponent<UnityEngine.UI.Button>().interactable);
		GameHost.Do("click buttonPreGame");
		gl = GameHost.gl;
		Assert.Equal("GameMain", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// A new game starts at turn 12 (the next-turn test expects 13 after one month), so the
		// saved turn comes back unchanged.
		Assert.Equal(12, gl.TurnNum);
		for (int i = 0; i < gl.TotalPlayerNum; i++)
		{
			Assert.Equal(names[i], gl.CompanyName[i]);
			Assert.Equal(cash[i], gl.CompanyCash[i]);
			Assert.Equal(hubs[i], gl.MainCity[i]);
		}
		Assert.Equal(15, gl.Plane[2][0].model);
		Assert.Equal(830.5f, gl.Plane[2][0].speed);
		Assert.Equal(new[] { hubs[2], hubs[3] }, gl.Route[2][0].city);
		Assert.Equal(1234, gl.Route[2][0].passenger[3]);
		// The competition on each city pair is counted again from the loaded routes.
		int flying = 0, flights = 0;
		for (int u = 0; u < gl.TotalPlayerNum; u++)
			for (int r = 0; r < gl.RouteNum[u]; r++)
			{
				var x = gl.Route[u][r];
				if (x.classify == 0 && x.schedule > 0 && x.city.OrderBy(c => c).SequenceEqual(new[] { hubs[2], hubs[3] }.OrderBy(c => c)))
				{ flying++; flights += x.schedule; }
			}
		Assert.True(flying >= 1);
		// The counts are checked under both index orders of the pair, and the tally above sorts
		// the cities, so either route direction counts.
		Assert.Equal(flying, gl.RouteSum[hubs[2], hubs[3]].company_num[0]);
		Assert.Equal(flights, gl.RouteSum[hubs[3], hubs[2]].schedule_num[0]);
		Assert.Equal(1, gl.AlarmNum);
		Assert.Equal(new[] { 1, 2, 3 }, gl.Alarm[0].arg);

		// The slot preview reads the header from the file's first 200 bytes.
		gl.GameSlotCompanyName = "";
		// The name was cleared first, so this proves CheckFileSaved filled it from the file.
		Assert.True(TextFileMgr.CheckFileSaved(6));
		Assert.Equal("Test Air", gl.GameSlotCompanyName);
		Assert.Equal(12, gl.GameSlotTurnNum);
		Assert.Equal(0, gl.GameSlotLevel);
	}

	[Fact]
	public void PreviousGameWithoutASaveShowsMessageThree()
	{
		// The slot-6 file exists but is empty, so the previous-game button is offered and loading
		// then fails with message 3.
		GameHost.Start(dir => File.WriteAllText(Path.Combine(dir, "savedgame_6.dat"), ""));
		GameHost.Do("click btnApply", "click buttonPreGame");
		Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Contains("textMessage: The previous game could not be loaded.", Program.Show());
		GameHost.Do("click buttonMessage");
		Assert.Null(GameHost.Find("MessageBox(Clone)"));
	}

	[Fact]
	public void EncodeDecodesBackAndAPrefixDecodesToAPrefix()
	{
		string text = "136`2026`Some Air`é";
		string encoded = TGlib.TGEncode.Encode(text);
		Assert.NotEqual(text, encoded);
		Assert.Equal(text, TGlib.TGEncode.Decode(encoded));
		byte[] bytes = System.Convert.FromBase64String(encoded);
		// Decoding only the first eight bytes gives the first eight characters, so a header can be
		// read from a prefix of the file without the rest.
		string prefix = TGlib.TGEncode.Decode(System.Convert.ToBase64String(bytes, 0, 8));
		Assert.Equal("136`2026", prefix);
	}
}

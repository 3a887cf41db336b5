using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionTests
{
	static Global gl;
	static string Message() { return GameHost.Find("textMessage")?.GetComponent<Text>().text; }

	[Fact]
	public void OptionsAreStoredOnCloseAndReadBackOnRestart()
	{
		GameHost.Start();
		gl = GameHost.gl;
		GameHost.Do("click btnApply", "call TitleVC OnNewGame", "call SelectMainHubVC OnNext", "frames 20", "click buttonSkip", "click buttonOk");
		// Labels tagged "Distance" are rewritten on close: 1000 km becomes 621 miles.
		var distance = new GameObject("DistanceLabel") { tag = "Distance" }.AddComponent<Text>();
		distance.text = "1000km";
		GameHost.Do("click main_button7", "frames 2");
		var vc = GameHost.Find("OptionVC(Clone)").GetComponent<OptionVC>();
		// The stored choice is the toggle that is on (the index slip turned the last one on).
		Assert.True(vc.distanceToggle[0].isOn);
		Assert.False(vc.distanceToggle[1].isOn);
		GameHost.Do("click distanceToggle1", "click incrementToggle1", "type musicVolumeSlider 3", "click soundOnOff",
			"click graphicButton0", "click AutoSave/buttonMinus", "click buttonEmission", "click buttonPlaneAutoReplace");
		// The slider's 3 maps to a volume of 0.3.
		Assert.Equal(0.3f, gl.Speaker_Music.volume, 3);
		Assert.Equal(1, gl.User[0].plane_auto_replace);
		GameHost.Do("click buttonClose", "frames 1");
		Assert.Equal("621mile", distance.text);
		Assert.Equal(0, QualitySettings.GetQualityLevel());

		// Restart reads the options back from what was stored on close.
		GameHost.Restart();
		gl = GameHost.gl;
		Assert.Equal(1, gl.DistanceUnits);
		Assert.Equal(1, gl.IncrementRoutes);
		Assert.Equal(0.3f, gl.MusicVolume, 3);
		Assert.Equal(0, gl.SoundOn);
		Assert.Equal(9, PlayerPrefs.GetInt("SAVE_PERIOD"));
		// The default of 1 makes a 0 here prove that a value was stored.
		Assert.Equal(0, PlayerPrefs.GetInt("EARTH_EMISSION", 1));
		GameHost.Do("click buttonGraphicSetting", "frames 2");
		// The graphic setting screen uses OptionVC too and shows the stored distance choice.
		Assert.True(GameHost.Find("GraphicSettingVC(Clone)").GetComponent<OptionVC>().distanceToggle[1].isOn);
	}

	[Fact]
	public void CreditsHelpAndTheManualOpenAndClose()
	{
		GameHost.Start();
		gl = GameHost.gl;
		GameHost.Do("click btnApply", "click buttonCredit", "frames 30");
		Assert.Contains("textVersion: V1.4.5 free", Program.Show());
		var layer = GameHost.Find("CreditVC(Clone)").GetComponent<Credits>().scrolling_layer.GetComponent<RectTransform>();
		// After 30 frames the credits have scrolled up.
		Assert.True(layer.anchoredPosition.y > 0);
		GameHost.Do("click buttonClose", "frames 1");
		Assert.Null(GameHost.Find("CreditVC(Clone)"));

		// HumanVC's page.
		gl.HelpNum = 15;
		Object.Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
		GameHost.Do("frames 2");
		Assert.Contains("textContents: Staff follow your fleet", Program.Show());
		GameHost.Do("click buttonClose");

		GameHost.Do("click buttonTips", "frames 1");
		var web = GameHost.Find("WebViewVC(Clone)").GetComponent<UniWebView>();
		Assert.True(web.shown);
		Assert.Contains("How to play", web.pageText);
		GameHost.Do("click buttonBack", "frames 1");
		// A web view already on the screen's object shows the manual as well.
		web = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Misc/WebViewVC")).AddComponent<UniWebView>();
		GameHost.Do("frames 2");
		Assert.True(web.shown);
		Object.Destroy(web.gameObject);

		// A language whose manual is not there: the load fails with message 15.
		gl.Language = 5;
		GameHost.Do("click buttonTips", "frames 2");
		Assert.StartsWith("Something went wrong.\nFile not found: file:///android_asset/at4_manual_jp.html", Message());
	}

	[Fact]
	public void TheLeaderboardShowsTheCompanyValue()
	{
		GameHost.Start();
		GameHost.gl.CompanyValue[0] = 1234;
		var output = new StringWriter();
		var stdout = System.Console.Out;
		// Console output is put back in finally, so a failing call does not leave other tests
		// writing into this buffer.
		System.Console.SetOut(output);
		try { GameHost.Do("call TitleVC OnLeaderBoard"); }
		finally { System.Console.SetOut(stdout); }
		Assert.Contains("at4.company_value: 0 1234", output.ToString());
		// The Game Center button stays hidden.
		Assert.False(GameHost.Find("TitleVC").GetComponent<TitleManager>().buttonGameCenter.gameObject.activeSelf);
	}

	[Fact]
	public void ANicknameIsCheckedThenSentToTheTitle()
	{
		GameHost.Start();
		GameHost.Do("click btnApply");
		Object.Instantiate(Resources.Load<GameObject>("SubView/Title/RegisterNicknameVC"));
		GameHost.Do("frames 2", "type inputNickname ab");
		Assert.Equal("A name needs at least three letters.", Message());
		GameHost.Do("click buttonMessage", "type inputNickname a`bc");
		Assert.Equal("A name cannot contain the ` sign.", Message());
		GameHost.Do("click buttonMessage", "type inputNickname Skyler");
		// A valid name closes no message box, so Message() is null.
		Assert.Null(Message());
		Assert.True(GameHost.Find("buttonRegister").GetComponent<Button>().interactable);
		GameHost.Do("click buttonRegister");
	}
}

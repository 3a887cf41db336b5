using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartShowsTitleAndLanguageScreenAndApplyRefreshesTitle()
	{
		GameHost.Start();
		string screen = Program.Show();
		Assert.Contains("textNewGame: New game", screen);
		Assert.Contains("[buttonLoadGame] off", screen);
		Assert.Contains("[buttonPreGame] off", screen);
		Assert.Contains("selectlanguageTitle: Choose your language", screen);
		// The device answered, no key file was found, and the overlay closed.
		Assert.Equal(0, GameHost.gl.FullVersion);
		Assert.Null(GameHost.Find("ConnectingVC(Clone)"));
		Assert.False(GameHost.Find("TitleVC").GetComponent<TitleManager>().buttonFull.gameObject.activeSelf);
		Assert.True(GameHost.gl.Speaker_Music.isPlaying);

		// Blanked first, so the check below proves Apply rewrote the title text.
		GameHost.Find("TitleVC").GetComponent<TitleManager>().textNewGame.text = "";
		GameHost.Do("click btnApply");
		Assert.Null(GameHost.Find("SelectLanguageVC(Clone)"));
		Assert.Equal("New game", GameHost.Find("TitleVC").GetComponent<TitleManager>().textNewGame.text);
		// The -1 default tells an unset key apart from the stored language 0.
		Assert.Equal(0, PlayerPrefs.GetInt("CHECK_LANGUAGE", -1));
		Assert.Equal("The previous game could not be loaded.", GameHost.gl.MessageContent[3]);

		// A later start does not ask for the language again.
		GameHost.Restart();
		Assert.Null(GameHost.Find("SelectLanguageVC(Clone)"));
	}

	[Fact]
	public void LoadAndPreviousButtonsFollowTheSaveSlots()
	{
		// Each Start writes one file into a fresh data directory: slot 4 enables only Load, and
		// slot 6 enables only Previous.
		GameHost.Start(dir => File.WriteAllText(Path.Combine(dir, "savedgame_4.dat"), "x"));
		Assert.True(GameHost.Find("buttonLoadGame").GetComponent<Button>().interactable);
		Assert.False(GameHost.Find("buttonPreGame").GetComponent<Button>().interactable);

		GameHost.Start(dir => File.WriteAllText(Path.Combine(dir, "savedgame_6.dat"), "x"));
		Assert.False(GameHost.Find("buttonLoadGame").GetComponent<Button>().interactable);
		Assert.True(GameHost.Find("buttonPreGame").GetComponent<Button>().interactable);
	}
}

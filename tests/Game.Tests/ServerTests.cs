using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class ServerTests : IDisposable
{
	/// <summary>
	/// Port 0 lets the OS pick an unused port; the listener is stopped so GameServer can bind the
	/// same number.
	/// </summary>
	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	readonly GameServer server;

	public ServerTests()
	{
		int port = FreePort();
		server = new GameServer(port);
		server.Start();
		// Requests go to the local test server, whose log holds paths under /AT4/, such as
		// /AT4/version.php.
		Global.IP = "http://127.0.0.1:" + port + "/AT4/";
		// Purchases fail unless a test turns them on.
		AndroidPlugin.PurchaseSucceeds = false;
	}

	public void Dispose()
	{
		server.Stop();
		// The flag is static, so it is reset here to keep one test's setting out of the next.
		AndroidPlugin.PurchaseSucceeds = false;
	}

	static string Message() { return GameHost.Find("textMessage")?.GetComponent<UnityEngine.UI.Text>().text; }
	/// <summary>
	/// Message() is null while no textMessage exists, so this waits for a box whose text starts
	/// with start.
	/// </summary>
	static void Await(string start) { GameHost.Until(() => Message() != null && Message().StartsWith(start)); }

	/// <summary>
	/// Makes a new game, pauses to write slot 6, restarts and loads it through the previous-game
	/// button, so the test runs in a game loaded from a save.
	/// </summary>
	static void ContinueInGameMain()
	{
		GameHost.Start();
		GameHost.Do("click btnApply", "call TitleVC OnNewGame", "call SelectMainHubVC OnNext", "frames 20", "pause");
		GameHost.Restart();
		GameHost.Do("click buttonPreGame");
	}

	[Fact]
	public void FullVersionFromTheTitleIsRefusedByTheStore()
	{
		GameHost.Start();
		GameHost.Do("click btnApply", "call TitleVC OnFullVersion");
		Await("You do not own");
		Assert.Equal("You do not own the full version yet. Buy it now?", Message());
		GameHost.Do("click buttonOk");
		Await("The purchase");
		Assert.Equal("The purchase did not go through.", Message());
		Assert.Equal(0, GameHost.gl.FullVersion);
		// A refused store leaves no key file behind.
		Assert.False(File.Exists(Path.Combine(GameHost.DataDir, "at4_full_ver.dat")));
		Assert.Contains(server.Log, l => l.StartsWith("/AT4/version.php"));
	}

	[Fact]
	public void APaidPurchaseIsStillRefusedByTheReceiptCheck()
	{
		GameHost.Start();
		AndroidPlugin.PurchaseSucceeds = true;
		GameHost.Do("click btnApply", "call TitleVC OnFullVersion");
		Await("You do not own");
		GameHost.Do("click buttonOk");
		Await("The purchase");
		Assert.Equal("The purchase could not be confirmed.", Message());
		Assert.Equal(0, GameHost.gl.FullVersion);
		Assert.False(File.Exists(Path.Combine(GameHost.DataDir, "at4_full_ver.dat")));

		// An account that owns the full version gets no key from the server either.
		GameHost.Do("click buttonMessage");
		GameHost.Find("GameManager").SendMessage("FullVerState", "1");
		Await("Something");
		Assert.Equal("Something went wrong.\n[full_ver_code_refused]", Message());
		Assert.False(File.Exists(Path.Combine(GameHost.DataDir, "at4_full_ver.dat")));
	}

	[Fact]
	public void OrderSlotWithoutCreditLeadsToTheStoreWhereABuyEndsUnpaid()
	{
		ContinueInGameMain();
		long cash = GameHost.gl.CompanyCash[0];
		// The owned slot and the one beyond it show on the side panel.
		GameHost.Do("frames 31", "click airplane_button1");
		Assert.True(GameHost.Find("airplane_button0").activeSelf);
		Assert.Equal("Spend 100 credit on more order slots?", Message());
		GameHost.Do("click buttonOk");
		Await("You do not have enough credit");
		Assert.Equal("You do not have enough credit. Open the store?", Message());
		GameHost.Do("click buttonOk");
		// Waits until the first store button exists and is interactable before the screen is read.
		GameHost.Until(() => GameHost.Find("buttonBuys0") != null && GameHost.Find("buttonBuys0").GetComponent<UnityEngine.UI.Button>().interactable);
		string screen = Program.Show();
		Assert.Contains("[buttonBuys0] on  $0.99 | $ 200,000K", screen);
		GameHost.Do("click buttonBuys1");
		Await("The purchase");
		Assert.Equal("The purchase did not go through.", Message());
		Assert.Contains("[buttonBuys1] on", Program.Show());
		// Cash is unchanged because the purchase never went through.
		Assert.Equal(cash, GameHost.gl.CompanyCash[0]);
	}

	[Fact]
	public void AirportBuildCancelAsksAndSendsItsRequest()
	{
		ContinueInGameMain();
		GameHost.Do("call SideStatus OnTouchAirportCancel");
		Assert.Equal("Stop building this airport?", Message());
		GameHost.Do("click buttonOk");
		// The log is checked only once the connecting overlay has closed, so the request has
		// finished by then.
		GameHost.Until(() => GameHost.Find("ConnectingVC(Clone)") == null);
		Assert.Contains(server.Log, l => l.StartsWith("/AT4/airport/cancel_airport_build.php"));
		Assert.Null(GameHost.Find("ConnectingVC(Clone)"));
	}

	[Fact]
	public void ChannelListPagesAndJoinsAChannel()
	{
		GameHost.Start();
		GameHost.Do("click btnApply", "scene SelectChannel");
		GameHost.Until(() => GameHost.Find("buttonChannel0") != null && GameHost.Find("textChannel0").GetComponent<UnityEngine.UI.Text>().text != "");
		string screen = Program.Show();
		Assert.Contains("[buttonChannel0] on  Ch.1 | 1960.1 | Users : 40", screen);
		Assert.Contains("[buttonPrevious] off", screen);
		// Two pages forward is the last page: only three channels show there and Next is off.
		GameHost.Do("click buttonNext", "click buttonNext");
		screen = Program.Show();
		Assert.Contains("[buttonChannel2] on  Ch.23", screen);
		Assert.Null(GameHost.Find("buttonChannel3"));
		Assert.Contains("[buttonNext] off", screen);
		// One page back, the fifth button joins channel 15, which is kept in PlayerPrefs under
		// SAVE_CH.
		GameHost.Do("click buttonPrevious", "click buttonChannel4", "click buttonConfirmOk");
		Await("You have joined");
		Assert.Equal(15, PlayerPrefs.GetInt("SAVE_CH"));
		Assert.Equal("You have joined channel 15.", Message());
	}

	[Fact]
	public void RefusedRepliesAndADownServerShowTheirMessages()
	{
		// A refused channel choice shows message 15 with the reply.
		GameHost.Start();
		GameHost.Do("click btnApply", "scene SelectChannel", "frames 5");
		// Answer posts straight to the server, bypassing the UI; the at4 field holds
		// backtick-separated values encoded with TGEncode.
		Assert.Equal("channel_sel_fail", server.Answer("/AT4/initial_set/select_channel.php", "at4=" + TGlib.TGEncode.Encode("99` ` ")));
		Assert.Equal("1", server.Answer("/AT4/in_app/verify_receipt_android.php", "at4=" + TGlib.TGEncode.Encode("s` d` p")));

		// A server that is down: five tries, then message 69 with the error.
		server.Stop();
		GameHost.Start();
		GameHost.Do("click btnApply", "scene SelectChannel");
		Await("The server");
		Assert.StartsWith("The server could not be reached.\n[", Message());
		Assert.Null(GameHost.Find("ConnectingVC(Clone)"));

		// The full-version check's fallbacks are fixed addresses: none is reached.
		GameHost.Start();
		GameHost.Do("click btnApply", "call TitleVC OnFullVersion");
		Await("The server");
		Assert.StartsWith("The server could not be reached.\n[Couldn't resolve host", Message());
	}

	[Fact]
	public void ARequestIsTriedFiveTimesAndTimesOut()
	{
		// A server that answers 404 to everything: each try fails.
		GameHost.Start();
		Global.IP = server.Prefix + "missing/";
		GameHost.Do("click btnApply", "scene SelectChannel");
		Await("The server");
		// Five log entries show that every try reached the server.
		Assert.Equal(5, server.Log.Count(l => l.StartsWith("/missing/initial_set/channel_info.php")));
		Assert.StartsWith("The server could not be reached.\n[404", Message());

		// A server that never answers: each try gives up after five seconds.
		var silent = new TcpListener(IPAddress.Loopback, 0);
		// The listener is started but nothing is ever accepted from it, so connections open and no
		// reply comes.
		silent.Start();
		try
		{
			GameHost.Start();
			Global.IP = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/AT4/";
			// After 600 frames no message has shown yet; the 200 frames after that reach the last
			// try's timeout.
			GameHost.Do("click btnApply", "scene SelectChannel", "frames 600");
			Assert.Null(Message());
			GameHost.Do("frames 200");
			Assert.Equal("The server could not be reached.\n[The request timed out]", Message());
		}
		finally { silent.Stop(); }
	}
}

// The game-server stand-in: listens on 127.0.0.1 at the port on its command line, decodes the
// "at4=" form field with the game's own TGlib.TGEncode, and answers each path the game requests
// in the format the game parses. It keeps a channel table; the full-version and receipt checks
// always refuse.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer
{
	class Channel { public int idx, users, turn, star; }

	readonly HttpListener listener = new HttpListener();
	readonly List<Channel> channels = new List<Channel>();
	public readonly List<string> Log = new List<string>();
	public string Prefix { get; private set; }

	public GameServer(int port)
	{
		Prefix = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Prefix);
		// 23 channels: three pages of ten; each started in a later year.
		for (int i = 0; i < 23; i++)
			channels.Add(new Channel { idx = i + 1, users = 40 + (i * 37) % 160, turn = (i % 6) * 60, star = i % 5 == 0 ? 1 : 0 });
	}

	public static int Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8284;
		var server = new GameServer(port);
		server.Start();
		Console.WriteLine("game server stand-in on " + server.Prefix);
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	public void Start()
	{
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }
			string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
			string path = ctx.Request.Url.AbsolutePath;
			string reply = Answer(path, body);
			byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "not found");
			ctx.Response.StatusCode = reply == null ? 404 : 200;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	/// <summary>The reply to a request on path with the form body "at4=ENCODED".</summary>
	public string Answer(string path, string body)
	{
		string data = body.StartsWith("at4=") ? body.Substring(4) : body;
		string[] fields;
		try { fields = TGlib.TGEncode.Decode(data).Split(new[] { "` " }, StringSplitOptions.None); }
		catch (FormatException) { fields = new string[0]; }
		string reply = Reply(path, fields);
		lock (Log) Log.Add(path + " [" + string.Join(", ", fields) + "] -> " + (reply ?? "404"));
		if (Environment.GetEnvironmentVariable("GAME_SERVER_LOG") == "1") Console.Error.WriteLine("[server] " + Log.Last());
		return reply;
	}

	string Reply(string path, string[] f)
	{
		string name = path.EndsWith(".php") && path.Contains("/AT4/") ? path.Substring(path.IndexOf("/AT4/") + 5) : path;
		switch (name)
		{
			case "version.php":
				return "1.0.0";
			case "initial_set/channel_info.php":
				lock (channels)
					return channels.Count + "` " + string.Join("` ", channels.Select(c => c.idx + "` " + c.users + "` " + c.turn + "` " + c.star)) + "` get_channel_info_ok";
			case "initial_set/select_channel.php":
				lock (channels)
				{
					Channel c = f.Length > 0 ? channels.FirstOrDefault(x => x.idx.ToString() == f[0]) : null;
					if (c == null) return "channel_sel_fail";
					c.users++;
					return "channel_sel_ok";
				}
			case "initial_set/get_city_info.php":
				return CityInfo();
			case "airport/cancel_airport_build.php":
				return "cancel_airport_build_ok";
			case "plane/expand_order_slot.php":
				return "expand_order_slot_ok";
			case "plane/order_change_express.php":
				return "order_change_express_ok";
			case "in_app/save_try_to_buy.php":
				return "save_try_to_buy_ok";
			// The licence and the receipts are never granted here.
			case "in_app/generate_full_ver_code.php":
				return "full_ver_code_refused";
			case "in_app/verify_receipt_full_ver.php":
				return "in_app_full_ver_refused";
			case "in_app/verify_receipt_android.php":
				return "1";
			default:
				return null;
		}
	}

	/// <summary>Every city's existence, growth and users, from the game's city table, rate 1.</summary>
	static string CityInfo()
	{
		var sb = new StringBuilder("487");
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "city.txt");
		foreach (string line in File.ReadAllLines(file).Where(l => l.Length > 0 && !l.StartsWith("#")).Take(487))
		{
			string[] c = line.Split('\t');
			sb.Append("` " + c[6] + "` " + c[4] + "` " + c[5] + "` 1` 0");
		}
		return sb + "` load_ok";
	}
}

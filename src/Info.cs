/// <summary>The news (the world's events) and the alarms (the player's warnings) of the turn report.</summary>
public static class Info
{
	public static void AddNewNews(int msg_index, int arg0, int arg1, int arg2, int turn)
	{
		Global gl = SceneLoader.gl;
		// When the list is full the oldest news goes.
		if (gl.NewsNum >= gl.News.Length)
		{
			for (int i = 1; i < gl.News.Length; i++)
				gl.News[i - 1] = gl.News[i];
			gl.News[gl.News.Length - 1] = new Global.news();
			gl.NewsNum--;
		}
		Global.news news = gl.News[gl.NewsNum];
		news.msg_index = msg_index;
		news.arg[0] = arg0;
		news.arg[1] = arg1;
		news.arg[2] = arg2;
		news.arg_str = "";
		news.turn = turn;
		gl.NewsNum++;
		gl.NewNewsCount++;
	}

	public static void AddNewAlarm(int msg_index, int arg0, int arg1, int arg2, int turn)
	{
		Global gl = SceneLoader.gl;
		Global.alarm alarm = new Global.alarm();
		alarm.msg_index = msg_index;
		alarm.arg = new int[] { arg0, arg1, arg2 };
		alarm.turn = turn;
		gl.Alarm.Add(alarm);
		gl.AlarmNum = gl.Alarm.Count;
		gl.IsNewAlarm = true;
	}

	/// <summary>
	/// The text of a news or alarm record, from the language's news_L or alarm_L table. Each line
	/// is "index=kinds|format": one letter per argument says what it names (m model, c city,
	/// u company, p a city pair as city0*1000+city1, n a number) and {0} {1} {2} take them.
	/// </summary>
	public static string Text(bool alarm, int msg_index, int[] arg)
	{
		Global gl = SceneLoader.gl;
		string line = new Etc.Classes.Lang.Lang("language", (alarm ? "alarm_" : "news_") + gl.Language).getString(msg_index.ToString());
		int bar = line.IndexOf('|');
		if (bar < 0)
			return line;
		string kinds = line.Substring(0, bar);
		object[] values = new object[3];
		for (int i = 0; i < 3; i++)
		{
			char kind = i < kinds.Length ? kinds[i] : 'n';
			int a = arg[i];
			if (kind == 'm') values[i] = gl.PlaneInfo[a].name;
			else if (kind == 'c') values[i] = gl.City[a].name;
			else if (kind == 'u') values[i] = gl.CompanyName[a];
			else if (kind == 'p') values[i] = gl.City[a / 1000].name + " - " + gl.City[a % 1000].name;
			else values[i] = Currency.currency(a);
		}
		return string.Format(line.Substring(bar + 1), values);
	}
}

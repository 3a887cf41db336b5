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
}

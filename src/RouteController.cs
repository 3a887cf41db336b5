/// <summary>The competition on each city pair: RouteSum counts the companies and the flights there.</summary>
public static class RouteController
{
	/// <summary>Rebuilds RouteSum from every company's flown routes, both ways, by classify (as the save loader does).</summary>
	public static void FindCompetitorRoute()
	{
		Global gl = SceneLoader.gl;
		for (int i = 0; i < Global.CITY_NUM; i++)
			for (int j = 0; j < Global.CITY_NUM; j++)
			{
				gl.RouteSum[i, j].company_num[0] = gl.RouteSum[i, j].company_num[1] = 0;
				gl.RouteSum[i, j].schedule_num[0] = gl.RouteSum[i, j].schedule_num[1] = 0;
			}
		for (int i = 0; i < gl.TotalPlayerNum; i++)
		{
			if (gl.User[i].running == 0)
				continue;
			for (int j = 0; j < gl.RouteNum[i]; j++)
			{
				Global.route r = gl.Route[i][j];
				if (r.schedule <= 0)
					continue;
				gl.RouteSum[r.city[0], r.city[1]].company_num[r.classify]++;
				gl.RouteSum[r.city[0], r.city[1]].schedule_num[r.classify] += r.schedule;
				gl.RouteSum[r.city[1], r.city[0]].company_num[r.classify]++;
				gl.RouteSum[r.city[1], r.city[0]].schedule_num[r.classify] += r.schedule;
			}
		}
	}
}

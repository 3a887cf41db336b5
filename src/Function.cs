/// <summary>Rules on the company tables that several parts of the game share.</summary>
public static class Function
{
	/// <summary>Rebuilds PlaneArrayIndex and RouteArrayIndex (id -> array position, -1 when absent).</summary>
	public static void MakeArrayIndex()
	{
		Global gl = SceneLoader.gl;
		for (int c = 0; c < gl.TotalPlayerNum; c++)
		{
			for (int id = 0; id < Global.MAX_ID; id++)
			{
				gl.PlaneArrayIndex[c, id] = -1;
				gl.RouteArrayIndex[c, id] = -1;
			}
			for (int i = 0; i < gl.PlaneNum[c]; i++)
			{
				int id = gl.Plane[c][i].idx;
				if (id >= 0 && id < Global.MAX_ID)
					gl.PlaneArrayIndex[c, id] = i;
			}
			for (int i = 0; i < gl.RouteNum[c]; i++)
			{
				int id = gl.Route[c][i].idx;
				if (id >= 0 && id < Global.MAX_ID)
					gl.RouteArrayIndex[c, id] = i;
			}
		}
	}
}

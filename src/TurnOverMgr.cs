/// <summary>One month of the game.</summary>
public static class TurnOverMgr
{
	public static void TurnOver(int turns)
	{
		Global gl = SceneLoader.gl;
		gl.TurnNum++;
	}
}

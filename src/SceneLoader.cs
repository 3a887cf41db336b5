using FullVersion;

/// <summary>Where the running scene's managers and the shared Global are found.</summary>
public static class SceneLoader
{
	public static Global gl;
	public static GameManager game_mgr;
	public static FullVerMgr fullVerMgr;
	public static Tutorial tutorialMgr;
	public static AirportObjectManager AirportScene;
	public static MainButtonMgr MainButtonMgr;
	public static MoneyVCmgr MoneyVCmgr;
	public static PlanetManager Pmgr;
	public static CameraManager Cmgr;
	public static GameMainScene GameMainScene;
}

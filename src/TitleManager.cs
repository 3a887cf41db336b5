/*
 * Drives the title screen: on Start it resolves the shared Global object, records the scene name,
 * localizes and enables the menu buttons, sizes the labels by language, opens the language picker
 * once, and starts the music. Each public On handler plays a sound, then loads a scene or opens a
 * dialog prefab from Resources. Several handlers rely on the GameManager-tagged object found in
 * Start. The load and previous-game buttons follow which save files exist.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FullVersion;

public class TitleManager : NetworkObject {

	public Text textNewGame = null;
	public Text textLoadGame = null;
	public Text textPreviousGame = null;
	public Button buttonGameCenter;
	public Button buttonLandingSimulation = null;
	public Button buttonLoadGame = null;
	public Button buttonPreGame = null;
    public Button buttonFull = null;

	GameObject game_mgr;

	// Use this for initialization
	void Start () {
		game_mgr = GameObject.FindWithTag( "GameManager" );
        // Resolves gl only if nothing has set it yet, from the Global-tagged object, which must
        // carry a Global component.
        if (gl == null )
		    gl = GameObject.FindWithTag("Global").GetComponent<Global>();
        gl.PrevSceneName = SceneManager.GetActiveScene().name;
		updateView ();
        
        // Font size by language
        if (gl.Language == (int)Global.LANGUAGE.ENG ||
            gl.Language == (int)Global.LANGUAGE.CHN ||
            gl.Language == (int)Global.LANGUAGE.JPN)
        {
            textNewGame.fontSize = 40;
            textLoadGame.fontSize = 40;
            textPreviousGame.fontSize = 40;
        } else
        {
            textNewGame.fontSize = 34;
            textLoadGame.fontSize = 34;
            textPreviousGame.fontSize = 34;
        }

		// Load language menu at first loading
		if (PlayerPrefs.GetInt("SELECT_LANGUAGE", 0) == 0)
		{
			GameObject prefab = Resources.Load<GameObject>("SubView/Option/SelectLanguageVC");
			Instantiate(prefab);

			PlayerPrefs.SetInt("SELECT_LANGUAGE", 1);
		}

        gl.PlayMusic ();
	}

	/// <summary>
	/// Runs at most once per install: the RESET flag survives the DeleteAll because it is written
	/// right after, so later calls leave saved data and credentials alone.
	/// </summary>
	public void testInitUserInfo()
	{
		if( PlayerPrefs.GetInt( "RESET", 0 ) == 0 )
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt( "RESET", 1 );

			gl.UserID = string.Empty;
			gl.Passwd = string.Empty;
		}
	}
    
	public void updateView()
	{
		Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang( "language", "title_" + gl.Language.ToString());

        textNewGame.text = lang.getString("play");
        textLoadGame.text = lang.getString("load");
        textPreviousGame.text = lang.getString("pregame");

		// Disabled first, then enabled by the loop as soon as any of slots 0 to 5 has a file; with
		// no saves it stays disabled.
		SetGui.SetButtonDisable ( buttonLoadGame );

		// Load 버튼 State 설정
		for( int i = 0; i < 6; ++i)
		{
			if( TextFileMgr.CheckFileExist( i ) )
			{
				SetGui.SetButtonEnable( buttonLoadGame );
				break;
			}
		}

		// 이전게임 버튼 State 설정
		if( TextFileMgr.CheckFileExist( 6 ) )
		{
			SetGui.SetButtonEnable( buttonPreGame );
		}
		else
		{
			SetGui.SetButtonDisable ( buttonPreGame );
		}

        // Full버전 버튼 State 설정
        buttonFull.gameObject.SetActive(false);

		buttonGameCenter.gameObject.SetActive (false);

		StartCoroutine( DelayUpdateView() );
	}

	/// <summary>
	/// Hides the full-version button again one frame later, so a ShowFullButton(true) made during
	/// the same frame does not stay in effect.
	/// </summary>
	IEnumerator DelayUpdateView()
	{
		yield return null;

        buttonFull.gameObject.SetActive(false);
	}

    public void ShowFullButton(bool show)
    {
        buttonFull.gameObject.SetActive(show);
    }

    public void OnTouchLandingSimulation()
    {
		gl.PlaySound_ClickButton();

		// Prepares company entry 0 for the simulator: logo index 0 and all three colour components
		// set to 255 for each of the eight planes.
		gl.CompanyLogoIndex[0] = 0;
		for( int planeIndex = 0; planeIndex < 8; ++planeIndex )
		{
			for( int colorIndex = 0; colorIndex < 3; ++colorIndex )
			{
				gl.CompanyPlaneColor[0, planeIndex, colorIndex] = 255;
			}
		}

		SceneManager.LoadScene("LandingSimulator");
    }

	public void OnTwitter()
	{
		game_mgr.SendMessage("openURL", "http://www.twitter.com/taldetro", SendMessageOptions.RequireReceiver);
	}

	public void OnFaceBook()
	{
		float time = Time.timeSinceLevelLoad;
		Application.OpenURL("fb://profile/000000000000000");

		if( Time.timeSinceLevelLoad - time <= 1.0f )
		{
			game_mgr.SendMessage("openURL", "http://facebook.com/taldetro", SendMessageOptions.RequireReceiver);
		}
	}

	public void OnLeaderBoard()
	{
		gl.PlaySound_ClickButton ();
		game_mgr.GetComponent<GameCenterMgr>().SendMessage( "ShowLeaderboard", SendMessageOptions.RequireReceiver );
	}

	public void OnCredit()
	{
		gl.PlaySound_OpeningPage ();
		var prefab = Resources.Load<GameObject>( "SubView/Title/CreditVC" );
		Instantiate( prefab );
	}

	public void OnGraphicSetting()
	{
		gl.PlaySound_OpeningPage ();
		GameObject prefab = (GameObject)Resources.Load( "SubView/Option/GraphicSettingVC" );
		Instantiate( prefab );
	}

	public void OnTips()
	{
		Instantiate(Resources.Load<GameObject>("Prefabs/Misc/WebViewVC"));
	}

	public void OnNewGame()
	{
		gl.PlaySound_LoginNewUser ();
		gl.DataReInit();

		SceneManager.LoadScene("SelectMainHub");
	}

	public void OnLoadGame()
	{		
		gl.PlaySound_OpeningPage ();
		gl.SaveLoad = 1;

		GameObject prefab = (GameObject)Resources.Load( "SubView/Misc/SaveLoadVC" );
		Instantiate( prefab );
	}

	public void OnPreviousGame()
	{		
		gl.PlaySound_LoginNewUser ();

		// Both scene loads take effect on a later frame, so GameMain replaces this scene and
		// Airport is added on top of it. If slot 6 fails to load, a message box opens instead.
		if( TextFileMgr.LoadGameSlot( 6 ) )
		{
			SceneManager.LoadScene( "GameMain" );
            SceneManager.LoadScene("Airport", LoadSceneMode.Additive);
		}
		else
		{
			showMessageBox( 2, 3 );
		}
	}

    public void OnFullVersion()
    {       
        gl.PlaySound_OpeningPage();
        GameObject go = GameObject.FindGameObjectWithTag("GameManager");
        // Without a GameManager-tagged object nothing happens after the sound; with one, it must
        // carry a FullVerMgr component.
        if (go != null)
        {
            FullVerMgr fullverMgr = go.GetComponent<FullVerMgr>();
            fullverMgr.CheckSavedFullVerState(FullVerMgr.CHECK_STATE.PURCHASE_IN_TITLE);
        }       
    }
	
}

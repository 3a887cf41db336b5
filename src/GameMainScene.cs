using UnityEngine;

/// <summary>The game main screen's own objects, hidden while a full screen or the airport view covers them; new screens are parented to it.</summary>
public class GameMainScene : MonoBehaviour
{
	public GameObject mainObjects;

	void Awake()
	{
		SceneLoader.GameMainScene = this;
	}

	/// <summary>A new game starts with the tutorial: the menus wait until it ends.</summary>
	void Start()
	{
		if (!SceneLoader.gl.TutorialOn)
			return;
		SceneLoader.MainButtonMgr.FreezeAllButton(true);
		SceneLoader.MoneyVCmgr.FreezeAllButton(true);
		SetGui.SetButton(SceneLoader.Pmgr.make_route_cargo, false);
		SetGui.SetButton(SceneLoader.Pmgr.so_button, false);
		GetComponent<CitySearch>().input_search.enabled = false;
		Instantiate(Resources.Load<GameObject>("SubView/Misc/TutorialVC"), transform);
	}

	/// <summary>Shows or hides the main objects; the second argument is true when the route list opens over them.</summary>
	public void SetGameMainObject(bool state, bool routeList)
	{
		mainObjects.SetActive(state && !routeList);
	}

	/// <summary>Closes the screen that was open (panel) and shows the route screen (routeList) over the main objects.</summary>
	public void SetGameMainObject(GameObject panel, GameObject routeList)
	{
		if (routeList != null)
		{
			routeList.SetActive(true);
		}
		if (panel != null && panel != routeList)
		{
			Destroy(panel);
		}
		mainObjects.SetActive(routeList == null);
	}
}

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

	/// <summary>The screens hidden while the airport is shown, back on the main screen's return.</summary>
	readonly GameObject[] hiddenScreens = new GameObject[2];

	/// <summary>Shows or hides the main objects; the second argument is true when the route list opens over them.
	/// The screens that led to the airport come back with the main objects, or go when the route list opens.</summary>
	public void SetGameMainObject(bool state, bool routeList)
	{
		mainObjects.SetActive(state && !routeList);
		for (int i = 0; state && i < hiddenScreens.Length; i++)
		{
			if (hiddenScreens[i] != null && routeList)
				Destroy(hiddenScreens[i]);
			else if (hiddenScreens[i] != null)
				hiddenScreens[i].SetActive(true);
			hiddenScreens[i] = null;
		}
	}

	/// <summary>Hides the main objects and the screens that lead to the airport (a route's detail, the route list) until the return.</summary>
	public void SetGameMainObject(GameObject panel, GameObject routeList)
	{
		hiddenScreens[0] = panel;
		hiddenScreens[1] = routeList;
		foreach (GameObject screen in hiddenScreens)
		{
			if (screen != null)
				screen.SetActive(false);
		}
		mainObjects.SetActive(false);
	}
}

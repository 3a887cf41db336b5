using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// The plane choice of a route (SubView/MakeRoute/SelectPlanesVC): the viewed company's free planes
/// that can fly gl.CityForRoute, and the route's own planes, at most five checked. With
/// gl.IsNewRoute the checked planes open the route; otherwise they become gl.SelectedRoute's planes.
/// </summary>
public class SelectPlanes : NetworkObject {

	public Text textTitle;
	public Button buttonConfirm;
	public GameObject UnitFrame, prefab;
	public SelectPlanesModel planeModel;

	const string prefab_name = "unit_";

	List<int> planes = new List<int>();
	List<int> checked_planes = new List<int>();
	List<SelectPlanesUnit> units = new List<SelectPlanesUnit>();

	void Start () {
		Etc.Classes.Lang.Lang lang_mgr = new Etc.Classes.Lang.Lang("language", "makeroute_" + gl.Language);
		textTitle.text = lang_mgr.getString("available_planes");
		buttonConfirm.transform.FindChild("Text").GetComponent<Text>().text = lang_mgr.getString("ok");

		int user = gl.CompanyIndex;
		if (!gl.IsNewRoute) {
			foreach (int id in gl.Route[user][FirstLeg()].plane_idx) {
				int plane = gl.getPlaneArrayIndex(user, id);
				if (plane >= 0) {
					planes.Add(plane);
					checked_planes.Add(plane);
				}
			}
		}

		// The longer leg decides the range; a stop-over route also needs a long-range model, as
		// MakeRouteStopOver and RouteManagement count them.
		int distance = gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1]);
		if (gl.CityForRoute[2] > -1)
			distance = Mathf.Max(distance, gl.GetDistance(gl.CityForRoute[1], gl.CityForRoute[2]));
		for (int i = 0; i < gl.PlaneNum[user]; i++) {
			Global.plane p = gl.Plane[user][i];
			int plane_type = gl.PlaneInfo[p.model].classnum > 0 ? 0 : 1;
			if (p.route_idx == -1 && p.order_status == 0 && p.lifetime_left > 0 && p.flight_range >= distance && plane_type == gl.IsCargo
			    && (gl.CityForRoute[2] == -1 || gl.PlaneInfo[p.model].flight_range >= 9800)) {
				planes.Add(i);
			}
		}

		for (int i = 0; i < planes.Count; i++) {
			GameObject row = (GameObject)Instantiate(prefab);
			row.transform.SetParent(UnitFrame.transform);
			row.name = prefab_name + i;
			row.GetComponent<Button>().onClick.AddListener(OnTouchPlane);
			SelectPlanesUnit unit = row.GetComponent<SelectPlanesUnit>();
			unit.textModel.text = gl.PlaneInfo[gl.Plane[user][planes[i]].model].name;
			units.Add(unit);
		}
		UpdateView();
	}

	/// <summary>The first leg of the selected route: a stop-over route keeps its planes there.</summary>
	int FirstLeg() {
		return gl.Route[gl.CompanyIndex][gl.SelectedRoute].stop_over == 2 ? gl.SelectedRoute - 1 : gl.SelectedRoute;
	}

	void UpdateView() {
		for (int i = 0; i < units.Count; i++) {
			units[i].buttonCheck.gameObject.SetActive(checked_planes.Contains(planes[i]));
		}
	}

	/// <summary>A row: checks it (up to five) or unchecks it, and previews its plane.</summary>
	public void OnTouchPlane() {
		gl.PlaySound_ClickButton();
		int plane = planes[int.Parse(EventSystem.current.currentSelectedGameObject.name.Replace(prefab_name, string.Empty))];
		if (checked_planes.Contains(plane))
			checked_planes.Remove(plane);
		else if (checked_planes.Count < 5)
			checked_planes.Add(plane);
		UpdateView();

		gl.SelectedPlaneIndex = plane;
		planeModel.LoadModelPlane();
	}

	public void Confirm() {
		gl.PlaySound_ClickButton();
		if (checked_planes.Count == 0)
			return;

		int user = gl.CompanyIndex;
		int route = gl.IsNewRoute ? gl.RouteNum[user] : FirstLeg();
		if (gl.IsNewRoute) {
			// The route is made by the rule of the AI's routes, and counted on its city pairs.
			if (gl.CityForRoute[2] == -1)
				Function.AddNewRoute(user, gl.IsCargo, gl.CityForRoute, checked_planes[0]);
			else
				Function.AddNewStopoverRoute(user, gl.IsCargo, gl.CityForRoute, checked_planes[0]);
			if (gl.RouteNum[user] == route)
				return;
			for (int i = 0; i < 2 && gl.CityForRoute[i + 1] > -1; i++) {
				gl.RouteSum[gl.CityForRoute[i], gl.CityForRoute[i + 1]].company_num[gl.IsCargo]++;
				gl.RouteSum[gl.CityForRoute[i + 1], gl.CityForRoute[i]].company_num[gl.IsCargo]++;
			}
		}

		// Both legs of a stop-over route name the same planes; a plane keeps the first leg's id.
		int legs = gl.Route[user][route].stop_over == 1 ? 2 : 1;
		foreach (int id in gl.Route[user][route].plane_idx) {
			int plane = gl.getPlaneArrayIndex(user, id);
			if (plane >= 0)
				gl.Plane[user][plane].route_idx = -1;
		}
		for (int j = 0; j < 5; j++) {
			int id = j < checked_planes.Count ? gl.Plane[user][checked_planes[j]].idx : -1;
			for (int leg = 0; leg < legs; leg++)
				gl.Route[user][route + leg].plane_idx[j] = id;
			if (id > -1)
				gl.Plane[user][checked_planes[j]].route_idx = gl.Route[user][route].idx;
		}

		if (gl.IsNewRoute) {
			SceneLoader.Pmgr.ReDrawCurve();
			SceneLoader.Cmgr.SetCityLabel();
			// The airport of the first city shows the route opened, under the confirmation.
			gl.IsAirportView = false;
			SceneLoader.AirportScene.SetAirportObject(true);
			Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/EndMakeRouteVC"));
		}
		else {
			OpenRouteManagement();
		}
		Destroy(gameObject.transform.parent.gameObject);
	}

	/// <summary>Back to the screen that opened this one.</summary>
	public void Close() {
		gl.PlaySound_ClosingPage();
		if (!gl.IsNewRoute)
			OpenRouteManagement();
		else if (gl.CityForRoute[2] == -1)
			Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC"));
		else
			Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteStopOverVC"));
		Destroy(gameObject.transform.parent.gameObject);
	}

	void OpenRouteManagement() {
		GameObject go = (GameObject)Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC"));
		go.transform.SetParent(SceneLoader.GameMainScene.transform);
	}
}

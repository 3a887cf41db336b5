using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Vectrosity;

/// <summary>
/// The globe (SceneLoader.Pmgr): the route curves, the route info panel's city names, the earth's
/// material, and the city marks of the hub selection.
/// </summary>
public class PlanetManager : MonoBehaviour
{
	public Renderer earth;
	public Button make_route_cargo;
	public Button so_button;
	public Text[] textRouteInfoCity;
	public GameObject routeInfo;

	/// <summary>The cities shown as not existing yet, and the one selected in the hub selection.</summary>
	public readonly List<int> notExistCities = new List<int>();
	public int selectedCity = -1;
	public int[] routeInfoCity = { -1, -1, -1 };

	private readonly List<VectorLine> curves = new List<VectorLine>();

	void Awake()
	{
		SceneLoader.Pmgr = this;
	}

	void Start()
	{
		ChangeEarthMaterial();
		ReDrawCurve();
	}

	/// <summary>
	/// Draws the viewed company's routes of the class gl.ShowCargoRoute names (0 passenger,
	/// 1 cargo, 2 none), and the other companies' too when gl.ShowOtherRoute is on.
	/// </summary>
	public void ReDrawCurve()
	{
		Global gl = SceneLoader.gl;
		for (int i = 0; i < curves.Count; i++)
		{
			VectorLine line = curves[i];
			VectorLine.Destroy(ref line);
		}
		curves.Clear();
		for (int c = 0; c < gl.TotalPlayerNum; c++)
		{
			if (gl.User[c].running == 0 || (c != gl.CompanyIndex && !gl.ShowOtherRoute))
				continue;
			for (int r = 0; r < gl.RouteNum[c]; r++)
			{
				Global.route route = gl.Route[c][r];
				if (route.classify != gl.ShowCargoRoute)
					continue;
				List<Vector3> points = new List<Vector3> { CityPoint(route.city[0]), CityPoint(route.city[1]) };
				VectorLine line = new VectorLine(gl.City[route.city[0]].name + "-" + gl.City[route.city[1]].name, points, c == gl.CompanyIndex ? 2f : 1f);
				line.SetColor(c == gl.CompanyIndex ? gl.Yellow : gl.Gray);
				line.Draw3D();
				curves.Add(line);
			}
		}
	}

	/// <summary>The curves drawn now.</summary>
	public int CurveCount { get { return curves.Count; } }

	Vector3 CityPoint(int city)
	{
		float[] loc = SceneLoader.gl.City[city].location;
		return new Vector3(Mathf.Cos(loc[1]) * Mathf.Cos(loc[0]), Mathf.Sin(loc[1]), Mathf.Cos(loc[1]) * Mathf.Sin(loc[0]));
	}

	/// <summary>
	/// A touch on a city of the globe: its info is on and it is the next city of the route panel
	/// (a city the game does not hold yet, one already there, or a full panel takes nothing).
	/// </summary>
	public void OnTouchCity(int city)
	{
		Global gl = SceneLoader.gl;
		gl.PlaySound_ClickButton();
		int next = System.Array.IndexOf(routeInfoCity, -1);
		if (gl.CitySelection[city] == 0 || gl.City[city].exist == 0 || next < 0 || System.Array.IndexOf(routeInfoCity, city) >= 0)
			return;
		routeInfoCity[next] = city;
		gl.CityInfoOn = true;
		routeInfo.SetActive(true);
		UpdateRouteInfoCityText();
	}

	/// <summary>make_route_cargo: a direct route between the panel's first two cities.</summary>
	public void OnTouchMakeRoute()
	{
		if (routeInfoCity[1] >= 0)
			OpenMakeRoute("SubView/MakeRoute/MakeRouteVC", -1);
	}

	/// <summary>so_button: a route from the first city to the third with a stop at the second.</summary>
	public void OnTouchMakeStopOverRoute()
	{
		if (routeInfoCity[2] >= 0)
			OpenMakeRoute("SubView/MakeRoute/MakeRouteStopOverVC", routeInfoCity[2]);
	}

	void OpenMakeRoute(string path, int stop_over_end)
	{
		Global gl = SceneLoader.gl;
		gl.PlaySound_OpeningPage();
		gl.CityForRoute[0] = gl.AirportForRoute[0] = routeInfoCity[0];
		gl.CityForRoute[1] = gl.AirportForRoute[1] = routeInfoCity[1];
		gl.CityForRoute[2] = gl.AirportForRoute[2] = stop_over_end;
		gl.IsNewRoute = true;
		Instantiate(Resources.Load<GameObject>(path));
	}

	/// <summary>Empties the route panel; the city's info closes with it, and so does the airport's route-opened view.</summary>
	public void OnTouchRouteInfoClear(int idx)
	{
		Global gl = SceneLoader.gl;
		for (int i = 0; i < routeInfoCity.Length; i++)
			routeInfoCity[i] = -1;
		routeInfo.SetActive(false);
		UpdateRouteInfoCityText();
		if (gl.CityInfoOn && !gl.IsAirportView)
			SceneLoader.AirportScene.SetAirportObject(false);
		gl.CityInfoOn = false;
	}

	public void UpdateRouteInfoCityText()
	{
		Global gl = SceneLoader.gl;
		for (int i = 0; i < textRouteInfoCity.Length && i < routeInfoCity.Length; i++)
		{
			textRouteInfoCity[i].text = routeInfoCity[i] < 0 ? "" : gl.City[routeInfoCity[i]].name;
		}
	}

	/// <summary>The earth glows at night when EARTH_EMISSION is on.</summary>
	public void ChangeEarthMaterial()
	{
		earth.material = Resources.Load<Material>(PlayerPrefs.GetInt("EARTH_EMISSION", 1) == 1 ? "Materials/Earth_Emission" : "Materials/Earth");
	}

	public void UpdateNotExistCitySymbol()
	{
		Global gl = SceneLoader.gl;
		notExistCities.Clear();
		for (int i = 0; i < Global.CITY_NUM; i++)
		{
			if (gl.CitySelection[i] == 1 && gl.City[i].exist == 0)
				notExistCities.Add(i);
		}
	}

	public void SelectCityInSelectMainHubScene(int city)
	{
		selectedCity = city;
	}
}

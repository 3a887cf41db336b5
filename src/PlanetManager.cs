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
	public int[] routeInfoCity = { -1, -1 };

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

	public void OnTouchRouteInfoClear(int idx)
	{
		routeInfoCity[0] = routeInfoCity[1] = -1;
		routeInfo.SetActive(false);
		UpdateRouteInfoCityText();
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

using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>The globe camera (SceneLoader.Cmgr): zoom and turn animations, and the labels of the main cities.</summary>
public class CameraManager : MonoBehaviour
{
	public Camera mainCamera;
	public Text[] cityLabel;

	void Awake()
	{
		SceneLoader.Cmgr = this;
	}

	/// <summary>Labels the player's hub and the cities its routes reach.</summary>
	public void SetCityLabel()
	{
		Global gl = SceneLoader.gl;
		int n = 0;
		for (int i = 0; i < Global.CITY_NUM && n < cityLabel.Length; i++)
		{
			if (i == gl.MainCity[0] || gl.UserAirport[0, i].route_num > 0)
			{
				cityLabel[n++].text = gl.City[i].name;
			}
		}
		for (; n < cityLabel.Length; n++)
		{
			cityLabel[n].text = "";
		}
	}

	/// <summary>Zooms the field of view from one value to the other over a second.</summary>
	public void SetFieldOfViewAnimation(float from, float to)
	{
		StartCoroutine(FieldOfView(from, to));
	}

	IEnumerator FieldOfView(float from, float to)
	{
		for (float t = 0f; t < 1f; t += Time.deltaTime)
		{
			mainCamera.fieldOfView = Mathf.Lerp(from, to, t);
			yield return null;
		}
		mainCamera.fieldOfView = to;
	}

	/// <summary>Turns the globe so the city faces the camera, over the given seconds.</summary>
	public void SetRotateAnimation(int city, float seconds)
	{
		StartCoroutine(Rotate(city, seconds));
	}

	IEnumerator Rotate(int city, float seconds)
	{
		Global gl = SceneLoader.gl;
		Quaternion from = transform.rotation;
		Quaternion to = Quaternion.Euler(gl.City[city].location[1] * Mathf.Rad2Deg, -gl.City[city].location[0] * Mathf.Rad2Deg, 0f);
		for (float t = 0f; t < seconds; t += Time.deltaTime)
		{
			transform.rotation = Quaternion.Lerp(from, to, t / seconds);
			yield return null;
		}
		transform.rotation = to;
	}
}

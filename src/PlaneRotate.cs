using UnityEngine;

/// <summary>Turns the previewed plane model slowly about its vertical axis.</summary>
public class PlaneRotate : MonoBehaviour
{
	public float degreesPerSecond = 30f;
	private Transform modelling;

	void setModelling(Transform model)
	{
		modelling = model;
	}

	void Update()
	{
		if (modelling != null)
			modelling.Rotate(0f, degreesPerSecond * Time.deltaTime, 0f);
	}
}

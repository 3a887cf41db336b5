/*
 * Registers itself with SceneLoader on Start and starts hidden; SetAirportObject toggles it and
 * refreshes the airport UI.
 */
using UnityEngine;

public class AirportObjectManager : MonoBehaviour {
	public AirportUIManager _AirportUIManager;

	void Start() {
		SceneLoader.AirportScene = this;
		gameObject.SetActive (false);
	}

	public void SetAirportObject(bool state) {
		gameObject.SetActive (state);
		if (SceneLoader.gl.IsAirportView) {
			_AirportUIManager.updateTotalView();
		}
	}
}

/*
 * Copies this object's Text content into SetText each time the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResiezeTextFrame : MonoBehaviour {
	public Text SetText;

	// Use this for initialization
	void OnEnable () {
		updateFrame ();
	}

	void updateFrame() {
		SetText.text = GetComponent<Text> ().text;
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>The city search field of the game main screen.</summary>
public class CitySearch : MonoBehaviour
{
	public InputField input_search;
}

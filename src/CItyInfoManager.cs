/*
 * Shows the selected airport city's name with its country, and its business and tourism levels cut
 * to whole numbers, all read from SceneLoader.gl. It refreshes on enable only in airport view, and
 * AirportUIManager.updateTotalView calls updateView directly.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CItyInfoManager : MonoBehaviour 
{

	public Text textCity;
	public Text textBusiness;
	public Text textTravel;

	public Button buttonBack;


	void OnEnable()
	{
		if (SceneLoader.gl.IsAirportView == true)
		{
			updateView();
		}
	}

	public void updateView(){

		textCity.text = string.Format ("{0}, {1}"
		                               , SceneLoader.gl.City [SceneLoader.gl.SelectedCityforAirport].name
		                               , SceneLoader.gl.CountryName [SceneLoader.gl.City [SceneLoader.gl.SelectedCityforAirport].country]);
		textBusiness.text = ((int)SceneLoader.gl.City [SceneLoader.gl.SelectedCityforAirport].busi_level).ToString ();
		textTravel.text = ((int)SceneLoader.gl.City [SceneLoader.gl.SelectedCityforAirport].tour_level).ToString ();
	
		// 훈련 시스템
		//----------------------------------
		if (SceneLoader.gl.TutorialOn == true)
		{
			// In the tutorial the back button works only at step 22, where AirportUIManager.Back
			// advances the tutorial.
			if (SceneLoader.gl.TutorialIdx == 22)
				SetGui.SetButtonEnable(buttonBack);
			else
				SetGui.SetButtonDisable(buttonBack);
		}
	}
}

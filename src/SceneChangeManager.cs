using UnityEngine;

/// <summary>Moves the new-game set-up on from one screen to the next.</summary>
public class SceneChangeManager : MonoBehaviour
{
	public void OnNextBySelectMainHub()
	{
		SceneLoader.game_mgr.NextFromRegisterCompanyVC();
	}
}

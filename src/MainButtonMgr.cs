using UnityEngine;
using UnityEngine.UI;

/// <summary>The game main screen's menu buttons: their texts, the new-quest mark, the viewed-company switch and the next turn.</summary>
public class MainButtonMgr : BaseObject
{
	public Button[] main_button;
	public Text[] main_button_text;
	public Text[] buy_plane_button_text;
	public Button button_change_company;
	public Image image_new_quest;

	protected override void Awake()
	{
		base.Awake();
		SceneLoader.MainButtonMgr = this;
	}

	void Start()
	{
		UpdateMenuText();
		UpdateNewQuestMark();
		button_change_company.gameObject.SetActive(gl.CompanyIndex != 0);
	}

	public void UpdateMenuText()
	{
		Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "main_menu_" + gl.Language);
		for (int i = 0; i < main_button_text.Length; i++)
		{
			main_button_text[i].text = lang.getString("menu_" + i);
		}
		for (int i = 0; i < buy_plane_button_text.Length; i++)
		{
			buy_plane_button_text[i].text = lang.getString("buy_plane");
		}
	}

	public void UpdateNewQuestMark()
	{
		image_new_quest.gameObject.SetActive(gl.IsNewQuestComplete);
	}

	public void FreezeAllButton(bool freeze)
	{
		foreach (Button button in main_button)
		{
			button.enabled = !freeze;
		}
		foreach (Text text in buy_plane_button_text)
		{
			text.GetComponentInParent<Button>().enabled = !freeze;
		}
	}

	/// <summary>Views gl.OtherCompanyIndex, or the player's company when that one is viewed already.</summary>
	public void OnTouchChangeCompany()
	{
		gl.PlaySound_ClickButton();
		gl.CompanyIndex = gl.CompanyIndex == gl.OtherCompanyIndex ? 0 : gl.OtherCompanyIndex;
		button_change_company.gameObject.SetActive(gl.CompanyIndex != 0);
		UpdateMoneyView();
		SceneLoader.Pmgr.ReDrawCurve();
	}

	/// <summary>A menu button: its screen (a Resources path) over the main screen.</summary>
	public void OpenView(string path)
	{
		gl.PlaySound_OpeningPage();
		GameObject view = Instantiate(Resources.Load<GameObject>(path));
		view.transform.SetParent(SceneLoader.GameMainScene.transform);
	}

	/// <summary>Asks whether to end the month; Yes runs one turn and opens the turn report.</summary>
	public void ShowNextTurnMessage()
	{
		showMessageBox(3, 31);
	}

	protected override void closeMessageYes()
	{
		base.closeMessageYes();
		if (gl.MessageIndex == 31)
		{
			TurnOverMgr.TurnOver(1);
			UpdateMoneyView();
			SceneLoader.Pmgr.ReDrawCurve();
			Instantiate(Resources.Load("SubView/Misc/TurnOverVC", typeof(GameObject)) as GameObject);
		}
	}
}

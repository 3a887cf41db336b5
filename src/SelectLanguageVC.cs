/*
 * Language picker. Selecting a button only changes the pending lang_idx, which sets the highlight
 * and the title and apply texts. OnTouchApply commits the choice to Global and PlayerPrefs, then
 * refreshes either TitleVC or the main-scene managers before closing. In the Title and CompanyLogo
 * scenes the close button is hidden and ignored, and apply stays enabled. Elsewhere, apply is
 * disabled while the pending language equals the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Etc.Classes.Lang;

public class SelectLanguageVC : MonoBehaviour
{
	private Global gl;
	private Lang lang_mgr;

	public Text selectlanguageTitle;
	public Text selectlanguageApply;
	
	public Button[] btnLanguage;
	public Text[] txtLanguage;

	public Sprite[] btnImage;
	public Button btnApply;
	public Button btnClose;

	private Color onColor;
	private Color offColor;

	private int lang_idx;
	
	void Start()
	{
		// Takes the highlight color from the second label's color as set up in the scene, before
		// UpdateView recolors any label. Unselected labels are white.
		onColor = txtLanguage[1].color;
		offColor = new Color(1f, 1f, 1f, 1f);
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		lang_mgr = new Lang("language", "select_language");
				
		// Title Scene에서 호출된 경우 
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Title") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("CompanyLogo"))
		{
			// 닫기 버튼 숨김
			btnClose.gameObject.SetActive(false);
		}

		lang_idx = gl.Language;
		InitView();
		UpdateView();
	}

	void InitView()
	{
	}

	void UpdateView()
	{
		if (gl == null)
		{
			return;
		}

		lang_mgr = new Lang("language", "select_language");
		// Keys carry the pending index, so the title shows in the language being previewed. For
		// example, lang_idx 2 reads "title_2".
		selectlanguageTitle.text = lang_mgr.getString("title_" + lang_idx);
		selectlanguageApply.text = lang_mgr.getString("apply_" + lang_idx);
		
		for(int i=0; i<btnLanguage.Length; i++){
			if(lang_idx == i){
				btnLanguage[i].image.sprite = btnImage[0];
				txtLanguage[i].color = onColor;
			}else{
				btnLanguage[i].image.sprite = btnImage[1];
				txtLanguage[i].color = offColor;
			}
		}
		
		// 타이틀 화면인 경우 - 언어가 선택된 경우만 적용 (회사 로고에서 노출) 
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Title") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("CompanyLogo"))
		{
			SetGui.SetButtonEnable(btnApply);
		}
		else
		{
			// Outside the title scenes, apply is disabled until a different language is selected.
			if(gl.Language == lang_idx)
				SetGui.SetButtonDisable(btnApply);
			else
				SetGui.SetButtonEnable(btnApply);
		}
		
	}

	public void OnTouchSelectLanguage(int index)
	{
		// 현재 선택된 언어인 경우 (예외처리)
		if(lang_idx == index)
			return;

		gl.PlaySound_ClickButton();

		lang_idx = index;

		UpdateView();
	}

	public void OnTouchClose()
	{
		// Title Scene에서 호출된 경우 
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Title") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("CompanyLogo"))
		{
			// In the title scenes the panel can only be left through Apply.
			return;
		}
		
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	public void OnTouchApply()
	{
		gl.Language = lang_idx;
		PlayerPrefs.SetInt("CHECK_LANGUAGE",gl.Language);
		// Global is told the language changed before any screen text is refreshed.
		gl.LanguageDataReInit();	// 레이블 매니저에 언어 바꼈다고 알려줌
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Title") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("CompanyLogo"))
		{
			// In the title scenes only TitleVC's updateView is asked to refresh, and the
			// main-scene managers below are skipped.
			GameObject text = GameObject.Find("TitleVC");
			text.SendMessage("updateView", SendMessageOptions.DontRequireReceiver);
			gl.PlaySound_ClosingPage();
			Destroy(gameObject);
			return;
		}

		// 메인 화면인 경우 메인 버튼 액션 매니저를 통해 메뉴를 업데이트한다.
		SceneLoader.MainButtonMgr.UpdateMenuText();
		// 마커상세뷰의 도시 명 지역화
		SceneLoader.Pmgr.UpdateRouteInfoCityText();
		// 주요 도시 라벨 업데이트
		SceneLoader.Cmgr.SetCityLabel();
		
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	public void OnTouchDebug()
	{
		Debug.Log("#\tD E B U G\t#");
	}
}

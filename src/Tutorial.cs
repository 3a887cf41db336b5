/*
 * Drives a step-by-step tutorial from gl.TutorialIdx: updateView applies the layout, character,
 * arrow and text for the current step, and Next advances the index and redraws. Awake registers
 * the instance as SceneLoader.tutorialMgr, and updateView is public, so steps whose Next button is
 * hidden can move on through calls from elsewhere. Step text comes from a language table keyed by
 * a text index that differs from the step index, and some texts are filled with the plane model
 * set at step 8 or the destination city found at step 16. A confirmed skip, or reaching step 34,
 * ends the tutorial through Response.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : NetworkObject {

	enum REQUEST { TUTORIAL_DONE = 0 };
	Etc.Classes.Lang.Lang lang;
	public Image imageFrame;
	public Image imageCharacter;
	public Text textMessage;
	public Button buttonNext, buttonSkip;
	public Image imageArrow;

	/// <summary>
	/// Destination city index chosen by FindEndCity; it keeps its previous value, 0 at first, if no
	/// city qualifies.
	/// </summary>
	int endIdx;
	public int EndIdx { get { return endIdx; } }

	REQUEST request_idx;
	/// <summary>
	/// Set at step 8 and reused by texts 7, 8 and 19; before step 8 runs they are null, which
	/// string.Format prints as empty.
	/// </summary>
	string stringPlaneModelName, stringPlaneFlightRangeKm, stringPlaneFlightRangeMi;

	protected override void Awake()
	{
		base.Awake ();
		lang = new Etc.Classes.Lang.Lang("language", "tutorial_" + gl.Language);
		// Registration here lets other code reach this tutorial; Response clears it when the
		// tutorial ends.
		SceneLoader.tutorialMgr = this;
	}

	// Use this for initialization
	void Start () {
		// Step 0 turns the skip button on again.
		buttonSkip.gameObject.SetActive(false);
		updateView ();
	}

	public void SetFrameEnable(bool show)
	{
		imageFrame.gameObject.SetActive (show);
	}

	public void SetFramePositionUp()
	{
		// Pins the frame to the top centre, 72 units below the edge; SetFramePositionDown pins it
		// flush to the bottom centre.
		imageFrame.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f,1f);
		imageFrame.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f,1f);
		imageFrame.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f,1f);
		imageFrame.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f,-72f);
	}

	public void SetFramePositionDown()
	{
		imageFrame.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f,0f);
		imageFrame.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f,0f);
		imageFrame.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f,0f);
		imageFrame.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f,0f);
	}

	public void updateText(int _idx)
	{
		// Negative indexes leave the message unchanged; texts with placeholders get their values
		// here: 7 and 8 the chosen plane, 12 the main city twice, 13 and 18 the city at endIdx.
		if (_idx >= 0) {
			if (_idx == 7) {
				textMessage.text = string.Format (lang.getString ("tutorial_content_" + _idx), stringPlaneModelName, stringPlaneModelName);
			} else if (_idx == 8) {
				textMessage.text = string.Format (lang.getString ("tutorial_content_" + _idx), stringPlaneModelName, stringPlaneFlightRangeKm, stringPlaneFlightRangeMi);
			} else if (_idx == 12) {
				textMessage.text = string.Format (lang.getString ("tutorial_content_" + _idx), gl.City[gl.MainCity[0]].name, gl.City[gl.MainCity[0]].name);
			} else if (_idx == 13 || _idx == 18) {
				// endIdx is only set by FindEndCity at step 16, so text 18 at step 23 shows the
				// city found then.
				textMessage.text = string.Format (lang.getString ("tutorial_content_" + _idx), gl.City[endIdx].name);
			} else if (_idx == 19) {
				textMessage.text = string.Format (lang.getString ("tutorial_content_" + _idx), stringPlaneModelName);
			} else {
				textMessage.text = lang.getString ("tutorial_content_" + _idx);
			}
		}
	}

	public void SetCharacterType(int _type)
	{
		// Only character types 0 to 2 load a sprite; other values keep the current one.
		if (_type >= 0 && _type < 3) {
			imageCharacter.sprite = Resources.Load ("Sprite/Tutorial/tuto_ch" + _type, typeof(Sprite)) as Sprite;
		}
	}

	public void SetArrowEnable(bool show)
	{
		imageArrow.gameObject.SetActive (show);
	}

	public void Skip()
	{
		// Asks for confirmation; closeMessageYes ends the tutorial only for message 96.
		showMessageBox (3, 96);
	}

	override protected void closeMessageYes()
	{
		base.closeMessageYes ();
		if (gl.MessageIndex == 96) {
			requestTutorialDone ();
		}
	}

	public void Next()
	{
		gl.PlaySound_ClickButton();
		gl.TutorialIdx ++;
		updateView ();
	}

	public void updateView()
	{
		switch (gl.TutorialIdx) {
		// 인사
		case 0:
			buttonSkip.gameObject.SetActive(true);
			SetFramePositionDown();
			SetArrowEnable (false);
			updateText (0);
			break;
			// Step 1 shows text 1 and moves the index on to 2 itself, so the next Next() lands on
			// step 3 and text 2 is not shown through Next.
			case 1: updateText (1);gl.TutorialIdx++;break;
			case 2:	updateText (2);break;
			// 캐릭터 전환 - 대리 등장
			case 3:
				SetCharacterType(2);
				updateText (3); 
				break;
			case 4: updateText (4);break;

			// 캐릭터 전환 - 우리 지사
			case 5: 
				SetCharacterType(1);
				updateText (5);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (0f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (0f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (38f, 80f);
				SetArrowEnable (true);
				break;

			// 비행기 구매페이지
			case 6:
				buttonSkip.gameObject.SetActive(false);
				// Steps 6 to 12 leave main button 8 and the first buy-plane button usable; step 13
				// disables them again.
				SceneLoader.MainButtonMgr.main_button [8].enabled = true;
				SceneLoader.MainButtonMgr.buy_plane_button_text [0].GetComponentInParent<Button> ().enabled = true;
				// With the Next button hidden, this step moves on only through another call to
				// Next or updateView.
				buttonNext.gameObject.SetActive(false);
				SetFramePositionUp ();
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (1f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (1f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-400f, 68f);
				updateText (6);
				break;
			case 7:
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-400f, 72f);
				break;

			// 비행기 구매 - B707, B737
			case 8:	
				if (gl.TutorialBuyPlaneIdx == 0) {
					stringPlaneModelName = "B707-120";
					stringPlaneFlightRangeKm = "5200";
					stringPlaneFlightRangeMi = "3250";
				} else {
					stringPlaneModelName = "B737-600";
					stringPlaneFlightRangeKm = "5649";
					stringPlaneFlightRangeMi = "3510";
				}

				SetCharacterType(2);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (0.5f, 0.5f);
				// Arrows sit on a three-column grid 278 units apart: for TutorialBuyPlanePosIdx 4,
				// x = -118 + 278 * 1 = 160 and y = 142 - 278 * 1 = -136.
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-118f + 278f * (gl.TutorialBuyPlanePosIdx % 3), 142f - 278f * (gl.TutorialBuyPlanePosIdx / 3));
				SetFramePositionDown();
				updateText(7);
				break;

			case 9:
				// Same column as step 8, but the top row starts at -10 instead of 142, so index 4
				// gives (160, -288).
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-118f + 278f * (gl.TutorialBuyPlanePosIdx % 3), -10 - 278f * (gl.TutorialBuyPlanePosIdx / 3));
				updateText (8);
				break;

			// 비행기 선택
			case 10:
				// The frame hidden here is shown again by step 11; steps 14, 21, 25 and 28
				// likewise pair with steps 15, 23, 26 and 30.
				SetFrameEnable (false);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (420f, -208f);
				break;

			// 비행기선택 - 구매
			case 11:
				SetFramePositionUp();
				SetFrameEnable (true);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (514f, -300f);
				updateText (9);
				break;

			// 첫 비행기 후기
			case 12: 
				updateText (10);
				break;

			// 첫 비행기 노선 개설
			case 13: 
				updateText (11);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -228f);
				SceneLoader.MainButtonMgr.main_button [8].enabled = false;
				SceneLoader.MainButtonMgr.buy_plane_button_text [0].GetComponentInParent<Button> ().enabled = false;
				break;
			case 14: 
				SetFrameEnable (false);
				SetArrowEnable (false);
				break;
			case 15:
				SceneLoader.Cmgr.SetFieldOfViewAnimation (6f, 6f);
				SceneLoader.Cmgr.SetRotateAnimation (gl.MainCity[0], 2f);
				SetFrameEnable (true);
				SetArrowEnable (true);
				SetCharacterType(2);
				buttonNext.gameObject.SetActive (false);
				SetFramePositionUp ();
				updateText (12);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);
				break;
			case 16:
				SceneLoader.Cmgr.SetFieldOfViewAnimation (6f, 5f);
				// Step 15 turns the camera to the main city and this step to the city FindEndCity
				// picks, which also sets endIdx before text 13 reads it.
				SceneLoader.Cmgr.SetRotateAnimation (FindEndCity(), 2f);
				updateText (13);
				break;
			case 17:
				SetFramePositionDown();
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (0f, 1f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (0f, 1f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (252f, -244f);
				updateText (14);
				break;

			// 첫 노선 개설 후기
			case 18:
				SetFramePositionUp();
				updateText (15);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (300f, 0f);
				break;

			// 경영정보 - 이름 변경 - 로고 변경
			case 19:

				updateText (16);

				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (1f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (1f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-100f, 80f);
				break;
			case 20: 
				updateText (17);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -180f);

				break;
			case 21: 
				SetFrameEnable (false);
				SetArrowEnable (false);
				break;
			
				// 공항 선택
			case 22:
				SetFrameEnable (false);
				SetArrowEnable (true);
				// Refreshes the airport view's totals before the arrow points into it.
				SceneLoader.AirportScene._AirportUIManager.updateTotalView ();
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (0f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (0f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (40f, 40f);
				break;

			// 공항 선택 - 비행기 구비
			case 23:
				updateText (18);
				SetFrameEnable (true);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -208f);
				break;
			
			// 공항 선택 - 비행기 선택
			case 24:
				updateText (19);
				SetArrowEnable (true);
				SetFramePositionDown();
				buttonNext.gameObject.SetActive (false);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (0.5f, 0.5f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (398f, 222f);
				break;

			// 비행기 선택 후 스샷
			case 25: 
				SetFrameEnable (false);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (528f, -310f);
				break;

			// 공항 구비 및 일정 설정
			case 26: 
				SetFrameEnable (true);
				updateText (20);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (518f, -308f);
				break;


			// 급유시스템 등장
			case 27: 
				buttonNext.gameObject.SetActive(true);
				SetArrowEnable (false);
				updateText (21);
				break;

			// 급유시스템
			case 28: 
				SetFrameEnable (false);
				SetArrowEnable (true);
				break;
			case 29: 
				SetArrowEnable (false);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (170f, -64f);
				break;

			// 경영진에게 보고
			case 30: 
				SetCharacterType(0);
				SetFrameEnable (true);
				SetFramePositionUp ();
				updateText (22);
				buttonNext.gameObject.SetActive (false);
				SetArrowEnable (true);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2 (1f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2 (1f, 0f);
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-65f, 60f);
				// Main button 9 is enabled for step 30 only; step 31 disables it.
				SceneLoader.MainButtonMgr.main_button [9].enabled = true;
				break;
			
			// 자금조달 포폐 클릭
			case 31:
				SetCharacterType(2);
				updateText (23);
				SceneLoader.MainButtonMgr.main_button [9].enabled = false;
				imageArrow.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-30f, 30f);
				break;
			case 32:	 
				updateText (24);
				break;
			case 33:	 
				updateText (25);
				buttonNext.gameObject.SetActive (true);
				SetArrowEnable (false);
				break;

			case 34:
				// Step 34 ends the tutorial just as a confirmed skip does.
				requestTutorialDone ();
				break;
		}
	}

	int FindEndCity()
	{
		// Keeps the best combined business and tourism level seen so far.
		int maxBtiLevel = 0;

		for(int i = 0; i < Global.CITY_NUM; i ++)
		{
			if ( gl.MainCity[0] == i ) continue;
			if ( gl.City[i].exist == 0 ) continue;
			float dist = GetDistance(gl.MainCity[0], i);
			// Only cities from 1000 up to, but not including, 5200 by GetDistance qualify.
			if ( dist >= 5200 || dist < 1000) continue;
			// Ties pass this test, so among equal best levels the highest city index wins: level
			// sums 3, 5, 5 at cities 2, 7, 9 give 9.
			if ( maxBtiLevel > gl.City[i].busi_level + gl.City[i].tour_level ) continue;
			// The airport also needs a level of 0 or more, at least 50 free slots, and at most two
			// companies already on the route from the main city.
			if ( gl.AirportInfo[i].level < 0 ) continue;
			if ( gl.AirportInfo[i].total_slot - gl.AirportInfo[i].used_slot < 50 ) continue;
			if ( gl.RouteSum[gl.MainCity[0], i].company_num[0] > 2 ) continue;

			endIdx = i;
			// The sum is truncated to int before it is kept.
			maxBtiLevel = (int)(gl.City[i].busi_level + gl.City[i].tour_level);
		}

		return endIdx;
	}

	int GetDistance(int idx0,int idx1)
	{
		// Halves of the absolute location differences feed a haversine-shaped formula; 12756 times
		// the arcsine of its square root is truncated to int, so identical cities give 0.
		float latDiff = Mathf.Abs(gl.City[idx0].location[0]-gl.City[idx1].location[0])/2;
		float longDiff = Mathf.Abs(gl.City[idx0].location[1]-gl.City[idx1].location[1])/2;
		
		float temp = Mathf.Pow(Mathf.Sin(longDiff),2) + Mathf.Cos(gl.City[idx0].location[1])
			*Mathf.Cos(gl.City[idx1].location[1])*Mathf.Pow(Mathf.Sin(latDiff),2);
		float temp2 = Mathf.Pow(temp,0.5f);
		
		int iResult = (int)(12756 * Mathf.Asin(temp2));
		
		return iResult;
	}

	void requestTutorialDone()
	{
		request_idx = REQUEST.TUTORIAL_DONE;
		Response ();
	}

	void Response()
	{
		if (request_idx == REQUEST.TUTORIAL_DONE) {
			// Guarded by gl.TutorialOn, so the teardown runs once; if it is already off, nothing
			// happens and this object stays.
			if (gl.TutorialOn) {
				gl.TutorialOn = false;
				gl.TutorialDone = 1;
				// Unfreezes the main and money button sets, re-enables the two route-screen
				// buttons and city search input, and clears the registration made in Awake.
				SceneLoader.MainButtonMgr.FreezeAllButton (false);
				SceneLoader.MoneyVCmgr.FreezeAllButton (false);
				SetGui.SetButton (SceneLoader.Pmgr.make_route_cargo, true);
				SetGui.SetButton (SceneLoader.Pmgr.so_button, true);
				SceneLoader.tutorialMgr = null;

				GameObject.FindGameObjectWithTag ("GameMainCanvas").GetComponent<CitySearch> ().input_search.enabled = true;

				// The next view is created and airport objects hidden before this object is
				// destroyed.
				Instantiate(Resources.Load("SubView/Misc/TurnOverVC",typeof(GameObject)) as GameObject);
				SceneLoader.AirportScene.SetAirportObject (false);
				Destroy (this.gameObject);


			}
		}
	}
}

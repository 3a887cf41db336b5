/*
 * Builds a message box when it starts, from the global MessageIndex, MessageGroup and MessageAdd.
 * The group sets frame, sound, buttons and character icon, a few indexes get their own icon and
 * layout, and the text comes from MessageContent with MessageAdd added on a new line or formatted
 * in. The set functions swap button callbacks, and closing destroys the box's parent and may
 * advance the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageMgr : MonoBehaviour {
	private Global gl;
	private Etc.Classes.Lang.Lang lang_mgr;

	public Image imageFrame;
	public Text textMessage;
	public Button buttonMessage;
	public Button buttonOk;
	public Button buttonCancel;
	public Text textButtonOk;
	public Text textButtonCancel;
	public Sprite spriteBg1;
	public Sprite spriteBg2;
	public RectTransform rectTrMessage1;
	public RectTransform rectTrMessage3;
	public RectTransform rectTrMessage4;
	public RectTransform rectTrIcon1;
	public RectTransform rectTrIcon3;
	public RectTransform rectTrIcon4;

	public Sprite[] spriteCharacter;
	public Sprite spritePlane;
	public Sprite spriteSlot;
	public Sprite spriteAirport;
	public Image imageIcon;

	private int messageIdx;
	private int messageType;

	void Start()
	{
		gl = SceneLoader.gl;

		// Without SceneLoader.gl, nothing here runs and the box keeps its prefab contents.
		if (gl != null)
		{
			lang_mgr = new Etc.Classes.Lang.Lang("language", "message_box_" + gl.Language.ToString());
			// Languages 1, 4, 5 and 6 get a 26-point message font.
			if (gl.Language == 1 || gl.Language == 4 || gl.Language == 5 || gl.Language == 6)
			{
				textMessage.fontSize = 26;
			}

			updateView();
		}
	}

	private void updateView()
	{
		messageIdx = gl.MessageIndex;
		messageType = gl.MessageGroup;

		if (messageType == 1)
		{ // 공지
			gl.PlaySound_NoticeMessage();
			imageFrame.sprite = spriteBg1;
			imageFrame.rectTransform.sizeDelta = new UnityEngine.Vector2(900f, 225f);
			buttonMessage.gameObject.SetActive(true);
			buttonOk.gameObject.SetActive(false);
			buttonCancel.gameObject.SetActive(false);
			textMessage.rectTransform.sizeDelta = rectTrMessage1.sizeDelta;
			textMessage.rectTransform.anchoredPosition = rectTrMessage1.anchoredPosition;
		}
		else if (messageType == 2)
		{ // 오류
			gl.PlaySound_ErrorMessage();
			imageFrame.sprite = spriteBg2;
			imageFrame.rectTransform.sizeDelta = new UnityEngine.Vector2(900f, 225f);
			buttonMessage.gameObject.SetActive(true);
			buttonOk.gameObject.SetActive(false);
			buttonCancel.gameObject.SetActive(false);
			textMessage.rectTransform.sizeDelta = rectTrMessage1.sizeDelta;
			textMessage.rectTransform.anchoredPosition = rectTrMessage1.anchoredPosition;
		}
		else if (messageType == 3)
		{ // 질문
			gl.PlaySound_YesNoQuestion();
			imageFrame.sprite = spriteBg1;
			imageFrame.rectTransform.sizeDelta = new UnityEngine.Vector2(900f, 303f);
			buttonMessage.gameObject.SetActive(false);
			buttonOk.gameObject.SetActive(true);
			buttonCancel.gameObject.SetActive(true);
			textButtonOk.text = lang_mgr.getString("ok");
			textButtonCancel.text = lang_mgr.getString("cancel");
			textMessage.rectTransform.sizeDelta = rectTrMessage3.sizeDelta;
			textMessage.rectTransform.anchoredPosition = rectTrMessage3.anchoredPosition;
		}

		// Indexes 55, 56 and 111 use a plane, slot or airport icon on a smaller 840 by 180 frame
		// instead of a character.
		if (messageIdx == 55 || messageIdx == 56 || messageIdx == 111)
		{
			imageFrame.rectTransform.sizeDelta = new UnityEngine.Vector2(840f, 180f);
			imageFrame.sprite = spriteBg1;
			textMessage.rectTransform.sizeDelta = rectTrMessage4.sizeDelta;
			textMessage.rectTransform.anchoredPosition = rectTrMessage4.anchoredPosition;
			imageIcon.rectTransform.anchoredPosition = rectTrIcon4.anchoredPosition;
			imageIcon.rectTransform.sizeDelta = rectTrIcon4.sizeDelta;

			if (messageIdx == 55)
			{
				imageIcon.sprite = spritePlane;
			}
			else if (messageIdx == 56)
			{
				imageIcon.sprite = spriteSlot;
			}
			else if (messageIdx == 111)
			{
				imageIcon.sprite = spriteAirport;
			}
		}
		else
		{
			if (messageIdx == 195 || messageIdx == 196)
			{
				imageIcon.sprite = spriteCharacter [1];
			}
			else
			{
				// Group 1 uses element 0, group 2 element 1 and group 3 element 2. Indexes 195 and
				// 196 always use element 1.
				imageIcon.sprite = spriteCharacter [messageType - 1];
			}

			imageIcon.rectTransform.sizeDelta = rectTrIcon1.sizeDelta;

			if (messageType == 3)
			{
				imageIcon.rectTransform.anchoredPosition = rectTrIcon3.anchoredPosition;
			}
			else
			{
				imageIcon.rectTransform.anchoredPosition = rectTrIcon1.anchoredPosition;
			}
		}

		// These indexes put MessageAdd on a second line; FullVerMgr fills it with a bracketed
		// error before 69 and 15.
		if (messageIdx == 15 || messageIdx == 30 || 
			messageIdx == 55 || messageIdx == 56 || 
			messageIdx == 69 || messageIdx == 111 ||
			
			messageIdx == 105 || messageIdx == 73 || 
			messageIdx == 74 || messageIdx == 121)
		{
			textMessage.text = string.Format("{0}\n{1}", gl.MessageContent[messageIdx], gl.MessageAdd);
		}
		else if (messageIdx == 14 || 
			messageIdx == 57 || messageIdx == 63 || 
			messageIdx == 76 || messageIdx == 77 ||
			
			messageIdx == 87 || messageIdx == 123 ||
			messageIdx == 124 || messageIdx == 125 ||
			messageIdx == 163 || messageIdx == 171)
		{
			// Here the stored text is a format string, and MessageAdd fills its {0}.
			textMessage.text = string.Format(gl.MessageContent[messageIdx], gl.MessageAdd);
		}
		else if (messageIdx == -1)
		{
			// Index -1 shows only MessageAdd, with no stored text.
			textMessage.text = gl.MessageAdd;
		}
		else
		{
			textMessage.text = gl.MessageContent[messageIdx];
		}
	}

	public void closeMessage()
	{
		if (gl.TutorialOn)
		{
			// The tutorial advances at step 14, or at step 21 when message 56 is closed.
			if (gl.TutorialIdx == 14 || (gl.TutorialIdx == 21 && messageIdx == 56))
			{
				SceneLoader.tutorialMgr.Next();
			}
		}

		gl.PlaySound_ClickButton();
		// Destroys the parent so the whole box goes, not just this object.
		Destroy(transform.parent.gameObject);
	}

	public void setFunction(UnityAction _func)
	{
		// Removing every listener first leaves only the newest callback; the close and Cancel
		// setters work the same way.
		buttonOk.onClick.RemoveAllListeners();
		buttonOk.onClick.AddListener(_func);
	}

	public void setCloseFunction(UnityAction _func)
	{
		buttonMessage.onClick.RemoveAllListeners();
		buttonMessage.onClick.AddListener(_func);
	}

	public void setCancelFunction(UnityAction _func)
	{
		buttonCancel.onClick.RemoveAllListeners();
		buttonCancel.onClick.AddListener(_func);
	}
}

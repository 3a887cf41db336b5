/*
 * Lets the player enter a nickname and sends it as a RegisterNickname message to a TitleVC object.
 * The register button is enabled only after the text passes a check when editing ends. Labels come
 * from a language table that matches the current language, and closing destroys the dialog.
 */
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

public class RegisterNickname : BaseObject {
    public InputField inputNickname;
    public Button buttonRegister;
    public Text textTitle;
    private GameObject TitleVC;

    // Use this for initialization
    void Start () {
        setButtonEnabled(false);
        inputNickname.text = string.Empty;

        TitleVC = GameObject.Find("TitleVC");

        Lang lang_mgr = new Lang("language", "register_nickname_" + gl.Language.ToString());
        textTitle.text = lang_mgr.getString("title");
        buttonRegister.GetComponentInChildren<Text>().text = lang_mgr.getString("register");
    }
	
    public void OnRegister() {
        gl.PlaySound_ClickButton();
        if (null != TitleVC) {
            TitleVC.SendMessage("RegisterNickname", inputNickname.text, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnClose() {
        gl.PlaySound_ClosingPage();
        Destroy(this.gameObject);
    }

    public void OnInputEnded() {
        // Length is checked first: "ab" shows showMessageBox(2, 51), while a name of three or more
        // characters that contains a backquote shows showMessageBox(2, 152).
        if (inputNickname.text.Length < 3) {
            setButtonEnabled(false);
            showMessageBox(2, 51);
        } else if (!checkValidString(inputNickname.text)) {
            setButtonEnabled(false);
            showMessageBox(2, 152);
        } else {
            setButtonEnabled(true);
        }
    }

    /// <summary>
    /// Returns false at the first character found in the disallowed set, which holds only the
    /// backquote; an empty string returns true.
    /// </summary>
    bool checkValidString(string _string) {		
		string special_letter = "`";
		
		for (int i=0; i<_string.Length; i++) {
			for (int j=0; j<special_letter.Length; j++) {
				if (_string[i] == special_letter[j]) {
					return false;
				}
			}
		}

		return true;
    }
    void setButtonEnabled(bool enabled) {
        if (enabled) {
            SetGui.SetButtonEnable(buttonRegister);
        } else {
            SetGui.SetButtonDisable(buttonRegister);
        }
    }
}

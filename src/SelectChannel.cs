/*
 * Fetches up to 200 channels from the server, lists them ten per page, and asks the server to join
 * the one the player confirms. On success it stores the channel number locally. Start sends the
 * list request. ResponseFromServer parses each reply according to request_idx, so only one request
 * should be in flight at a time. Tapping a row opens a confirm panel, OK sends the selection, and
 * a successful reply shows a message; RegisterCompany is loaded from the message-close override.
 */
using System;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectChannel : NetworkObject {
    /// <summary>
    /// One channel row parsed from the list reply, with its four integer fields in reply order.
    /// </summary>
    private class channel {
        public int channel_idx;
        public int user_num;
        public int turn;
        public int star_ch;
    }

    enum REQUEST {
        CHANNEL_INFO,
        SELECT_CHANNEL,
    };


    private Lang lang_mgr;

    public GameObject ConfirmVC;
    public GameObject buttonBack;
    public Button buttonPrevious;
    public Button buttonNext;
    public Button[] buttonChannel;
    public Text[] textChannel;
    public Text[] textDate;
    public Text[] textPlayer;
    public Text textTitle;
    public Text textSelectedChannel;
    public Text textSelectedDate;
    public Text textSelectedUsers;
    public Text textConfirm;
    public Text textConfirmOk;
    public Text textConfirmCancel;
    public Sprite spriteNormalChannel;
    public Sprite spriteSelectedChannel;

    /// <summary>
    /// Caps both the channel array and total_channel; channels beyond 200 in a reply are dropped.
    /// </summary>
    const int MaxChannelShowNum = 200;
    int channel_page_idx = 0;
    /// <summary>
    /// -1 until a row is tapped; after that it is the absolute index into channel_info (page * 10 +
    /// row).
    /// </summary>
    int channel_idx = -1;
    int total_channel = 0;
    channel[] channel_info;
    REQUEST request_idx;

    void Start() {
        channel_info = new channel[MaxChannelShowNum];
        for (int i = 0; i < MaxChannelShowNum; i++) {
            channel_info[i] = new channel();
        }

        lang_mgr = new Lang("language", "select_channel_" + gl.Language.ToString());
        textTitle.text = lang_mgr.getString("select_channel");
        textConfirm.text = lang_mgr.getString("confirm");
        textConfirmOk.text = lang_mgr.getString("ok");
        textConfirmCancel.text = lang_mgr.getString("cancel");

        SetGui.SetButtonDisable(buttonNext);

        // Fields are joined with a backquote and a space, the same separator that replies are
        // split on.
        string send_data = gl.UserID + "` " + gl.Passwd;
        request_idx = REQUEST.CHANNEL_INFO;
        RequestToServer("initial_set/channel_info.php", send_data);
    }

    void updateView() {
        // Each page has ten rows, and rows past the last channel are hidden: with 23 channels,
        // page 2 shows rows 0-2 (channels 20-22).
        for (int i = 0; i < 10; i++) {
            if (i + channel_page_idx * 10 < total_channel) {
                buttonChannel[i].gameObject.SetActive(true);
                textChannel[i].text = string.Format("Ch.{0}", channel_info[channel_page_idx * 10 + i].channel_idx);
                int turn = channel_info[channel_page_idx * 10 + i].turn;
                // turn counts months from January 1960: turn 27 gives 1960 + 2 and month 3 + 1,
                // shown as "1962.4".
                textDate[i].text = string.Format("{0:##}.{1:##}", 1960 + turn / 12, turn % 12 + 1);
                textPlayer[i].text = lang_mgr.getString("users") + " : " + channel_info[channel_page_idx * 10 + i].user_num.ToString();
            } else {
                buttonChannel[i].gameObject.SetActive(false);
            }
        }

        // Ceiling division: 23 channels give 3 pages and 20 give 2. With 0 channels, total_page is
        // 0 and Next stays disabled.
        int total_page = (total_channel + 9) / 10;
        if (channel_page_idx == 0) {
            SetGui.SetButtonDisable(buttonPrevious);
        } else {
            SetGui.SetButtonEnable(buttonPrevious);
        }

        if (channel_page_idx >= total_page - 1) {
            SetGui.SetButtonDisable(buttonNext);
        } else {
            SetGui.SetButtonEnable(buttonNext);
        }
    }

    public void OnBack() {
        gl.PlaySound_BackButton();
        gl.DataReInit();
        SceneManager.LoadScene("Title");
    }

    public void OnLeftPage() {
        gl.PlaySound_NextButton();
        if (channel_page_idx > 0) {
            channel_page_idx--;
            updateView();
        }
    }

    public void OnRightPage() {
        gl.PlaySound_NextButton();
        if (channel_page_idx <= total_channel / 10) {
            channel_page_idx++;
            updateView();
        }
    }

    public void OnShowChannelInfo(int _channel) {
        gl.PlaySound_OpeningPage();
        buttonChannel[_channel].image.sprite = spriteSelectedChannel;
        textDate[_channel].color = Color.white;
        textPlayer[_channel].color = Color.white;

        // Converts the row on the page to an absolute index; for example, row 3 on page 2 is
        // channel_info[23].
        channel_idx = channel_page_idx * 10 + _channel;

        ConfirmVC.SetActive(true);
        textSelectedChannel.text = lang_mgr.getString("channel") + " : " + channel_info[channel_idx].channel_idx.ToString();
        int pass_turn = channel_info[channel_idx].turn;
        textSelectedDate.text = lang_mgr.getString("date") + " : " + string.Format("{0:##}.{1:##}", 1960 + pass_turn / 12, pass_turn % 12 + 1);
        textSelectedUsers.text = lang_mgr.getString("users") + " : " + channel_info[channel_idx].user_num.ToString();
    }

    public void OnConfirmOk() {
        gl.PlaySound_ClickButton();
        string send_data = channel_info[channel_idx].channel_idx.ToString() + "` " + gl.UserID + "` " + gl.Passwd;
        request_idx = REQUEST.SELECT_CHANNEL;
        RequestToServer("initial_set/select_channel.php", send_data);
    }

    public void OnConfirmCancel() {
        gl.PlaySound_ClosingPage();
        ConfirmVC.SetActive(false);
        for (int i = 0; i < 10; i++) {
            buttonChannel[i].image.sprite = spriteNormalChannel;
            textDate[i].color = gl.Gray;
            textPlayer[i].color = gl.Gray;
        }
    }

	/// <summary>
	/// After the base handling, this always switches to the RegisterCompany scene.
	/// </summary>
	protected override void ChangeViewByMessageClose() {
		base.ChangeViewByMessageClose ();

		SceneManager.LoadScene ("RegisterCompany");
	}

	protected override void ResponseFromServer(string content) {
        if (request_idx == REQUEST.CHANNEL_INFO) {
            int idx = 0;
            // The last field must be the success marker. The first field is the channel count, and
            // four integers per channel follow it.
            string[] split_data = System.Text.RegularExpressions.Regex.Split(content, "` ");
            if (split_data[split_data.Length-1].Equals("get_channel_info_ok")) {
                // total_channel is added to rather than set, so parsing fills rows from the
                // previous count. Starting from 0 with a count of 250, only rows 0-199 are read.
                int prev_total = total_channel;
                total_channel += int.Parse(split_data[idx++]);
                if (total_channel > 200) {
                    total_channel = 200;
                }

                for (int i = prev_total; i < total_channel; i++) {
                    channel_info[i].channel_idx = int.Parse(split_data[idx++]);
                    channel_info[i].user_num = int.Parse(split_data[idx++]);
                    channel_info[i].turn = int.Parse(split_data[idx++]);
                    channel_info[i].star_ch = int.Parse(split_data[idx++]);
                }
                updateView();
            } else {
                // Failed replies are shown in brackets through showMessageBox(2, 15).
                gl.MessageAdd = "[" + content + "]";
                showMessageBox(2, 15);
            }
        } else if (request_idx == REQUEST.SELECT_CHANNEL) {
            if (content.Equals("channel_sel_ok")) {
                ConfirmVC.SetActive(false);

				// Stores the server's channel number under SAVE_CH and resets CHECK_ENDING to 0 in
				// PlayerPrefs, then appends the number to the confirmation message.
				int saved_channel = channel_info[channel_idx].channel_idx;
                PlayerPrefs.SetInt("SAVE_CH", saved_channel);
				PlayerPrefs.SetInt ("CHECK_ENDING", 0);

				gl.MessageAdd = saved_channel.ToString();
				showMessageBox(1, 87, 1);
            } else {
                gl.MessageAdd = "[" + content + "]";
                showMessageBox(2, 15);
            }
        }
    }
}

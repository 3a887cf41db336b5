/*
 * Runs a side panel of sliding status groups for airport building and plane orders. A loop started
 * on enable sets every second which of two order slots show, from the slot limit and tutorial
 * flag. UpdateView fills texts from global data, ShowGroup slides one group open and closes the
 * rest, and closeMessageYes turns confirmed prompts into server requests or the in-app view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SideStatusManager : NetworkObject {

    /// <summary>
    /// Group i slides between group_status_move_point[i * 2] (closed) and [i * 2 + 1] (open), so
    /// the point array needs two entries per group; group_status_show holds whether each group is
    /// open.
    /// </summary>
    public RectTransform[] group_status;
    public RectTransform[] group_status_move_point;
    public bool[] group_status_show;

    public Button airport_button;
    public Button[] airplane_button;
    public Image[] airplane_button_symbol;
    public Sprite[] airplane_button_sprite;

    public Text build_airport_code;
    public Text build_airport_status;
    public Text build_airport_remain_time;

    public Text[] delivery_airplane_model;
    public Text[] delivery_airplane_num;
    public Text[] delivery_airplane_remain_time;
    
    long selected_airplane_delivery_time;

    /// <summary>
    /// Credit the player must hold before an urgent order is requested; with less, message 58 shows
    /// instead.
    /// </summary>
    int credit_order_plane_urgent;

    /// <summary>
    /// Credit needed before the slot expansion request: a Credit of 99 shows message 58, while 100
    /// sends the request.
    /// </summary>
    const int PLANE_ORDER_EXPAND_CREDIT = 100;

    enum REQUEST {
        ORDER_PLANE_URGENT = 0,
        CANCEL_PLANE_ORDER = 1,
        EXPAND_PLANE_ORDER = 2,
        CANCEL_AIRPORT_BUILD = 3
    };

    REQUEST request_idx;

    /// <summary>
    /// Unity stops a behaviour's coroutines when its object is disabled, so the loop is restarted
    /// on every enable; while gl is null no loop starts.
    /// </summary>
    void OnEnable() {
        if (gl != null)
            StartCoroutine(update());
    }

    void Start() {
        UpdateView();
    }

    IEnumerator update() {
        while(true) {
            // A slot beyond order_plane_max copies slot 0's button visibility unless the tutorial
            // is on; with one slot owned, tutorial off and slot 0 shown, slot 1 shows too.
            for (int i = 0; i < 2; ++ i) {
                if (i >= gl.User[0].order_plane_max) {
                    if (!airplane_button[0].gameObject.activeSelf || gl.TutorialOn == true) {
                        airplane_button[i].gameObject.SetActive(false);
                        delivery_airplane_model[i].gameObject.SetActive(false);
                        delivery_airplane_num[i].gameObject.SetActive(false);
                        delivery_airplane_remain_time[i].gameObject.SetActive(false);
                    } else {
                        airplane_button[i].gameObject.SetActive(true);
                        delivery_airplane_model[i].gameObject.SetActive(true);
                        delivery_airplane_num[i].gameObject.SetActive(true);
                        delivery_airplane_remain_time[i].gameObject.SetActive(true);
                    }
                } else {
                    // An owned slot shows outside the tutorial; in it the slot and its group close.
                    if (airplane_button[i].gameObject.activeSelf == gl.TutorialOn) {
                        airplane_button[i].gameObject.SetActive(!gl.TutorialOn);
                        delivery_airplane_model[i].gameObject.SetActive(!gl.TutorialOn);
                        delivery_airplane_num[i].gameObject.SetActive(!gl.TutorialOn);
                        delivery_airplane_remain_time[i].gameObject.SetActive(!gl.TutorialOn);

                        // Slot 0 maps to group 7 and slot 1 to group 8, as in
                        // OnTouchAirplaneButton; the group is marked closed and snapped to its
                        // closed point without a tween.
                        group_status_show[i + 7] = false;
                        group_status[i + 7].anchoredPosition = group_status_move_point[(i + 7) * 2].anchoredPosition;
                    }
                }
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    public void UpdateView() {
        if (gl == null)
            return;

        UpdateAirportInfo();
        UpdateAirplaneInfo();
    }

    private void UpdateAirportInfo() {
        build_airport_code.text = gl.AirportInfo[gl.AirportBuildCityIdx].code;

        if (gl.AirportInfo[gl.AirportBuildCityIdx].level >= 0) {
            build_airport_status.text = "UP";
        } else {
            build_airport_status.text = "NEW";
        }
    }

    private void UpdateAirplaneInfo() {
        SpriteState state_button = new SpriteState();
        // With fewer than two slots the second button becomes a 60 by 60 sprite-swap button on
        // sprites 1 and 2 with its symbol hidden; otherwise a 120 by 54 colour-tint button on
        // sprite 0, so three sprites are needed.
        if( gl.User[0].order_plane_max < 2 ) {
            state_button.highlightedSprite = airplane_button_sprite[1];
            state_button.pressedSprite = airplane_button_sprite[2];
            airplane_button_symbol[1].enabled = false;
            airplane_button[1].transition = Selectable.Transition.SpriteSwap;
            airplane_button[1].image.rectTransform.sizeDelta = new Vector2(60, 60);
        } else {
            state_button.highlightedSprite = airplane_button_sprite[0];
            state_button.pressedSprite = airplane_button_sprite[0];
            airplane_button_symbol[1].enabled = true;
            airplane_button[1].transition = Selectable.Transition.ColorTint;
            airplane_button[1].image.rectTransform.sizeDelta = new Vector2(120, 54);
        }
        airplane_button[1].image.sprite = state_button.highlightedSprite;
        airplane_button[1].spriteState = state_button;
        
        // Slot 1 texts are cleared first, so they stay empty when the loop below covers only slot
        // 0.
        delivery_airplane_model[1].text = "";
        delivery_airplane_num[1].text = "";
        delivery_airplane_remain_time[1].text = "";
        
        for (int i = 0; i < gl.User[0].order_plane_max; ++i)
            delivery_airplane_num[i].text = getDeliveryPlaneNum(i);
    }

    string getDeliveryPlaneNum(int slot) {
        return 0.ToString();
    }

    public void OnTouchAirportButton() {
        ShowGroup(6);
    }

    public void OnTouchAirportCancel() {
        if (gl == null)
            return;

        showMessageBox(3, 164);
    }

    /// <summary>
    /// Without gl both slots count as owned. With one owned slot, touching slot 1 gives 2 &gt; 1
    /// and shows prompt 170, handled in closeMessageYes; touches during the tutorial are ignored.
    /// </summary>
    public void OnTouchAirplaneButton(int slot_num) {
        int max_slot;
        if (gl == null)
            max_slot = 2;
        else {
            max_slot = gl.User[0].order_plane_max;

            if(gl.TutorialOn)
                return;
        }

        if (slot_num + 1 > max_slot)
        {
            showMessageBox(3, 170);
        }
        else if (slot_num == 0)
            ShowGroup(7);
        else if (slot_num == 1)
            ShowGroup(8);

    }

    public void OnTouchAirplaneUrgent(int idx) {
        if (gl == null)
            return;
    }

    public void OnTouchAirplaneCancel(int idx) {
        if (gl == null)
            return;
    }

    /// <summary>
    /// Opening tweens the group's x to its open point over 0.2 s, linear, in world space, then
    /// closes every other open group; closing tweens back. Passing -1 closes all groups, and the
    /// nested calls only take the closing branch, so recursion stops there.
    /// </summary>
    private void ShowGroup(int idx) {
        if (idx != -1) {
            if (!group_status_show[idx]) {
                if (gl != null)
                    gl.PlaySound_OptionMenu();

                group_status_show[idx] = true;
                float x_pos = group_status_move_point[idx * 2 + 1].position.x;
                iTween.MoveTo(group_status[idx].gameObject, iTween.Hash("x", x_pos, 
                                                                        "time", 0.2f, "easetype", "Linear",
                                                                        "islocal", false));
                ShutDownOtherGroup(idx);
            } else {
                group_status_show[idx] = false;
                float x_pos = group_status_move_point[idx * 2].position.x;
                iTween.MoveTo(group_status[idx].gameObject, iTween.Hash("x", x_pos, 
                                                                        "time", 0.2f, "easetype", "Linear",
                                                                        "islocal", false));
            }
        } else {
            ShutDownOtherGroup(idx);
        }
    }

    private void ShutDownOtherGroup(int idx) {
        for (int i = 0; i < group_status.Length; ++i) {
            if (idx != i) {
                if (group_status_show[i])
                    ShowGroup(i);
            }
        }
    }

    /// <summary>
    /// Short credit for an urgent order or an expansion raises message 58, whose confirmation opens
    /// the in-app view. Request bodies join fields with a backquote and a space.
    /// </summary>
    protected override void closeMessageYes() 
    {
        base.closeMessageYes ();

        if (gl.MessageIndex == 58) {
            LoadInAppVC();
        } else if(gl.MessageIndex == 164)
        {
            string body = gl.UserID + "` " + gl.Passwd;
            
            request_idx = REQUEST.CANCEL_AIRPORT_BUILD;
            RequestToServer("airport/cancel_airport_build.php", body);
        } else if (gl.MessageIndex == 63) {
            if (gl.Credit < credit_order_plane_urgent) {
                showDelayMessageBox(3, 58);
                return;
            } else {
                string body = selected_airplane_delivery_time.ToString() + "` " + gl.UserID + "` " + gl.Passwd;

                request_idx = REQUEST.ORDER_PLANE_URGENT;
                RequestToServer("plane/order_change_express.php", body);
            }
        } else if (gl.MessageIndex == 170) {
            if (gl.Credit < PLANE_ORDER_EXPAND_CREDIT)
            {
                showDelayMessageBox(3, 58);
                return;
            }
            else
            {
                string body = gl.UserID + "` " + gl.Passwd;
                
                request_idx = REQUEST.EXPAND_PLANE_ORDER;
                RequestToServer("plane/expand_order_slot.php", body);
            }
        }
    }
}

/*
 * Shows the figures for the company at gl.CompanyIndex: cash, value, profit, passengers, cargo,
 * six reputation values and service level. Four of these figures are counted up or down from the
 * previous turn's value to the current one. History index 1 is read as the previous turn and index
 * 0 as the current turn. Awake stores the previous values in past_* and calls updateView, which
 * writes the labels and final figures with their arrows. It then calls updateStateInfo, which
 * computes a per-frame step for each changed figure and starts the update coroutine. The coroutine
 * rewrites the main and variation texts each frame until every animated figure reaches its target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

/// <summary>
/// Turn over info state.
/// </summary>
public class TurnOverInfoState : MonoBehaviour {
    private Global gl;
    public Text textTitle;
    public Text textCashText;
    public Text textCash;
    public Image imageCashVariation;
    public Text textCashVariation;
    public Text textValueText;
    public Text textValue;
    public Image imageValueVariation;
    public Text textValueVariation;
    public Text textProfitText;
    public Text textProfit;
    public Text textPassengerText;
    public Text textPassenger;
    public Image imagePassengerVariation;
    public Text textPassengerVariation;
    public Text textCargoText;
    public Text textCargo;
    public Image imageCargoVariation;
    public Text textCargoVariation;

    // 名声
    public Text textNameValueText;
    /// <summary>
    /// Six reputation texts, filled in order from gl.NameValue[company, 0..5], so the array needs
    /// at least six entries.
    /// </summary>
    public Text[] textNameValues = new Text[6];
    public Image imageNameValueVariation;
    public Text textNameValueVariation;

    // サービスレベル
    public Text textServiceText;
    public Text textService;
    public Image imageServiceVariation;
    public Text textServiceVariation;

    /// <summary>
    /// Arrow sprites chosen by the sign of current minus previous value in updateView.
    /// </summary>
    public Sprite spriteArrowUp;
    public Sprite spriteArrowDown;
    public Sprite spriteArrowNone;

    /// <summary>
    /// The value currently shown during the count, which starts at history[1] and is stepped toward
    /// history[0].
    /// </summary>
    private long past_cash;
    private long past_value;
    private long past_passenger;
    private long past_cargo;
    /// <summary>
    /// The size of change shown during the count. It grows by the step each frame and is clamped to
    /// the absolute difference, so the coroutine always shows it as non-negative.
    /// </summary>
    private long cash_variation;
    private long value_variation;
    private long passenger_variation;
    private long cargo_variation;
    /// <summary>
    /// Approximate number of frames a count takes, because each step is the absolute difference
    /// divided by this.
    /// </summary>
    private long vc_change_frame = 60; // val change
    /// <summary>
    /// Per-frame step sizes, set in updateStateInfo; each is at least 1 whenever its figure
    /// changed.
    /// </summary>
    private long cash_change_speed = 0;
    private long value_change_speed = 0;
    private long passenger_change_speed = 0;
    private long cargo_change_speed = 0;

    /// <summary>
    /// True while a figure is still counting. The coroutine clears each one on arrival and exits
    /// once all four are false.
    /// </summary>
    private bool is_cash_change;
    private bool is_value_change;
    private bool is_passenger_change;
    private bool is_cargo_change;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake () {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
        // Index 1 of each history is taken as the previous turn's figure and becomes the starting
        // point of the count.
        past_cash = gl.User[gl.CompanyIndex].cash_history[1];
        past_value = gl.User[gl.CompanyIndex].value_history[1];
        past_passenger = gl.User[gl.CompanyIndex].passenger_history[1];
        past_cargo = gl.User[gl.CompanyIndex].cargo_history[1];
        // The variation counters start from zero and count up to the size of the change.
        cash_variation = 0;
        value_variation = 0;
        passenger_variation = 0;
        cargo_variation = 0;

        // updateView writes the final figures first, and the coroutine started by updateStateInfo
        // then overwrites them with the counting values from the next frame onward.
        updateView();
        updateStateInfo();
    }

    /// <summary>
    /// updateをうながす
    /// </summary>
    public void updateStateInfo() {
        // gl is assigned in Awake, so a call before that returns without doing anything.
        if(gl == null) {
            return;
        }

        // 変化の方向性を決める
        if(gl.User[gl.CompanyIndex].cash_history[0] != past_cash) { // 増減の値が違うなら
            is_cash_change = true;
            // The step is long division of the difference by 60, taken as an absolute value. A
            // cash rise from 1,000 to 1,250 gives 250 / 60 = 4 per frame, reaching the target in
            // 63 frames because of the clamp.
            cash_change_speed = (long)Mathf.Abs((gl.User[gl.CompanyIndex].cash_history[0] - past_cash) / vc_change_frame);
            // Differences smaller than 60 divide to 0, so the step is raised to 1; a difference of
            // 30 then takes 30 frames.
            if(cash_change_speed == 0) { // 絶妙な割り算が0になったとき対策
                cash_change_speed = 1;
            }
        }
        if(gl.User[gl.CompanyIndex].value_history[0] != past_value) {
            is_value_change = true;
            value_change_speed = (long)Mathf.Abs((gl.User[gl.CompanyIndex].value_history[0] - past_value) / vc_change_frame);
            if (value_change_speed == 0) { // 絶妙な割り算が0になったとき対策
                value_change_speed = 1;
            }
        }
        if(gl.User[gl.CompanyIndex].passenger_history[0] != past_passenger) {
            is_passenger_change = true;
            passenger_change_speed = (long)Mathf.Abs((gl.User[gl.CompanyIndex].passenger_history[0] - past_passenger) / vc_change_frame);
            if (passenger_change_speed == 0) { // 絶妙な割り算が0になったとき対策
                passenger_change_speed = 1;
            }
        }
        if(gl.User[gl.CompanyIndex].cargo_history[0] != past_cargo) {
            is_cargo_change = true;
            cargo_change_speed = (long)Mathf.Abs((gl.User[gl.CompanyIndex].cargo_history[0] - past_cargo) / vc_change_frame);
            if (cargo_change_speed == 0) { // 絶妙な割り算が0になったとき対策
                cargo_change_speed = 1;
            }
        }

        // The coroutine starts only when at least one of the four figures differs from the
        // previous turn; otherwise the texts from updateView stay as they are.
        if(is_cash_change || is_value_change || is_passenger_change || is_cargo_change) {
            StartCoroutine(update());
        }
    }
	
	/// <summary>
	/// テキストの更新をコル－チンで行う
	/// </summary>
	/// <returns>The text.</returns>
	private IEnumerator update() {
        while(true) {
            // Stops the count if gl is gone.
            if(gl == null) {
                yield break;
            }

			// 現予算残高が変わってたら上下したりする
            if(is_cash_change) {
                // Counting up: add the step, then clamp so the shown value never passes the
                // current figure.
                if(gl.User[gl.CompanyIndex].cash_history[0] > past_cash) {
                    past_cash += cash_change_speed;
                    if(gl.User[gl.CompanyIndex].cash_history[0] < past_cash) {
                        past_cash = gl.User[gl.CompanyIndex].cash_history[0];
                    }
                    textCash.text = "$" + Currency.currencyL(past_cash);
				
				// 最大増加利益を求めとる
                    cash_variation += cash_change_speed;
                    if(cash_variation > gl.User[gl.CompanyIndex].cash_history[0] - gl.User[gl.CompanyIndex].cash_history[1]) {
                        cash_variation = gl.User[gl.CompanyIndex].cash_history[0] - gl.User[gl.CompanyIndex].cash_history[1];
                    }
                    textCashVariation.text = Currency.currencyL(cash_variation);
                } else if(gl.User[gl.CompanyIndex].cash_history[0] < past_cash) {
                    // Counting down: subtract the step, then clamp so the value never drops below
                    // the current figure.
                    past_cash -= cash_change_speed;
                    if(gl.User[gl.CompanyIndex].cash_history[0] > past_cash) {
                        past_cash = gl.User[gl.CompanyIndex].cash_history[0];
                    }
                    textCash.text = "$" + Currency.currencyL(past_cash);
				
				// 最大損失を求めとる
                    cash_variation += cash_change_speed;
                    if (cash_variation > gl.User[gl.CompanyIndex].cash_history[1] - gl.User[gl.CompanyIndex].cash_history[0]) {
                        cash_variation = gl.User[gl.CompanyIndex].cash_history[1] - gl.User[gl.CompanyIndex].cash_history[0];
                    }
                    textCashVariation.text = Currency.currencyL(cash_variation);
                } else {
                    // Reached the target: show the final value and stop counting cash.
                    textCash.text = "$" + Currency.currencyL(past_cash);
                    is_cash_change = false;
                }
            }
			
			// 価値が変わってたら上下したりする
			if(is_value_change) {
				// Value uses the same up, down and arrival steps as cash, with its own step, flag
				// and clamps.
				if(gl.User[gl.CompanyIndex].value_history[0] > past_value) {
                    past_value += value_change_speed;
					if(gl.User[gl.CompanyIndex].value_history[0] < past_value) {
						past_value = gl.User[gl.CompanyIndex].value_history[0];
                    }
					textValue.text = "$" + Currency.currencyL(past_value);

					// 最大増加価値を求めとる
					value_variation += value_change_speed;
					if(value_variation > gl.User[gl.CompanyIndex].value_history[0] - gl.User[gl.CompanyIndex].value_history[1]) {
						value_variation = gl.User[gl.CompanyIndex].value_history[0] - gl.User[gl.CompanyIndex].value_history[1];
                    }
					textValueVariation.text = Currency.currencyL(value_variation);
				} else if(gl.User[gl.CompanyIndex].value_history[0] < past_value) {
                    past_value -= value_change_speed;
                    if(gl.User[gl.CompanyIndex].value_history[0] > past_value) {
                        past_value = gl.User[gl.CompanyIndex].value_history[0];
                    }
                    textValue.text = "$" + Currency.currencyL(past_value);

					// 最大損失を求めとる
					value_variation += value_change_speed;
					if(value_variation > gl.User[gl.CompanyIndex].value_history[1] - gl.User[gl.CompanyIndex].value_history[0]) {
						value_variation = gl.User[gl.CompanyIndex].value_history[1] - gl.User[gl.CompanyIndex].value_history[0];
                    }
					textValueVariation.text = Currency.currencyL(value_variation);
				} else {
					textValue.text = "$" + Currency.currencyL(past_value);
					is_value_change = false;
				}
			}
			
			// 乗客数が変わってたら上下したりする
			if(is_passenger_change) {
				// Passenger counts follow the same pattern but are formatted with
				// Currency.currency and no "$" prefix.
				if(gl.User[gl.CompanyIndex].passenger_history[0] > past_passenger) {
                    past_passenger += passenger_change_speed;
					if(gl.User[gl.CompanyIndex].passenger_history[0] < past_passenger) {
						past_passenger = gl.User[gl.CompanyIndex].passenger_history[0];
                    }
					textPassenger.text = Currency.currency(past_passenger);

					// 最大増加乗客数を求めとる
					passenger_variation += passenger_change_speed;
					if(passenger_variation > gl.User[gl.CompanyIndex].passenger_history[0] - gl.User[gl.CompanyIndex].passenger_history[1]) {
						passenger_variation = gl.User[gl.CompanyIndex].passenger_history[0] - gl.User[gl.CompanyIndex].passenger_history[1];
                    }
					textPassengerVariation.text = Currency.currency(passenger_variation);
				} else if(gl.User[gl.CompanyIndex].passenger_history[0] < past_passenger) {
                    past_passenger -= passenger_change_speed;
                    if(gl.User[gl.CompanyIndex].passenger_history[0] > past_passenger) {
                        past_passenger = gl.User[gl.CompanyIndex].passenger_history[0];
                    }
                    textPassenger.text = Currency.currency(past_passenger);

					// 最大減少乗客数を求めとる
					passenger_variation += passenger_change_speed;
					if(passenger_variation > gl.User[gl.CompanyIndex].passenger_history[1] - gl.User[gl.CompanyIndex].passenger_history[0]) {
						passenger_variation = gl.User[gl.CompanyIndex].passenger_history[1] - gl.User[gl.CompanyIndex].passenger_history[0];
                    }
					textPassengerVariation.text = Currency.currency(passenger_variation);
				} else {
					textPassenger.text = Currency.currency(past_passenger);
					is_passenger_change = false;
				}
			}
			
			// 貨物量が変わってたら上下したりする
			if(is_cargo_change) {
				// Cargo repeats the passenger pattern, using the cargo history, step and flag.
				if(gl.User[gl.CompanyIndex].cargo_history[0] > past_cargo) {
                    past_cargo += cargo_change_speed;
					if(gl.User[gl.CompanyIndex].cargo_history[0] < past_cargo) {
						past_cargo = gl.User[gl.CompanyIndex].cargo_history[0];
                    }
					textCargo.text = Currency.currency(past_cargo);

					// 最大増加貨物量を求めとる
					cargo_variation += cargo_change_speed;
					if(cargo_variation > gl.User[gl.CompanyIndex].cargo_history[0] - gl.User[gl.CompanyIndex].cargo_history[1]) {
						cargo_variation = gl.User[gl.CompanyIndex].cargo_history[0] - gl.User[gl.CompanyIndex].cargo_history[1];
                    }
					textCargoVariation.text =Currency.currency(cargo_variation);
				} else if(gl.User[gl.CompanyIndex].cargo_history[0] < past_cargo) {
                    past_cargo -= cargo_change_speed;
                    if(gl.User[gl.CompanyIndex].cargo_history[0] > past_cargo) {
                        past_cargo = gl.User[gl.CompanyIndex].cargo_history[0];
                    }
                    textCargo.text = Currency.currency(past_cargo);

					// 最大減少貨物量を求めとる
					cargo_variation += cargo_change_speed;
					if(cargo_variation > gl.User[gl.CompanyIndex].cargo_history[1] - gl.User[gl.CompanyIndex].cargo_history[0]) {
						cargo_variation = gl.User[gl.CompanyIndex].cargo_history[1] - gl.User[gl.CompanyIndex].cargo_history[0];
                    }
					textCargoVariation.text = Currency.currency(cargo_variation);
				} else {
					textCargo.text = Currency.currency(past_cargo);
					is_cargo_change = false;
				}
			}

            // One step per frame; the loop resumes on the next frame.
            yield return null;

			//繰り返しここまで
            if(!is_cash_change && !is_value_change && !is_passenger_change  && !is_cargo_change) {
                break;
            }
		}
	}

    /// <summary>
    /// テキストを更新します
    /// Awake時に行われています
    /// </summary>
    private void updateView() {
        // The text table is chosen by the current language and supplies the title and every label.
        Lang lang = new Lang("language", "turnoverinfo_" + gl.Language);
        textTitle.text = lang.getString("title");
        textCashText.text = lang.getString("cash");
        textValueText.text = lang.getString("value");
        textProfitText.text = lang.getString("profit");
        textPassengerText.text = lang.getString("passenger");
        textCargoText.text = lang.getString("cargo");
        textNameValueText.text = lang.getString("namevalue");
        textServiceText.text = lang.getString("service");

        // 現金
        textCash.text = "$" + Currency.currencyL(gl.User[gl.CompanyIndex].cash_history[0]);
        // This shows the signed difference, for example -250 for a drop, while the coroutine later
        // replaces it with the unsigned running amount.
        textCashVariation.text = Currency.currencyL(gl.User[gl.CompanyIndex].cash_history[0] - gl.User[gl.CompanyIndex].cash_history[1]);
        // Up arrow when current minus previous is positive, down arrow when negative, and the flat
        // arrow when they are equal.
        if (gl.User[gl.CompanyIndex].cash_history[0] - gl.User[gl.CompanyIndex].cash_history[1] > 0) { // プラス
            imageCashVariation.sprite = spriteArrowUp;
        } else if (gl.User[gl.CompanyIndex].cash_history[0] - gl.User[gl.CompanyIndex].cash_history[1] < 0) { // マイナス
            imageCashVariation.sprite = spriteArrowDown;
        } else { // 変動なし
            imageCashVariation.sprite = spriteArrowNone;
        }

        // 価値
        textValue.text = "$" + Currency.currencyL(gl.User[gl.CompanyIndex].value_history[0]);
        if (gl.User[gl.CompanyIndex].value_history[0] - gl.User[gl.CompanyIndex].value_history[1] > 0) { // プラス
            imageValueVariation.sprite = spriteArrowUp;
        } else if (gl.User[gl.CompanyIndex].value_history[0] - gl.User[gl.CompanyIndex].value_history[1] < 0) { // マイナス
            imageValueVariation.sprite = spriteArrowDown;
        } else { // 変動なし
            imageValueVariation.sprite = spriteArrowNone;
        }
        textValueVariation.text = Currency.currencyL(gl.User[gl.CompanyIndex].value_history[0] - gl.User[gl.CompanyIndex].value_history[1]);

        // 利益だけは専用の変数があるからここで代入するのさ！
        if(gl.User[gl.CompanyIndex].company_profit == 0) {
            // A profit of exactly zero is shown as "-" instead of "$0".
            textProfit.text = "-";
        } else {
            textProfit.text = "$" + Currency.currencyL(gl.User[gl.CompanyIndex].company_profit);
        }

        // 乗客数
        Debug.Log("Passenger his : " + gl.User[0].passenger_history[0] + gl.User[0].passenger_history[1]);
        textPassenger.text = Currency.currency(gl.User[gl.CompanyIndex].passenger_history[0]);
        if (gl.User[gl.CompanyIndex].passenger_history[0] - gl.User[gl.CompanyIndex].passenger_history[1] > 0) { // プラス
            imagePassengerVariation.sprite = spriteArrowUp;
        } else if (gl.User[gl.CompanyIndex].passenger_history[0] - gl.User[gl.CompanyIndex].passenger_history[1] < 0) { // マイナス
            imagePassengerVariation.sprite = spriteArrowDown;
        } else { // 変動なし
            imagePassengerVariation.sprite = spriteArrowNone;
        }
        textPassengerVariation.text = Currency.currency(gl.User[gl.CompanyIndex].passenger_history[0] - gl.User[gl.CompanyIndex].passenger_history[1]);

        // 貨物量
        textCargo.text = Currency.currency(gl.User[gl.CompanyIndex].cargo_history[0]);
        if (gl.User[gl.CompanyIndex].cargo_history[0] - gl.User[gl.CompanyIndex].cargo_history[1] > 0) { // プラス
            imageCargoVariation.sprite = spriteArrowUp;
        } else if (gl.User[gl.CompanyIndex].cargo_history[0] - gl.User[gl.CompanyIndex].cargo_history[1] < 0) { // マイナス
            imageCargoVariation.sprite = spriteArrowDown;
        } else { // 変動なし
            imageCargoVariation.sprite = spriteArrowNone;
        }
        textCargoVariation.text = Currency.currency(gl.User[gl.CompanyIndex].cargo_history[0] - gl.User[gl.CompanyIndex].cargo_history[1]);

        // 名声
        for(int i = 0; i < 6; i++) {
            // Reads the reputation for the selected company across the six indices 0 to 5.
            float value = (gl.NameValue[gl.CompanyIndex, i]);
            // The "#,0.0" format adds group separators and one decimal place, so 1234.56 becomes
            // "1,234.6".
            textNameValues[i].text = String.Format("{0:#,0.0}", value);
        }
        // サービスレベル
        textService.text = String.Format("{0:#,0.0}", gl.ServiceLevel[gl.CompanyIndex]);
    }

    private void updateText() {
        
    }
}

/*
 * Fills the cash, credit and date texts from the shared game state at Start, and can disable or
 * re-enable all of its buttons together.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Shows the viewed company's cash and the credit, and the date; refreshed by "UpdateMoneyVC".</summary>
public class MoneyVCmgr : BaseObject
{
	public Text textCash;
	public Text textCredit;
	public Text textDate;
	public Button[] buttons;

	protected override void Awake()
	{
		base.Awake();
		SceneLoader.MoneyVCmgr = this;
	}

	void Start()
	{
		UpdateMoneyVC();
	}

	void UpdateMoneyVC()
	{
		textCash.text = "$" + Currency.currencyL(gl.CompanyCash[gl.CompanyIndex]) + "K";
		textCredit.text = Currency.currency(gl.Credit);
		// Each turn is one month counted from January 1960, so TurnNum 14 shows as 1961.3.
		textDate.text = (gl.TurnNum / 12 + 1960) + "." + (gl.TurnNum % 12 + 1);
	}

	public void FreezeAllButton(bool freeze)
	{
		foreach (Button button in buttons)
		{
			button.enabled = !freeze;
		}
	}
}

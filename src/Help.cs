/*
 * Shows a help page whose title and text come from the language file for gl.Language, picks the
 * text by gl.HelpNum and resizes the scroll area to fit it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Help : MonoBehaviour {
	private Global gl;
	private Etc.Classes.Lang.Lang lang_mgr;

	public Text textTitle;
	public Text textContents;
	public RectTransform scrollLayer;

	void Start ()
	{
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		lang_mgr = new Etc.Classes.Lang.Lang("language", "help_" + gl.Language.ToString());

		textTitle.text = lang_mgr.getString("help_title");
		textContents.text = string.Empty;
		StartCoroutine(Init());
	}

	IEnumerator Init()
	{
		yield return new WaitForSeconds(0.01f);
		updateView();
	}

	void updateView()
	{
		textContents.text = lang_mgr.getString("help_content_" + gl.HelpNum);
		UnityEngine.Vector2 prev_size = scrollLayer.sizeDelta;
		// Makes the layer 200 units taller than the text and shifts it down by half the growth.
		// Growing from 1000 to 1600 puts it at y = -300.
		scrollLayer.sizeDelta         = new Vector2(scrollLayer.sizeDelta.x, textContents.preferredHeight + 200f);
		scrollLayer.anchoredPosition  = new Vector2(0f, -(scrollLayer.sizeDelta.y - prev_size.y) / 2f);

		textContents.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollLayer.sizeDelta.x, textContents.preferredHeight + 200f);
	}

	public void Close()
	{
		// Closing help page 0 over an airport sub view also clears that flag.
		if (gl.HelpNum == 0 && gl.IsAirportSubView)
		{
			gl.IsAirportSubView = false;
		}

		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}
}

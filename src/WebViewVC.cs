/*
 * Shows the game manual in a web view, loading a local HTML page in the player's language and
 * reporting a failed load.
 */
using UnityEngine;

public class WebViewVC : BaseObject {

	private UniWebView _webView;

	void Start() {
		_webView = GetComponent<UniWebView> ();
		// A UniWebView already on the object is used; else one is added.
		if(_webView == null)
		{
			_webView = gameObject.AddComponent<UniWebView> ();
		}
		_webView.OnLoadComplete += OnLoadComplete;
		// Top inset is 8 percent of screen height, 80 on a 1000-pixel screen; other sides get 5.
		_webView.insets = new UniWebViewEdgeInsets ((int)(UniWebViewHelper.screenHeight * 0.08f), 5, 5, 5);
		string manualAddr = "/at4_manual_";
		// Language codes 1, 4, 5 and 6 pick their own page; any other code falls back to the en
		// page.
		if(SceneLoader.gl.Language == 1)
			manualAddr += "ko";
		else if(SceneLoader.gl.Language == 4)
			manualAddr += "cht";
		else if(SceneLoader.gl.Language == 5)
			manualAddr += "jp";
		else if(SceneLoader.gl.Language == 6)
			manualAddr += "chs";
		else
			manualAddr += "en";
		manualAddr += ".html";

		string manualURL = string.Empty;
		manualURL = "file:///android_asset" + manualAddr;
		_webView.zoomEnable = true;
		_webView.url = manualURL;
		_webView.Load();
	}
	
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		if (success) {
			webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
		} else {
			// The error text is stored in gl.MessageAdd before message 15 is shown.
			SceneLoader.gl.MessageAdd = errorMessage;
			showMessageBox (2,15);
		}
	}

	public void OnTouchBack()
	{
		Destroy (this.gameObject);
	}
}

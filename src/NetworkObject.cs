using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the screens that talk to the game server: a request is a POST of "at4=" and the
/// encoded body to Global.IP + php, tried five times, and its raw reply goes to ResponseFromServer.
/// </summary>
public class NetworkObject : BaseObject
{
	/// <summary>The message-box groups, for the int overloads of showMessageBox.</summary>
	public static class MESSAGEBOX_TYPE
	{
		public const int NOTICE = 1;
		public const int YES = 2;
		public const int YES_NO = 3;
	}

	public static class POPUP_TYPE
	{
		public const int NORMAL_POPUP = 3;
	}

	private GameObject connecting_vc;
	private float www_timeout = 5f;

	protected void RequestToServer(string php_file, string body)
	{
		loadConnectingVC();
		StartCoroutine(Request(php_file, body));
	}

	protected virtual void ResponseFromServer(string content)
	{
	}

	private void loadConnectingVC()
	{
		if (connecting_vc == null)
		{
			connecting_vc = Instantiate(Resources.Load("Prefabs/Misc/ConnectingVC")) as GameObject;
		}
	}

	private void closeConnectingVC()
	{
		if (connecting_vc != null)
		{
			Destroy(connecting_vc);
			connecting_vc = null;
		}
	}

	IEnumerator Request(string php_file, string body)
	{
		string url = Global.IP + php_file;

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");

		string data = "at4=" + TGlib.TGEncode.Encode(body);

		WWW www = null;
		for (int i = 0; i < 5; i++)
		{
			float startTime = Time.time;
			bool failed = false;

			www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(data), headers);
			while (!www.isDone)
			{
				if (Time.time - startTime > www_timeout)
				{
					www.Dispose();
					www = null;
					failed = true;
					break;
				}
				yield return null;
			}

			if (www == null || !String.IsNullOrEmpty(www.error))
			{
				failed = true;
			}

			if (!failed)
			{
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}

		closeConnectingVC();

		if (www == null || !String.IsNullOrEmpty(www.error))
		{
			gl.MessageAdd = string.Format("[{0}]", www == null ? "The request timed out" : www.error);
			showMessageBox(2, 69);
		}
		else
		{
			ResponseFromServer(www.text);
		}
	}
}

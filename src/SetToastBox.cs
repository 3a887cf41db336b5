using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>A short message that closes by itself (on the ToastBox prefab).</summary>
public class SetToastBox : MonoBehaviour
{
	public Text textMessage;

	public void showToastBox(string message)
	{
		showToastBox(message, 2f);
	}

	public void showToastBox(int toastType, int toastIndex)
	{
		showToastBox(toastType, toastIndex, 2f);
	}

	/// <summary>The text is message toastIndex; toastType is the message group, as the message boxes number them.</summary>
	public void showToastBox(int toastType, int toastIndex, float toastTime)
	{
		showToastBox(SceneLoader.gl.MessageContent[toastIndex], toastTime);
	}

	void showToastBox(string message, float time)
	{
		textMessage.text = message;
		StartCoroutine(CloseLater(time));
	}

	IEnumerator CloseLater(float time)
	{
		yield return new WaitForSeconds(time);
		closeMessage();
	}

	void closeMessage()
	{
		Destroy(gameObject);
	}
}

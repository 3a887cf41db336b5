/*
 * Base behaviour for scene scripts. On Awake it finds the shared Global, from SceneLoader.gl or
 * else the object tagged Global, and gives subclasses helpers that open toast and message popups
 * from Resources prefabs. A message box's callbacks are the virtual closeMessageYes,
 * closeMessageNo and ChangeViewByMessageClose, which subclasses override. Each of them ends in
 * closeMessageBox, which frees the slot for the next box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class BaseObject : MonoBehaviour {

	/// <summary>
	/// Stays null when neither SceneLoader.gl nor a Global-tagged object exists; the message
	/// helpers read it and need it set.
	/// </summary>
	protected Global gl;

	private GameObject toast_box;

	private MessageMgr message_mgr;

	/// <summary>
	/// Subclasses that override this must call base.Awake so gl gets set, as GameManager does.
	/// </summary>
	protected virtual void Awake()
	{	
		if (SceneLoader.gl != null)
		{
			gl = SceneLoader.gl;
		} else {
			GameObject gglobal = GameObject.FindWithTag("Global");
			if (gglobal != null){
			     gl = gglobal.GetComponent<Global>();
			}
		}
	}

	protected void showToastBox(string message)
	{
		if (toast_box == null) {
			GameObject obj = (GameObject)Resources.Load ("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate (obj);
			toast_box.GetComponent<SetToastBox>().showToastBox( message );
		} else if (toast_box != null) {
			// The old toast gets closeMessage with DontRequireReceiver, so a prefab without that
			// method raises no error; the reference is then replaced by the new instance.
			toast_box.GetComponent<SetToastBox>().SendMessage("closeMessage", SendMessageOptions.DontRequireReceiver);
			GameObject obj = (GameObject)Resources.Load ("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate (obj);
			toast_box.GetComponent<SetToastBox>().showToastBox( message );
		}
	}

	protected void showToastBox(int toastType, int toastIndex)
	{
		if (toast_box == null) {
			GameObject obj = (GameObject)Resources.Load ("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate (obj);
			toast_box.GetComponent<SetToastBox>().showToastBox( toastType, toastIndex );
		} else if (toast_box != null) {
			toast_box.GetComponent<SetToastBox>().SendMessage("closeMessage", SendMessageOptions.DontRequireReceiver);
			GameObject obj = (GameObject)Resources.Load ("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate (obj);
			toast_box.GetComponent<SetToastBox>().showToastBox( toastType, toastIndex );
		}
	}

	protected void showToastBox(int toastType, int toastIndex, float toastTime)
	{
		if (toast_box == null) {
			GameObject obj = (GameObject)Resources.Load ("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate (obj);
			toast_box.GetComponent<SetToastBox>().showToastBox( toastType, toastIndex, toastTime );
		} else if (toast_box != null) {
			toast_box.GetComponent<SetToastBox>().SendMessage("closeMessage", SendMessageOptions.DontRequireReceiver);
			GameObject obj = (GameObject)Resources.Load ("Prefabs/Misc/ToastBox");
			toast_box = (GameObject)Instantiate (obj);
			toast_box.GetComponent<SetToastBox>().showToastBox( toastType, toastIndex, toastTime );
		}
	}

	protected void showMessageBox(int messageGroup, int messageIndex, int changeView)
	{
		// A request while a box is open is dropped, not queued; group and index are stored in gl
		// before the prefab is instantiated.
		if (message_mgr == null) {
			gl.MessageGroup = messageGroup;
			gl.MessageIndex = messageIndex;
			GameObject obj = (GameObject)Resources.Load ("Prefabs/Misc/MessageBox");
			GameObject prefab = (GameObject)Instantiate (obj);
			message_mgr = prefab.GetComponentInChildren<MessageMgr> ();
			// Group 3 routes confirm to closeMessageYes, and indexes 131 and 208 also get a cancel
			// callback.
			if (messageGroup == 3) {
				message_mgr.setFunction (closeMessageYes);
				if( messageIndex == 131 || messageIndex == 208 ){
					message_mgr.setCancelFunction (closeMessageNo);
				}
			}
			// Any changeView other than 1 leaves the close callback unset.
			if (changeView == 1) {
				message_mgr.setCloseFunction (ChangeViewByMessageClose);
			}
		}
	}

	protected void showMessageBox(int messageGroup, int messageIndex)
	{
		showMessageBox (messageGroup, messageIndex, 0);
	}

	protected void showDelayMessageBox(int messageGroup, int messageIndex, int changeView)
	{
		int[] msg_index = { messageGroup, messageIndex, changeView };

		// The three values travel in one array because StartCoroutine by name takes a single
		// argument; the box opens 0.3 s later.
		StartCoroutine ("delayMessageBox", msg_index );
	}

	protected void showDelayMessageBox(int messageGroup, int messageIndex )
	{
		showDelayMessageBox (messageGroup, messageIndex, 0);
	}

	protected IEnumerator delayMessageBox( int[] msg_index )
	{
		yield return new WaitForSeconds (0.3f);
		showMessageBox (msg_index[0], msg_index[1], msg_index[2] );
	}

	protected virtual void closeMessageYes()
	{
		closeMessageBox ();
	}

	protected virtual void closeMessageNo()
	{
		closeMessageBox ();
	}

	protected virtual void ChangeViewByMessageClose()
	{
		closeMessageBox ();
	}

	/// <summary>
	/// Does nothing when no box is open; nulling message_mgr is what lets showMessageBox accept the
	/// next request.
	/// </summary>
	void closeMessageBox()
	{
		if (message_mgr != null) {
			gl.PlaySound_ClickButton();
			message_mgr.closeMessage ();
			message_mgr = null;
		}
	}

	protected void UpdateMoneyView()
	{
		// SceneLoader.MoneyVCmgr must be set; a missing UpdateMoneyVC handler is ignored.
		SceneLoader.MoneyVCmgr.SendMessage ("UpdateMoneyVC", SendMessageOptions.DontRequireReceiver);
	}

	protected void LoadInAppVC()
	{
		GameObject inApp = (GameObject)Resources.Load ("SubView/InApp/InAppVC");
		GameObject goInApp = (GameObject)Instantiate( inApp );
	}
}

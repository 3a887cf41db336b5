/*
 * Wraps native iOS in-app functions and forwards native notifications by SendMessage to other
 * receivers on the same GameObject. GetInstance attaches one component to the object named InAppVC
 * and caches it in a static field, so later calls reuse it. InAppInit, BuyItem and
 * RestoreCompletedTransactions call straight into the native side.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace InAppPlugin.iOS
{
	public class iOSInApp : MonoBehaviour
	{
		/// <summary>
		/// Stays null when no InAppVC object exists, so the next GetInstance searches again;
		/// Unity's == also reports a destroyed component as null, which triggers a new search.
		/// </summary>
		static iOSInApp _instance;
		
		#region Interface to native implementation
		/// <summary>
		/// __Internal binds to functions linked into the iOS player itself, so these calls resolve
		/// only in an iOS build.
		/// </summary>
		[DllImport ("__Internal")]
		extern static private void iOSInAppInit();

		[DllImport ("__Internal")] 
		extern static private void iOSBuyItem(int product_idx);
		
		[DllImport ("__Internal")]
		extern static private void iOSRestoreCompletedTransactions();
		#endregion
	
		public static iOSInApp GetInstance()
		{
			if(_instance == null)
			{				
				GameObject obj = GameObject.Find("InAppVC");
				if (obj != null)
				{
					_instance = obj.AddComponent<iOSInApp>();
				}
				else
				{
					Debug.Log("obj null");
				}
			}
			
			return _instance;
		}

		public void InAppInit(){
			iOSInAppInit ();
		}
					
		// unity => iOS => unity
		public void FailedInAppInit()
		{
			transform.SendMessage("localFailedInAppInit", SendMessageOptions.DontRequireReceiver);
		}

		public void BuyItem(int product_idx){
			iOSBuyItem (product_idx);
		}

		public void RestoreCompletedTransactions(){
			iOSRestoreCompletedTransactions ();
		}
		
		public void ResultRestoreItem(string strRestoreItemId)
		{
			Debug.Log ("ResultRestoreItem " + strRestoreItemId);
		}

		/************************************
		 *  Notification from native code
		 ************************************/		
		public void TimerFired()
		{
			transform.SendMessage("localTimerFired", SendMessageOptions.DontRequireReceiver);		
		}		

		public void ProductsRequest(string products)
		{	
			transform.SendMessage("updatePrice", products, SendMessageOptions.DontRequireReceiver);
		}

		public void PurchasedTransaction(string jsonReceipt) 
		{
			Debug.Log ("PurchasedTransaction " + jsonReceipt);
			transform.SendMessage("OnPurchased", jsonReceipt, SendMessageOptions.DontRequireReceiver);
		}

		public void FailedTransaction(string error) 
		{
			Debug.Log ("FailedTransaction");
			transform.SendMessage("localFailedTransaction", SendMessageOptions.DontRequireReceiver);
		}
	}
}

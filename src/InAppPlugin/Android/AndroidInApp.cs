/*
 * Bridges the Java activity and the same GameObject. Start asks the activity for product info and
 * starts a 40-second timer that sends localTimerFired if no reply comes. The Java side answers
 * through the unity* methods, which forward each result by SendMessage, and a price or failure
 * reply stops that timer.
 */
using UnityEngine;
using System.Collections;

namespace InAppPlugin.Android
{
	public class AndroidInApp : MonoBehaviour
	{
		void Start()
		{
			StartCoroutine( "RequestTimer" );
			AndroidManager.curActivity.Call("javaInAppInfo");
		}

		public void BuyItem(int product_idx)
		{
			AndroidManager.curActivity.Call("javaInAppPurchase", product_idx);
		}
		
		IEnumerator RequestTimer()
		{
			yield return new WaitForSeconds (40.0f);
			transform.SendMessage("localTimerFired", SendMessageOptions.DontRequireReceiver);
		}

		// unity => java => unity
		public void unityInAppInfo(string price)
		{
			// StopCoroutine with a string only stops coroutines started with the string overload,
			// which is why Start starts the timer by name.
			StopCoroutine( "RequestTimer" );
			transform.SendMessage("updatePrice", price, SendMessageOptions.DontRequireReceiver);
		}
   
		// unity => java => unity
		public void unityInAppInfoFail()
		{
			StopCoroutine( "RequestTimer" );
			transform.SendMessage("localFailedInAppInit", SendMessageOptions.DontRequireReceiver);
		}
		
		// unity => java => unity
		public void unityInAppPurchase(string data)
		{
			transform.SendMessage("OnPurchased_Android", data, SendMessageOptions.DontRequireReceiver);
		}	
		
		// unity => java => unity
		public void unityInAppPurchaseFail()
		{
			transform.SendMessage("localFailedTransaction", SendMessageOptions.DontRequireReceiver);
		}
	}
}

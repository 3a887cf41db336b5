using UnityEngine;

namespace Android_API
{
	/// <summary>The Android bridge on the GameManager object: it opens the links the title sends it.</summary>
	public class AndroidAPIManager : MonoBehaviour
	{
		public void openURL(string url)
		{
			Application.OpenURL(url);
		}
	}
}

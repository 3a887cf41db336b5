using UnityEngine;

/// <summary>The phone's current activity, which the game's Java plug-in runs in.</summary>
public static class AndroidManager
{
	private static AndroidJavaObject activity;

	public static AndroidJavaObject curActivity
	{
		get
		{
			if (activity == null)
			{
				AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				activity = player.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return activity;
		}
	}
}

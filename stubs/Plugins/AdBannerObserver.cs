// Stand-in for the ad banner plug-in: no ad service here, it only logs what was asked.
using UnityEngine;

public class AdBannerObserver
{
	public static void Initialize(string publisherId, string testDevice, float refreshRate)
	{
		Debug.Log("AdBannerObserver.Initialize banner publisher=" + publisherId + " testDevice=" + testDevice + " refresh=" + refreshRate);
	}
}

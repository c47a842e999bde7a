// Stand-in for the advertisement plug-in: no ad service here, it only logs what was asked.
using UnityEngine;

public class AdvertisementHandler
{
	public enum AdvSize { BANNER, IAB_MRECT, IAB_BANNER, IAB_LEADERBOARD }
	public enum AdvOrientation { HORIZONTAL, VERTICAL }
	public enum Position { TOP, BOTTOM, CENTER_HORIZONTAL, CENTER_VERTICAL, LEFT, RIGHT }
	public enum AnimationInType { NONE, SLIDE_IN_LEFT, SLIDE_IN_RIGHT, FADE_IN }
	public enum AnimationOutType { NONE, SLIDE_OUT_LEFT, SLIDE_OUT_RIGHT, FADE_OUT }
	public enum LevelOfDebug { NONE, LOW, HIGH }

	public static void Instantiate(string appId, AdvSize size, AdvOrientation orientation, Position vertical, Position horizontal,
		bool testMode, AnimationInType animationIn, AnimationOutType animationOut, LevelOfDebug levelOfDebug)
	{
		Debug.Log("AdvertisementHandler.Instantiate " + size + " app=" + appId + " " + orientation + " " + vertical + "/" + horizontal
			+ " test=" + testMode + " " + animationIn + "/" + animationOut + " debug=" + levelOfDebug);
	}

	public static void EnableAds()
	{
		Debug.Log("AdvertisementHandler.EnableAds");
	}
}

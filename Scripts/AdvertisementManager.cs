/*
 * At startup, sets up a horizontal banner ad at the bottom center that slides in from the left and
 * fades out, with low debug output, then switches ads on; the per-frame and GUI callbacks do
 * nothing.
 */
using UnityEngine;

public class AdvertisementManager : MonoBehaviour {

	void Start () {
		Debug.Log ("Unity Calling Start");	

		AdvertisementHandler.Instantiate ("YOUR_APP_ID",
                                        AdvertisementHandler.AdvSize.BANNER,
                                        AdvertisementHandler.AdvOrientation.HORIZONTAL,
                                        AdvertisementHandler.Position.BOTTOM,
                                        AdvertisementHandler.Position.CENTER_HORIZONTAL,
                                        false,
                                        AdvertisementHandler.AnimationInType.SLIDE_IN_LEFT,
                                        AdvertisementHandler.AnimationOutType.FADE_OUT,
                                        AdvertisementHandler.LevelOfDebug.LOW);

		// Ads are switched on only after the placement above has been set.
		AdvertisementHandler.EnableAds ();
	}
	
	void Update () {

	}

    void OnGUI()
    {
    }
}

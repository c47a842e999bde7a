// Stand-in for the haptics plug-in: there is no vibration device here, it only logs the effect asked.
using UnityEngine;

public class TouchSense
{
	public static TouchSense instance = new TouchSense();

	public void playBuiltinEffect(int effect)
	{
		Debug.Log("TouchSense effect " + effect);
	}
}

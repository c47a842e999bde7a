// Stand-in for the display metrics plug-in: the density class is worked out from the screen width.
using UnityEngine;

public class DisplayMetricsUtil
{
	public enum ResolutionType { LDPI, MDPI, HDPI, XHDPI }

	public static ResolutionType GetResolutionType()
	{
		if (Screen.width <= 240) return ResolutionType.LDPI;
		if (Screen.width <= 320) return ResolutionType.MDPI;
		if (Screen.width <= 480) return ResolutionType.HDPI;
		return ResolutionType.XHDPI;
	}
}

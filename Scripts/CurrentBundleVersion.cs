/*
 * Holds this build's version label and compile-time stamp as static read-only strings.
 */
using UnityEngine;


public static class CurrentBundleVersion
{
	public static readonly string version = "1.38";
	public static readonly string compileTime = "02/05/14 01:14";
}

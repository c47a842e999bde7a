using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class GoogleAnalyticsHelper : MonoBehaviour
{
	private static string domain = string.Empty;
	private static string accountid;
	private static Hashtable requestParams = new Hashtable();
	
	public static GoogleAnalyticsHelper instance;
	
	#region Unity Methods
	
	public void Awake()
	{
		instance = this;
	}
	
	#endregion
	
	public static GoogleAnalyticsHelper Instance 
	{
		get { return instance; }
	}
	
	public static void Settings(string p_accountid, string p_domain)
	{
		domain = p_domain;
		accountid = p_accountid;
	}
	
	public static void LogPage(string page)
	{
		LogEvent(page, string.Empty, string.Empty, string.Empty, 0);
	}
	public static void LogEvent(string page, string category, string action, string opt_label, int opt_value)
	{
		if (domain.Length == 0)
		{
			Debug.Log("GoogleAnalytics settings not set!");
			return;
		}
		long timestamp;
		long random_id;
		long ran_num;
		timestamp = GetEpochTime();
		// Integer Random.Range excludes its maximum, so this gives an eight-digit id from 10000000
		// to 99999998.
		random_id = UnityEngine.Random.Range(10000000, 99999999);
		ran_num = UnityEngine.Random.Range(1000000000, 2000000000);
		string equal = "%3D";
		string pipe = "%7C";
		string utma_cookie =  random_id + "." + ran_num + "." + timestamp + "." + timestamp + "." + timestamp + ".2" + WWW.EscapeURL(";") + WWW.EscapeURL("+");
		string utmz_cookie = "utmcsr" + equal + "(direct)" + pipe + "utmccn" + equal + "(direct)" + pipe + "utmcmd" + equal + "(none)" + WWW.EscapeURL(";");
		string utmb_cookie = random_id + "." + timestamp + "2" + ".2" + ".2" + "." + utmz_cookie; 
		
		// An empty page name falls back to the name of the current scene.
		if (page.Length == 0)
			page = Application.loadedLevelName;
		

		requestParams.Clear();
		requestParams.Add("utmwv", "4.6.5");
		requestParams.Add("utmn", ran_num.ToString());
		requestParams.Add("utmhn", WWW.EscapeURL (domain));
		requestParams.Add("utmcs", "ISO-8859-1");
		requestParams.Add("utmsr", Screen.currentResolution.width +"x"+ Screen.currentResolution.height);
		requestParams.Add("utmsc", "24-bit");
		requestParams.Add("utmul", "nl");
		requestParams.Add("utmje", "0");
		requestParams.Add("utmfl", "-");
		requestParams.Add("utmdt", WWW.EscapeURL (page));
		requestParams.Add("utmhid", ran_num.ToString());
		requestParams.Add("utmr", "-");
		requestParams.Add("utmp", WWW.EscapeURL (page));
		requestParams.Add("utmac", accountid);
		requestParams.Add("utmcc", "__utma" + equal + utma_cookie + "__utmz" + equal + utmb_cookie);

		
		// Only a call with both a category and an action is sent as an event. For example,
		// Menu/Start with no label gives 5(Menu*Start), and with label Play and value 3 it gives
		// 5(Menu*Start*Play)(3); the value is dropped when the label is empty.
		if (category.Length > 0 && action.Length > 0)
		{ // the request is for event
			string utme = "5(" + category + "*" + action;
			if (opt_label.Length > 0)
			{
				utme += "*" + opt_label + ")(" + opt_value + ")";
			}
			else
			{
				utme += ")";
			}
			requestParams.Add("utme", utme);
			requestParams.Add("utmt", "event");
		}

		ArrayList paramStrings = new ArrayList();
		// Hashtable enumeration order is unspecified, so the order of parameters in the URL can
		// vary between calls.
		foreach(string key in requestParams.Keys)
		{
			paramStrings.Add(key+"="+requestParams[key]);
		}
		string url = "http://www.google-analytics.com/__utm.gif?" + string.Join("&", paramStrings.ToArray(typeof(string)) as string[]);
		// The request is started but not awaited, and its response is never read.
		new WWW(url);
	}

	private IEnumerator CallWWWCoroutine(string url)
	{
	       WWW www = new WWW(url);
		   yield return www;
	}
   	
	private static long GetEpochTime()
	{
	    DateTime now = DateTime.UtcNow;
		DateTime st = Convert.ToDateTime("1/1/1970 0:00:00 AM");
    	TimeSpan diff = now.Subtract(st);
    	// Whole seconds since the Unix epoch, built from the TimeSpan parts: 1 day 2 h 3 min 4 s
    	// gives ((1*24+2)*60+3)*60+4 = 93784.
    	long result = (((((diff.Days * 24) + diff.Hours) * 60) + diff.Minutes) * 60 + diff.Seconds);
		
		return result;
	}
}

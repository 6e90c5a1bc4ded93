// Stand-in for the Google Analytics helper plug-in: records and logs each event; no network.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsHelper
{
	static GoogleAnalyticsHelper instance;

	/// <summary>Every logged event as "category | action | label | detail | value" (read by the host).</summary>
	public static List<string> Events = new List<string>();

	string trackingId, domain;

	public static GoogleAnalyticsHelper Instance {
		get {
			if (instance == null)
				instance = new GoogleAnalyticsHelper();
			return instance;
		}
	}

	public void Settings(string trackingId, string domain)
	{
		this.trackingId = trackingId;
		this.domain = domain;
	}

	public void LogEvent(string category, string action, string label, string detail, int value)
	{
		string e = string.Format("{0} | {1} | {2} | {3} | {4}", category, action, label, detail, value);
		Events.Add(e);
		Debug.Log("Analytics event (" + trackingId + " " + domain + "): " + e);
	}
}

// Stand-in for the ConsoliAds ad SDK: it shows no ad and records each call for the host to show.
using System.Collections.Generic;

public class ConsoliAds
{
	public static readonly ConsoliAds Instance = new ConsoliAds();

	public readonly List<string> calls = new List<string>();

	public void LogScreen(string screenName)
	{
		calls.Add("LogScreen " + screenName);
	}

	public void ShowAd(int sceneIndex)
	{
		calls.Add("ShowAd " + sceneIndex);
	}
}

// Stand-in for Unity Ads (UnityEngine.Advertisements): every ad is watched at once with the result tests choose.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// What the next ads report; only tests change it.
		public static ShowResult NextResult = ShowResult.Finished;

		public static void Initialize(string gameId)
		{
			Engine.Report("Ads: Initialize " + gameId);
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Engine.Report("Ads: Show " + placementId);
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(NextResult);
		}

		internal static void ResetAll()
		{
			NextResult = ShowResult.Finished;
		}
	}
}

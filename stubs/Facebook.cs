// Stand-in for the Facebook SDK (Facebook.Unity, Facebook.MiniJSON): answers as a signed-in local player, no network.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// Calls onInitComplete at once and ignores onHideUnity; the real SDK calls onHideUnity
		/// when its own dialogs cover or uncover the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			Engine.Report("Facebook: Init");
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
			Engine.Report("Facebook: ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions)
		{
			Engine.Report("Facebook: LogInWithReadPermissions " + string.Join(", ", permissions));
		}

		public static void LogOut()
		{
			Engine.Report("Facebook: LogOut");
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL)
		{
			Engine.Report("Facebook: ShareLink " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" " + photoURL);
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string line = "Facebook: LogAppEvent " + logEvent;
			if (valueToSum.HasValue)
				line += " " + valueToSum.Value;
			if (parameters != null)
				line += " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}";
			Engine.Report(line);
		}

		internal static void ResetAll()
		{
			IsInitialized = false;
		}
	}
}

namespace Facebook.MiniJSON
{
	// Holds the namespace: the scripts only have `using Facebook.MiniJSON;`.
	internal static class NamespaceHolder
	{
	}
}

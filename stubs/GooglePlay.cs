// Stand-in for Google Play Games (GooglePlayGames) and Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a signed-in local player, no network.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	// The one player on the phone; signing in always succeeds.
	internal class LocalPlayer : ILocalUser
	{
		internal static readonly LocalPlayer One = new LocalPlayer();

		public bool authenticated { get; internal set; }

		/// <summary>
		/// Sign-in here always succeeds and answers at once, unlike the real Social API, which can
		/// fail or finish later.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Engine.Report("GooglePlay: Authenticate");
			if (callback != null)
				callback(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser
		{
			get { return LocalPlayer.One; }
		}

		public static void ShowAchievementsUI()
		{
			Engine.Report("GooglePlay: ShowAchievementsUI");
		}

		public static void ShowLeaderboardUI()
		{
			Engine.Report("GooglePlay: ShowLeaderboardUI");
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Engine.Report("GooglePlay: ReportScore " + score + " " + board);
			// Success here only reflects whether Authenticate was called; nothing is sent
			// anywhere.
			if (callback != null)
				callback(LocalPlayer.One.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Engine.Report("GooglePlay: ReportProgress " + achievementID + " " + progress);
			if (callback != null)
				callback(LocalPlayer.One.authenticated);
		}

		internal static void ResetAll()
		{
			LocalPlayer.One.authenticated = false;
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		public ILocalUser localUser
		{
			get { return Social.localUser; }
		}

		public static void Activate()
		{
			Engine.Report("GooglePlay: Activate");
		}

		public void SignOut()
		{
			LocalPlayer.One.authenticated = false;
			Engine.Report("GooglePlay: SignOut");
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	// Holds the namespace: the scripts only have `using GooglePlayGames.BasicApi;`.
	internal static class NamespaceHolder
	{
	}
}

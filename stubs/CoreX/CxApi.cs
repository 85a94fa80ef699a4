// Stand-in for the maker's SDK (CoreX, not the SDK): ads, analytics, VR switch, remote settings, the Back button, notifications and quitting.
// Nothing is shown or sent: each call prints what it does. Remote settings come from the environment (CX_BUILD_FLAGS, CX_<name>).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VR;

namespace CoreX
{
	public enum PrepareExperienceAdMode { Current, VR, Normal }

	public static class Ads
	{
		public static bool isAdInterstitialActive;
	}

	public static class CxApi
	{
		public static void QuitApp() { Application.Quit(); }

		public static class Ads
		{
			public const float cooldownSeconds = 60;
			static bool cached;
			static float cooldownEnd = float.NegativeInfinity;

			public static void CacheAd() { cached = true; }
			public static bool HasAd() { return cached; }

			/// <summary>The interstitial opens and closes at once, so Ads.isAdInterstitialActive stays false.</summary>
			public static void ShowAd(bool interstitial)
			{
				Engine.Print("ad shown");
				cached = false;
			}

			public static void IssueAdCooldown() { cooldownEnd = Time.time + cooldownSeconds; }
			public static bool IsWaitingCooldown() { return Time.time < cooldownEnd; }
			public static void PrepareExperienceAd(PrepareExperienceAdMode mode) { Engine.Print("experience ad prepared: " + mode); }
			public static void LoadExperienceAd(string level, bool showAd) { SceneManager.LoadScene(level); }
			public static void ShowGetMoreGames() { Engine.Print("more games shown"); }

			internal static void Reset() { cached = false; cooldownEnd = float.NegativeInfinity; }
		}

		public static class Analytics
		{
			public static void TrackEvent(string name) { Engine.Print("analytics event: " + name); }
		}

		public static class Notifications
		{
			public static void ScheduleNotification(int delaySeconds, string title, string text, int id)
			{
				Engine.Print("notification scheduled in " + delaySeconds + " s: " + title + ": " + text);
			}
		}

		public static class VR
		{
			public static bool IsVREnabled() { return VRSettings.enabled; }
			public static void EnableVR(bool enable) { VRSettings.enabled = enable; }
		}

		public static class Settings
		{
			public static bool HasBuildFlag(string flag)
			{
				return (Environment.GetEnvironmentVariable("CX_BUILD_FLAGS") ?? "").Split(',').Select(f => f.Trim()).Contains(flag);
			}

			public static string GetVariable(string name) { return Environment.GetEnvironmentVariable("CX_" + name); }
		}

		public static class Input
		{
			public static bool GetButtonDown(string button) { return button == "Back" && UnityEngine.Input.GetKeyDown(KeyCode.Escape); }
		}
	}
}

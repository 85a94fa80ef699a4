/*
 * Wraps ad decisions around a stored ad-removal flag. IsAdsRemoved reads and writes the AdsRemoved
 * PlayerPrefs int, and the helpers use it to skip ad preparation or refuse interstitials.
 */
using UnityEngine;
using CoreX;
using UnityEngine.SceneManagement;

public static class UniversalAds {

	public static bool IsAdsRemoved {
		get {
			return PlayerPrefs.GetInt ("AdsRemoved", 0) == 1;
		}

		// Writes without calling PlayerPrefs.Save, so callers that need the value persisted at
		// once save it themselves.
		set {
			Debug.Log ("test -1 " + value);
			int val = (value)?1:0;
			PlayerPrefs.SetInt ("AdsRemoved", val);
		}
	}

	public static void PrepareExperienceAds (bool current = false) {
		if (IsAdsRemoved) {
			return;
		}

		if (current) {
			CxApi.Ads.PrepareExperienceAd (PrepareExperienceAdMode.Current);
		} else {
			CxApi.Ads.PrepareExperienceAd (PrepareExperienceAdMode.VR);
			CxApi.Ads.PrepareExperienceAd (PrepareExperienceAdMode.Normal);
		}
	}

	/// <summary>
	/// Both branches load the scene directly, whether ads are removed or not.
	/// </summary>
	public static void LoadExperienceAd (string levelId) {
		if (IsAdsRemoved) {
            SceneManager.LoadScene(levelId);
			return;
		}

        SceneManager.LoadScene(levelId);
    }

	/// <summary>
	/// Allowed only when the remote showAdMob setting is the string "true", ads are not removed, an
	/// ad is ready, and (if useCooldown) no cooldown is pending.
	/// </summary>
	internal static bool CanShowInterstitial(bool useCooldown = true) {
		if(CxApi.Settings.GetVariable("showAdMob") != "true" || IsAdsRemoved || !CxApi.Ads.HasAd() || (useCooldown && CxApi.Ads.IsWaitingCooldown())) {
			return false;
		}
		return true;
	}
}

/*
 * Checks when interstitial ads may show, what the menu shows from stored progress, how the rate
 * and start buttons lead on, and that the exit screen quits. Each test begins in the menu scene,
 * because GameTest restarts the app through the host with remote settings cleared.
 */
using System;
using System.Text.RegularExpressions;
using CoreX;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void InterstitialNeedsTheSettingAnAdNoCooldownAndAdsKept()
	{
		// The constructor cleared CX_showAdMob, so nothing may show yet; each later step changes
		// one condition: the setting, the cooldown, a shown ad, then ads removed.
		Assert.False(UniversalAds.CanShowInterstitial());
		Environment.SetEnvironmentVariable("CX_showAdMob", "true");
		Assert.True(UniversalAds.CanShowInterstitial());
		CxApi.Ads.IssueAdCooldown();
		Assert.False(UniversalAds.CanShowInterstitial());
		// Passing false lets the interstitial through while the cooldown issued just before is
		// still running.
		Assert.True(UniversalAds.CanShowInterstitial(false));
		CxApi.Ads.ShowAd(true);
		Assert.False(UniversalAds.CanShowInterstitial(false));
		CxApi.Ads.CacheAd();
		UniversalAds.IsAdsRemoved = true;
		Assert.False(UniversalAds.CanShowInterstitial(false));
	}

	[Fact]
	public void MenuShowsStoredLevelAndLeadsToModeSelectAndExit()
	{
		Assert.Contains("notification scheduled", output.ToString());
		PlayerPrefs.SetInt("playerExperience", 250);
		Run("click OnSoundChanged false", "key Escape", "wait 0.04", "click OnNoClicked", "wait 0.04");
		Assert.Equal("MenuScene", Engine.sceneName);
		// The test expects 250 stored experience to show as level 2, with the bar three quarters
		// full.
		Assert.Equal("2", TextOf("Level"));
		Assert.Equal(0.75f, Host.Find("XpBar").GetComponent<UnityEngine.UI.Slider>().value, 3);
		Assert.True(Shown("Monster4"));
		Assert.False(Shown("Monster3"));
		Assert.Equal(1, PlayerPrefs.GetInt("Monster3"));
		Assert.False(Host.Find("SoundToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
		// The notification is scheduled only once, even though the menu scene was loaded again
		// after the exit screen.
		Assert.Equal(1, Regex.Count(output.ToString(), "notification scheduled"));
		Run("click OnRateUsClicked", "click OnStartClicked", "wait 0.04");
		Assert.Contains("URL opened: market://", output.ToString());
		Assert.Equal("ModeSelectScene", Engine.sceneName);
	}

	[Fact]
	public void ExitScreenYesQuits()
	{
		Run("key Escape", "wait 0.04", "click OnYesClicked");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void ModeSelectNormalPlayLoadsTheGameAndKeepsTheMode()
	{
		StartNormalGame();
		Assert.Equal("GameScene", Engine.sceneName);
		Assert.Equal(0, PlayerPrefs.GetInt("vrEnabled", -1));
		Assert.True(Shown("NormalCanvas"));
		Run("click OnMainMenuClicked", "wait 0.04", "click OnStartClicked", "wait 0.1");
		Assert.True(Shown("PlayButton"));
		// When normal mode is kept, the menu shows the VR button at half alpha.
		Assert.Equal(0.5f, Host.Find("VRButton").GetComponent<UnityEngine.UI.Image>().color.a);
	}
}

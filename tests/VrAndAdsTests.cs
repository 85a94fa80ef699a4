/*
 * Covers leaving VR mode, interstitial and exit ads, the remove-ads purchase and its restore, and
 * three components run on their own: the enemies controller, tap detection and experience ads. Ad
 * tests switch the CX_ settings on only after GameTest has cleared them, so each test sees just
 * its own settings. Results are read from the host's captured output, from PlayerPrefs and from
 * which objects are shown.
 */
using System;
using System.Linq;
using CoreX;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class VrAndAdsTests : GameTest
{
	/// <summary>
	/// Marks the VR tutorial as seen, then goes menu, mode select, VR and level, and waits 6.2
	/// seconds for the game scene to load with VR on.
	/// </summary>
	void StartVrGame()
	{
		PlayerPrefs.SetInt("tutorialShownVR", 1);
		Run("click OnStartClicked", "wait 0.1", "click OnVrClicked", "click OnLevelClicked", "wait 6.2");
		Assert.Equal("GameScene", Engine.sceneName);
		Assert.True(CxApi.VR.IsVREnabled());
	}

	[Fact]
	public void LeavingVrWarnsThenLoadsTheMenuWithVrOff()
	{
		StartVrGame();
		Assert.Equal(1, PlayerPrefs.GetInt("vrEnabled"));
		Run("key Escape");
		// Escape in VR hides the gaze crosshair and shows a warning. After 3.1 seconds the app
		// passes through SwitchToVRScene with VR already off, then reaches the menu after another
		// 1.1 seconds.
		Assert.False(Shown("GazeCrosshair"));
		Assert.True(Shown("VRWarning"));
		Run("wait 3.1");
		Assert.Equal("SwitchToVRScene", Engine.sceneName);
		Assert.False(CxApi.VR.IsVREnabled());
		Run("wait 1.1");
		Assert.Equal("MenuScene", Engine.sceneName);
	}

	[Fact]
	public void LeavingVrShowsAnAdWhenTheSettingAllows()
	{
		StartVrGame();
		Environment.SetEnvironmentVariable("CX_showAdMob", "true");
		Environment.SetEnvironmentVariable("CX_showAdOnVRExit", "true");
		Run("click OnMainMenuClicked");
		Assert.True(Shown("VRAdWarning"));
		// The ad is expected to be shown before the menu scene finishes loading.
		WaitFor("scene loaded: MenuScene", 5);
		Assert.Contains("ad shown", output.ToString());
	}

	[Fact]
	public void MenuStartShowsAnInterstitialOutsideTheCooldown()
	{
		Environment.SetEnvironmentVariable("CX_showAdMob", "true");
		Run("click OnStartClicked", "wait 0.1");
		Assert.True(Shown("AdWarning"));
		WaitFor("scene loaded: ModeSelectScene", 4);
		Assert.Contains("ad shown", output.ToString());
		Run("click OnNormalClicked", "click OnCubeExpand", "click OnBackButtonClicked", "wait 0.1", "click OnStartClicked", "wait 0.1");
		Assert.Equal("ModeSelectScene", Engine.sceneName);
		// Splitting on the marker leaves exactly one piece after it, so only the first start
		// showed an ad; the second start fell inside the cooldown.
		Assert.Single(output.ToString().Split("ad shown").Skip(1));
	}

	[Fact]
	public void RemoveAdsPurchaseUnlocksEveryMonsterAndHidesTheButton()
	{
		Environment.SetEnvironmentVariable("CX_showAdMob", "true");
		// The title is registered before the host restarts, so the menu reads it; the expected
		// text drops the bracketed part but keeps the trailing space.
		Store.titles[Scenes.removeAdsProductID] = "Remove ads and unlock all (Monster game)";
		Host.Start();
		Assert.Equal("Remove ads and unlock all ", TextOf("Title"));
		Store.CompletePurchase(Scenes.removeAdsProductID);
		Run("wait 0.1");
		Assert.True(UniversalAds.IsAdsRemoved);
		Assert.Equal(1, PlayerPrefs.GetInt("Monster4"));
		Assert.False(Shown("RemoveAdsButton"));
		Assert.False(Shown("XpBarUnlock"));
		// Host.Find converts to false here, so the restore manager is gone or destroyed once the
		// purchase completes.
		Assert.False(Host.Find("PurchaseRestoreManager"));
		Run("click OnStartClicked", "wait 0.1");
		Assert.Equal("ModeSelectScene", Engine.sceneName);
	}

	[Fact]
	public void PurchaseRestoreRemovesAdsOnAnyProduct()
	{
		// With no store title registered, the Title text shows the raw product ID.
		Assert.Equal(Scenes.removeAdsProductID, TextOf("Title"));
		// A completed purchase of any product, here "other", removes ads; the remove-ads button
		// still shows because that product was not bought.
		Store.Initialize(UnityEngine.Object.FindObjectOfType<InAppPurchaseManager>(), "other");
		Store.CompletePurchase("other");
		Run("wait 0.1");
		Assert.True(UniversalAds.IsAdsRemoved);
		Assert.True(Shown("RemoveAdsButton"));
		Assert.False(Host.Find("PurchaseRestoreManager"));
	}

	[Fact]
	public void EnemiesControllerKeepsOneOfSixEnemiesOut()
	{
		// The enemies controller is built by hand outside any scene, with six inactive enemies
		// under one root.
		GameObject root = new GameObject("EnemiesRoot");
		GameObject[] enemies = Enumerable.Range(0, 6).Select(i => new GameObject("Enemy" + i)).ToArray();
		foreach (GameObject enemy in enemies) { enemy.transform.SetParent(root.transform); enemy.SetActive(false); }
		EnemiesController controller = new GameObject("EnemiesController").AddComponent<EnemiesController>();
		controller.enemies = enemies;
		controller.enemiesRoot = root;
		// One short wait lets the controller start and bring out one enemy.
		Run("wait 0.02");
		Assert.Single(enemies.Where(e => e.activeSelf));
		controller.FadeOutActiveEnemy();
		Assert.Single(enemies.Where(e => e.activeSelf));
		// Two "Enemy Index:" lines are expected: one from the start and one from the fade-out that
		// brought out the next enemy.
		Assert.Equal(2, output.ToString().Split("Enemy Index:").Length - 1);
	}

	[Fact]
	public void TapDetectRaisesJumpForATapAndCrouchForTwoFingers()
	{
		new GameObject("TapDetect").AddComponent<TapDetect>();
		GameplayManager.PlayerState raised = GameplayManager.PlayerState.Idle;
		Action<GameplayManager.PlayerState> handler = state => raised = state;
		TapDetect.tapEvent += handler;
		try
		{
			// A drag of zero distance counts as a tap and raises Jump.
			Run("drag 0 0");
			Assert.Equal(GameplayManager.PlayerState.Jump, raised);
			// Two touches that begin in the same frame raise Crouch instead.
			Input.touches = new[] { new Touch { phase = TouchPhase.Began }, new Touch { phase = TouchPhase.Began } };
			Run("wait 0.02");
			Assert.Equal(GameplayManager.PlayerState.Crouch, raised);
		}
		finally { TapDetect.tapEvent -= handler; }
	}

	[Fact]
	public void ExperienceAdsArePreparedUnlessAdsAreRemoved()
	{
		UniversalAds.PrepareExperienceAds(true);
		// Passing true prepares the current experience ad.
		Assert.Contains("experience ad prepared: Current", output.ToString());
		UniversalAds.IsAdsRemoved = true;
		UniversalAds.PrepareExperienceAds();
		// With ads removed, the VR experience ad is not prepared.
		Assert.DoesNotContain("prepared: VR", output.ToString());
		UniversalAds.LoadExperienceAd("GameScene");
		Run("wait 0.02");
		// LoadExperienceAd still loads the scene when ads are removed.
		Assert.Equal("GameScene", Engine.sceneName);
	}
}

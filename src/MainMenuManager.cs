/*
 * Runs the main menu scene. Start prepares an ad, schedules a notification on first launch,
 * restores sound, pause and volume state, and draws the XP bar. It also unlocks items from the
 * stored player level or from a bought ad-removal. The purchase handler is hooked up only while
 * the object is enabled, and a completed purchase updates both PlayerPrefs and the visible UI. The
 * Start button runs an optional interstitial before the mode-select scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using CoreX;
using System.Collections;

public class MainMenuManager : MonoBehaviour {

	/// <summary>
	/// Compared by ProductID with each completed purchase to recognise the ad-removal and unlock.
	/// </summary>
	public PurchasableProduct removeAdsAndUnlockProduct;
	public GameObject removeAdsAndUnlockButton;

	public GameObject enabledImage;
	public GameObject disabledImage;
	public Toggle soundToggle;

	public GameObject loadingNormal;

	//unlock
	public GameObject[] itemsToUnlock;
	public GameObject xpBarUnlock;
	public GameObject levelUpDescription;
	public Text levelText;
	public Slider xpSlider;

	public GameObject adWarning;

	void Start () {
		Debug.Log ("test 1 " + UniversalAds.IsAdsRemoved);
		CxApi.Ads.CacheAd ();

		// The firstStartPassed flag makes this run once per install, so the notification is
		// scheduled only on the first start.
		if (PlayerPrefs.GetInt ("firstStartPassed", 0) == 0) {
			CxApi.Notifications.ScheduleNotification (24 * 3600, "Monsters VR", "New scary monsters on board! Level up and see for yourself!", 8000);
			PlayerPrefs.SetInt ("firstStartPassed", 1);
		}

		// A scene left while paused can leave time frozen and audio paused, so both are restored
		// here.
		Time.timeScale = 1f; //reset for return from pause
		AudioListener.pause = false;

		LoadSoundStatus ();

		ShowXpBar ();

		// Owners of the purchase get every item key written on each start, even items above their
		// level, and the purchase button is hidden.
		if (UniversalAds.IsAdsRemoved) {
			for (int i = 0; i < itemsToUnlock.Length; i++) {
				PlayerPrefs.SetInt (itemsToUnlock[i].name, 1);
			}
			removeAdsAndUnlockButton.SetActive (false);
		}
	}

	/// <summary>
	/// Subscribing in OnEnable and removing in OnDisable keeps the static event from calling this
	/// handler on a disabled or destroyed menu.
	/// </summary>
	void OnEnable () {
		InAppPurchaseManager.OnPurchaseCompletedEvent += InAppPurchaseManager_OnPurchaseCompletedEvent;
	}

	void OnDisable () {
		InAppPurchaseManager.OnPurchaseCompletedEvent -= InAppPurchaseManager_OnPurchaseCompletedEvent;
	}

	/// <summary>
	/// Level n costs n * xpStep more XP. With xpStep 100 and 250 XP, the loop leaves remainder -50
	/// and level 3, so playerLevel is 2, the bar maximum is 200 and the fill is (200 - 50) / 200 =
	/// 75%.
	/// </summary>
	void ShowXpBar () {
		int playerXp = PlayerPrefs.GetInt("playerExperience", 0);
		int remainder = playerXp;
		int level = 1;
		while (remainder >= 0)
		{
			remainder -= level * ApplicationModel.xpStep;
			level++;
		}

		int playerLevel = level - 1;
		int xpBarMaxReached = playerLevel * ApplicationModel.xpStep;
		float xpBarStatus = (float)(xpBarMaxReached + remainder) / (float)xpBarMaxReached * 100;

		// Shows the item for the current level (index playerLevel - 1) as the next unlock only
		// while that index exists and ads are not removed.
		if (itemsToUnlock.Length >= playerLevel && !UniversalAds.IsAdsRemoved) {
			xpBarUnlock.SetActive (true);
			itemsToUnlock [playerLevel - 1].SetActive (true);
			levelUpDescription.SetActive (true);
		}

		levelText.text = playerLevel.ToString ();
		xpSlider.value = xpBarStatus / 100;

		// Marks every item below the current level as unlocked, with the count clamped to the
		// array length.
		if (itemsToUnlock.Length > 0) {
			int max = playerLevel - 1;
			if (max > itemsToUnlock.Length) {
				max = itemsToUnlock.Length;
			}
			for (int i = 0; i < max; i++) {
				PlayerPrefs.SetInt (itemsToUnlock [i].name, 1);
			}
		}
	}

	/// <summary>
	/// The stored value is 0 or 1 and defaults to 1, so it is used directly as the listener volume
	/// and as the toggle state.
	/// </summary>
	void LoadSoundStatus () {
		int volume = PlayerPrefs.GetInt ("soundVolume", 1);
		soundToggle.isOn = (volume == 1)?true:false;
		AudioListener.volume = volume;
		enabledImage.SetActive ((volume == 1));
		disabledImage.SetActive (!(volume == 1));
	}

	public void OnStartClicked() {
		StartCoroutine (ShowAd ());
	}

	/// <summary>
	/// When an interstitial is allowed, the warning shows for 3 seconds and the coroutine then
	/// polls once per frame until the ad closes. Both branches end by showing the loading screen
	/// and loading ModeSelectScene.
	/// </summary>
	IEnumerator ShowAd() {
		if(UniversalAds.CanShowInterstitial()) {
			adWarning.SetActive (true);
			yield return new WaitForSeconds (3f);
			CxApi.Ads.ShowAd (true);
			while (CoreX.Ads.isAdInterstitialActive) {
				yield return new WaitForEndOfFrame ();
			}
			adWarning.SetActive (false);
			loadingNormal.SetActive (true);
            Application.LoadLevelAsync("ModeSelectScene");
		}
		else {
			loadingNormal.SetActive (true);
            Application.LoadLevelAsync("ModeSelectScene");
		}
	}

	/// <summary>
	/// Needs both a matching product id and a receipt. On a match it hides the unlock UI and writes
	/// the flags, and PlayerPrefs.Save persists them at once instead of waiting for a normal save.
	/// </summary>
	void InAppPurchaseManager_OnPurchaseCompletedEvent (Product product) {
		Debug.Log ("test 2 " + UniversalAds.IsAdsRemoved);
		if(product.definition.id.Equals(removeAdsAndUnlockProduct.ProductID) && product.hasReceipt) {
			Debug.Log ("test 3 " + UniversalAds.IsAdsRemoved);
			UniversalAds.IsAdsRemoved = true;
			for (int i = 0; i < itemsToUnlock.Length; i++) {
				itemsToUnlock[i].SetActive (false);
				PlayerPrefs.SetInt (itemsToUnlock[i].name, 1);
			}
			xpBarUnlock.SetActive (false);
			levelUpDescription.SetActive (false);
			PlayerPrefs.Save ();
            removeAdsAndUnlockButton.SetActive (false);
		}
	}

	public void OnGetMoreClicked() {
		CoreX.CxApi.Ads.ShowGetMoreGames ();
	}

	public void OnRateUsClicked() {
		Application.OpenURL (ApplicationModel.rateUsLink);
	}

	/// <summary>
	/// Called by the sound toggle, and keeps volume, the stored 0/1 value and the two icons in
	/// step, in the same way LoadSoundStatus reads them.
	/// </summary>
	public void OnSoundChanged(bool value) {
		AudioListener.volume = (value)?1:0;
		PlayerPrefs.SetInt ("soundVolume", (value)?1:0);
		enabledImage.SetActive (value);
		disabledImage.SetActive (!value);
	}


	/// <summary>
	/// The Back button leaves for the exit screen from anywhere in the menu.
	/// </summary>
	void Update () {
		if (CxApi.Input.GetButtonDown ("Back")) {
            Application.LoadLevelAsync("ExitScreen");
		}
	}
}

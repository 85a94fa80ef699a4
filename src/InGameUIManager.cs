/*
 * Drives the in-game HUD, pause menu, game-over summary and experience bar, choosing the VR canvas
 * or the normal canvas by asking CxApi whether VR is enabled at each call. Game code pushes score,
 * health, radar and tutorial changes in, and OnGameOver followed by SetGameSummaryScore ends a
 * run. The summary saves the high score and experience to PlayerPrefs, then a coroutine animates
 * the XP bar level by level while LevelUp unlocks items. Pause keeps the previous time scale in
 * currentTimeScale so that resume can restore it.
 */
using System;
using System.Collections;
using CoreX;
using UnityEngine;
using UnityEngine.UI;

public class InGameUIManager : MonoBehaviour
{
	public GameObject vrWarning;
	public GameObject vrAndAdWarning;
	public GameObject vrCanvas;
	public GameObject normalCanvas;
	public Text vrScore;
	public Text normalScore; 
	public Slider vrHealthBar;
	public Slider normalHealthBar;
	public Text summaryScore;
	public Text summaryHighScore;
	public GameObject pauseMenu;
	private bool isGameOver;
	private float currentTimeScale;
	public GameObject pauseButton;
	public GameObject loadingScreen;
	public GameObject uv;
	public GameObject soundOnImage;
	public GameObject soundOffImage;
	public Toggle soundToggle;
	/// <summary>
	/// Picked at random by ChangeScore; Random.Range(0, 3) gives index 0, 1 or 2.
	/// </summary>
	private string[] dodgeTexts = new string[3] { "Good!", "Perfect!", "Excellent!" };
	public GameObject normalRadar;
	public GameObject[] vrTutorialSteps;
	public GameObject[] normalTutorialSteps;
	public Animator dodgeTextAnimatorVR;
	public Animator dodgeTextAnimatorNormal;
	public Slider xpSlider;
	public Text levelText;

	public GameObject xpBarUnlock;
	private int playerLevel;
	private int playerExperience;
	public int testScore;
	
	public GameObject[] itemsToUnlock;

	public Animator unlockedMonsterAnimator;
	public Image unlockedMonsterImage;
	public Sprite[] monstersSprites;
	public Image radarLeftNormal;
	public Image radarRightNormal;
	public Image radarLeftVR;
	public Image radarRightVR;
	public GameObject cubeZoneButtonsBlocking;

	void Start()
	{
		// Pausing sets a time scale of 0 and pauses audio, and both are global, so they are reset
		// here in case a scene was left while paused.
		Time.timeScale = 1f;
		AudioListener.pause = false;
		if (CxApi.VR.IsVREnabled())
		{
			vrCanvas.SetActive(true);
		}else{
			normalCanvas.SetActive(true);
		}

		LoadSoundStatus ();
	}

	private void LoadSoundStatus(){
		int playerSoundVolume = PlayerPrefs.GetInt("soundVolume", 1);

		// Sound is stored as 0 or 1, so the stored int is used directly as the listener volume.
		soundToggle.isOn = (playerSoundVolume == 0) ? false : true;
		AudioListener.volume = playerSoundVolume;

		soundOnImage.SetActive ((playerSoundVolume == 0) ? false : true);
		soundOffImage.SetActive ((playerSoundVolume == 0) ? true : false);
	}

	public void ChangeScore(int score)
	{
		int random = UnityEngine.Random.Range (0, 3);

		if (CxApi.VR.IsVREnabled()) {
			dodgeTextAnimatorVR.gameObject.GetComponent<Text>().text = dodgeTexts[random];
			dodgeTextAnimatorVR.SetTrigger("Show");
			vrScore.text = score.ToString();
			// Random.Range(1, 4) fires one of the triggers anim1, anim2 or anim3 on the score's
			// parent, and only in VR.
			vrScore.gameObject.transform.parent.gameObject.GetComponent<Animator>().SetTrigger("anim" + UnityEngine.Random.Range(1, 4).ToString());	
		} else {
			dodgeTextAnimatorNormal.gameObject.GetComponent<Text>().text = dodgeTexts[random];
			dodgeTextAnimatorNormal.SetTrigger("Show");
			normalScore.text = score.ToString();
		}
	}

	public void ChangeRadarSprite(int monsterIndex){
		if (CxApi.VR.IsVREnabled())
		{
			radarLeftVR.sprite = monstersSprites[monsterIndex];
			radarRightVR.sprite = monstersSprites[monsterIndex];
		}else{
			radarLeftNormal.sprite = monstersSprites[monsterIndex];
			radarRightNormal.sprite = monstersSprites[monsterIndex];
		}
	}

	public void SetHealthBarValue(int health)
	{
		if (CxApi.VR.IsVREnabled())
		{
			// Health runs from 0 to 100 and is scaled to the slider, so 75 gives 0.75.
			vrHealthBar.value = health / 100f;
		}else{
			normalHealthBar.value = health / 100f;
		}
	}

	public void ActivateTutorialStep(int step, bool activate){
		if (CxApi.VR.IsVREnabled()) {
			vrTutorialSteps [step].SetActive (activate);
		} else {
			normalTutorialSteps[step].SetActive (activate);
		}
	}

	public void OnGameOver()
	{
		// Once this is set, OnPauseClicked returns at once.
		isGameOver = true;

		if (CxApi.VR.IsVREnabled()) {
			vrCanvas.SetActive (false);
		} else {
			pauseButton.SetActive (false);
			normalScore.gameObject.transform.parent.gameObject.SetActive (false);
			normalHealthBar.gameObject.transform.parent.gameObject.SetActive (false);
			normalRadar.SetActive (false);
		}
	}

	public void SetGameSummaryScore(int score){
		int highScore = PlayerPrefs.GetInt ("highScore", 0);

		if (score > highScore) {
			PlayerPrefs.SetInt ("highScore", score);
			highScore = score;
		}

		summaryScore.text = score.ToString();
		summaryHighScore.text = highScore.ToString();
		StartCoroutine(ShowXpBar(score));
	}

	/// <summary>
	/// Computes the level from saved experience, shows the bar where it stands, saves the new
	/// total, then animates the gain. The buttons blocker stays active until the animation ends.
	/// </summary>
	IEnumerator ShowXpBar(int score){
		cubeZoneButtonsBlocking.SetActive (true);
		playerExperience = PlayerPrefs.GetInt ("playerExperience", 0);
		int tempExperience = playerExperience;
		int l = 1;
		// Subtracts 1×xpStep, 2×xpStep and so on until the value goes negative, which leaves minus
		// the experience still needed. With xpStep 100 and 250 XP: 150, then -50, so playerLevel
		// is 2, the target is 200 and the slider is (200 - 50) / 200 = 0.75.
		while(tempExperience >= 0){
			tempExperience -= l * ApplicationModel.xpStep;
			l++;	
		}

		playerLevel = l - 1;

		int targetLevelExperience = playerLevel * ApplicationModel.xpStep;
		float sliderValue = (float)(targetLevelExperience + tempExperience) / (float)targetLevelExperience;
		// The item at index playerLevel-1 is the one that the current level is working toward.
		if (itemsToUnlock.Length >= playerLevel && !UniversalAds.IsAdsRemoved) {
			xpBarUnlock.SetActive (true);
			itemsToUnlock [playerLevel - 1].SetActive (true);
		}
		levelText.text = playerLevel.ToString ();

		xpSlider.value = sliderValue;
		playerExperience += score;
		// The new total is saved before any animation, so leaving early loses no experience.
		PlayerPrefs.SetInt ("playerExperience", playerExperience);

		yield return new WaitForSeconds (1);

		tempExperience += score;
		float oldSliderValue = xpSlider.value;
		if (tempExperience < 0) {
			sliderValue = (float)(targetLevelExperience + tempExperience) / (float)targetLevelExperience;
			yield return StartCoroutine(AnimateXpBar(oldSliderValue, sliderValue));
		}else{
			int levelsUpCounter = 0;
			sliderValue = (float)tempExperience / (float)targetLevelExperience;
			// Removes each further level's cost. With level 2 at -50 and a score of 300, temp is
			// 250 and one pass gives -50 against 300; 300 is added back, giving one level-up and a
			// bar ending at 250/300.
			while (tempExperience > targetLevelExperience) {
				levelsUpCounter++;

				targetLevelExperience = (playerLevel + levelsUpCounter) * ApplicationModel.xpStep;
				tempExperience -= targetLevelExperience;
				sliderValue = (float)tempExperience / (float)targetLevelExperience;
			}
			if (tempExperience < 0) {
				tempExperience += targetLevelExperience;
			} else {
				levelsUpCounter ++;
			}

			if(levelsUpCounter == 0){
				levelsUpCounter = 1;
			}

			targetLevelExperience = (playerLevel + levelsUpCounter) * ApplicationModel.xpStep;
			sliderValue = (float)tempExperience / (float)targetLevelExperience;

			// Fills the bar for the first level-up, and the loop below fills one more bar for each
			// further level.
			yield return StartCoroutine(AnimateXpBar(oldSliderValue, 1f));

			// LevelUp returns true when it has shown an unlocked item, and the wait gives that
			// animation time to play.
			if (LevelUp()) {
				yield return new WaitForSeconds(4);
			}
			levelText.text = playerLevel.ToString ();
			for (int i = 1; i < levelsUpCounter; i++) {
				yield return StartCoroutine(AnimateXpBar(0f, 1f));
				if (LevelUp()) {
					yield return new WaitForSeconds(4);
				}
				levelText.text = playerLevel.ToString ();
			}
			yield return StartCoroutine(AnimateXpBar(0f, sliderValue));
		}
		cubeZoneButtonsBlocking.SetActive (false);
	}

	IEnumerator AnimateXpBar(float oldValue, float newValue){
		// Runs for about one second of scaled time, then sets the exact end value.
		for (float t = 0f; t < 1f; t += Time.deltaTime / 1f) {
			xpSlider.value = Mathf.Lerp(oldValue, newValue, t);
			yield return null;
		}
		xpSlider.value = newValue;
	}

	/// <summary>
	/// Raises playerLevel by one. The item at index playerLevel-2, the one earned, is hidden, saved
	/// in PlayerPrefs as 1 under its GameObject name and shown through the unlock animator. The
	/// next item is then shown. When the level passes the last item by exactly one, only the final
	/// unlock runs and the unlock bar is hidden. Returns whether an item was shown.
	/// </summary>
	private bool LevelUp(){
		bool newItemUnlocked = false;
		playerLevel++;
		if (itemsToUnlock.Length >= playerLevel) {
			if(!UniversalAds.IsAdsRemoved)xpBarUnlock.SetActive (true);
			if (playerLevel - 2 >= 0 && !UniversalAds.IsAdsRemoved){
				itemsToUnlock [playerLevel - 2].SetActive (false);
				PlayerPrefs.SetInt(itemsToUnlock [playerLevel - 2].name, 1);
				unlockedMonsterImage.sprite = itemsToUnlock [playerLevel - 2].GetComponent<Image>().sprite;
				unlockedMonsterAnimator.SetTrigger("Show");
				newItemUnlocked = true;
			}
			itemsToUnlock [playerLevel - 1].SetActive (true);
		} else if(itemsToUnlock.Length == playerLevel - 1){
			if (playerLevel - 2 >= 0 && !UniversalAds.IsAdsRemoved){
				itemsToUnlock [playerLevel - 2].SetActive (false);
				PlayerPrefs.SetInt(itemsToUnlock [playerLevel - 2].name, 1);
				unlockedMonsterImage.sprite = itemsToUnlock [playerLevel - 2].GetComponent<Image>().sprite;
				unlockedMonsterAnimator.SetTrigger("Show");
				newItemUnlocked = true;
			}
			xpBarUnlock.SetActive (false);
		}
		return newItemUnlocked;
	}

	public void OnPauseClicked()
	{
		if (isGameOver)return;

		AudioListener.pause = true;
		// CameraRotation on uv is optional, so it is disabled only when present.
		if(uv.gameObject.GetComponent<CameraRotation>())	
			uv.gameObject.GetComponent<CameraRotation>().enabled = false;
		// The scale in use is kept so that OnResumeClicked can restore it.
		currentTimeScale = Time.timeScale;
		Time.timeScale = 0;
		pauseMenu.SetActive (true);


	}

	public void OnSoundChanged(bool value){
		float volume = (value) ? 1 : 0;
		AudioListener.volume = volume;
		PlayerPrefs.SetInt("soundVolume", ((value) ? 1 : 0));
		soundOnImage.SetActive (value);
		soundOffImage.SetActive (!value);
	}

	public void OnMainMenuClicked()
	{
		if (CxApi.VR.IsVREnabled())
		{
			LeaveVR();
		}else{
			Application.LoadLevel("MenuScene");
		}

	}

	public void LeaveVR()
	{
		// A second Back while the warning shows does nothing; the switch is already under way.
		if (vrWarning.activeSelf || vrAndAdWarning.activeSelf)
			return;
		// The gaze crosshair is hidden before the warning or ad is shown.
		Camera.main.GetComponentInChildren<GazeCrosshair>().gameObject.SetActive(false);

		// The ad path runs only when the remote setting is the string "true" and an interstitial
		// is available.
		if (CxApi.Settings.GetVariable ("showAdOnVRExit") == "true" && UniversalAds.CanShowInterstitial (true)) {
			StartCoroutine(ShowAd ());
		} else {
			StartCoroutine(ShowVRWarning ());
		}
	}

	IEnumerator ShowVRWarning(){
		// Show warning letting the user know we are exiting VR
		vrWarning.SetActive(true);

		// Small delay before switching scenes.
		// This way we give the user time to see the warning.
		yield return new WaitForSeconds(3);

		ApplicationModel.SwitchToNormal("MenuScene");
	}

	IEnumerator ShowAd(){
		vrAndAdWarning.SetActive(true);

		// Caching starts first so that the ad can load during the three-second warning.
		CxApi.Ads.CacheAd ();

		yield return new WaitForSeconds(3);

		CxApi.Ads.ShowAd (true);

		// Polls every frame and switches scenes only after the interstitial closes.
		while (Ads.isAdInterstitialActive) {
			yield return new WaitForEndOfFrame ();
		}
		ApplicationModel.SwitchToNormal("MenuScene");

	}

	public void OnRestartClicked()
	{
		// Only the normal canvas shows a loading screen.
		if (!CxApi.VR.IsVREnabled())
			loadingScreen.SetActive(true);

		CxApi.Ads.LoadExperienceAd ("GameScene",true);
	}

	public void OnResumeClicked()
	{
		AudioListener.pause = false;
		if(uv.gameObject.GetComponent<CameraRotation>())
			uv.gameObject.GetComponent<CameraRotation> ().enabled = true;
		pauseMenu.SetActive (false);
		Time.timeScale = currentTimeScale;

	}

	void Update()
	{
		// In VR, Back leaves VR through OnMainMenuClicked; otherwise it toggles the pause menu.
		if ( CxApi.Input.GetButtonDown("Back") )
		{
			if (CxApi.VR.IsVREnabled()) {
				OnMainMenuClicked ();
			} else {
				if (pauseMenu.activeSelf) {
					OnResumeClicked ();
				} else {
					OnPauseClicked ();
				}
			}
		}
	}
}

/*
 * Lets the player pick VR or normal mode before the game scene loads. On a return visit, Start
 * restores the earlier path: it stays in VR if VR is already on, or picks normal. On a first visit
 * it uses the choice saved in PlayerPrefs. The vrClicked flag set by the mode buttons decides what
 * OnLevelClickedRoutine does: switch VR on after a loading delay or show the normal loader. Either
 * way it then loads the game scene through an experience ad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CoreX;
using System.Linq;
using UnityEngine.VR;

public class ModeSelectManager : MonoBehaviour {

    public GameObject sceneCamera;

	public GameObject levelSelect;
	public Image vrImage;
	public Image normalImage;

	public GameObject loadingScreenNormal;
	public GameObject loadingScreenVR;

	public GameObject backButton;

	public GameObject buttonsBlocking;

	public Color greyedButtonColor;
	bool isInit = false;

	bool vrClicked = false;

	/// <summary>
	/// Set when an AccelFallBackCamera exists; Update then pins the camera's yaw to 0 every frame.
	/// </summary>
	bool blockHorizontalRotation;

	void Start () {
		CxApi.Ads.PrepareExperienceAd (PrepareExperienceAdMode.VR);
		CxApi.Ads.PrepareExperienceAd (PrepareExperienceAdMode.Normal);

		Time.timeScale = 1f; //reset for return from pause
		AudioListener.pause = false;

        // Only non-VR players get an on-screen back button; in VR, Back quits the app (see
        // Update).
        if (!CxApi.VR.IsVREnabled()) {
			backButton.SetActive (true);
        }
        AccelFallBackCamera rotationScript = FindObjectOfType<AccelFallBackCamera>();
        if (rotationScript) {
            // A dead zone of 359 degrees is given to the fallback rotation script whenever one is
            // found.
            rotationScript.deadZone = 359;
            blockHorizontalRotation = true;
        }

        // True after a level has been picked once, so returning players skip the mode choice.
        if (ApplicationModel.modeSelectShown) {
            if (CxApi.VR.IsVREnabled()) { //already in vr mode
                levelSelect.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
                InputTracking.Recenter ();
                vrClicked = true;
                vrImage.gameObject.SetActive (false);
                normalImage.gameObject.SetActive (false);
            }
            else {
                OnNormalClicked ();
            }

            levelSelect.SetActive (true);
        } else {
            // Uses -1 as the default for a stored choice, so a player who never chose gets neither
            // mode preselected.
            int vrEnabled = PlayerPrefs.GetInt ("vrEnabled", -1);
            if(vrEnabled == 0) {
                OnNormalClicked ();
            }
            else if (vrEnabled == 1) {
                OnVrClicked ();
            }
        }
	}

	void Update () {
		if (CxApi.Input.GetButtonDown ("Back")) {
			if (CxApi.VR.IsVREnabled ()) {
                CxApi.QuitApp();
            } else {
				Application.LoadLevel ("MenuScene");
			}
		}
        if (blockHorizontalRotation) {
            sceneCamera.transform.eulerAngles = new Vector3(sceneCamera.transform.eulerAngles.x, 0, sceneCamera.transform.eulerAngles.z);
        }
    }

	public void OnLevelClicked() {
        StartCoroutine (OnLevelClickedRoutine ());
    }

	/// <summary>
	/// In VR mode the choice is saved only when VR still has to be switched on. The VR loader shows
	/// for 5 seconds, then the main camera is disabled and two frame ends pass before VR is
	/// enabled. One more second passes before the experience ad loads GameScene.
	/// </summary>
	IEnumerator OnLevelClickedRoutine() {
		ApplicationModel.modeSelectShown = true;
        if (vrClicked) {
			CxApi.Analytics.TrackEvent ("vr-mode");

            if (!CxApi.VR.IsVREnabled()) {
				PlayerPrefs.SetInt ("vrEnabled", 1);
				loadingScreenVR.SetActive (true);
				yield return new WaitForSeconds (5f);
				Camera.main.enabled = false;
				yield return new WaitForEndOfFrame ();
				yield return new WaitForEndOfFrame ();
				CxApi.VR.EnableVR (true);
				yield return new WaitForSeconds (1f);
			}
				
			CxApi.Ads.LoadExperienceAd ("GameScene", true);
        } else {
			PlayerPrefs.SetInt ("vrEnabled", 0);
			CxApi.Analytics.TrackEvent ("non-vr-mode");

			loadingScreenNormal.SetActive (true);
			CxApi.Ads.LoadExperienceAd ("GameScene", true);
        }
    }

	/// <summary>
	/// Restores the saved volume and starts the ad cooldown checked by interstitial logic.
	/// </summary>
	public void OnCubeExpand () {
		AudioListener.volume = PlayerPrefs.GetInt ("soundVolume", 1);
		CxApi.Ads.IssueAdCooldown ();
	}

	public void OnVrClicked() {
		ChangeButtonsColor (true);
		vrClicked = true;

		levelSelect.SetActive (true);
	}

	public void OnNormalClicked() {
		ChangeButtonsColor (false);
		vrClicked = false;

		levelSelect.SetActive (true);
	}

	public void OnBackButtonClicked() {
		Application.LoadLevel ("MenuScene");
	}

	/// <summary>
	/// Leaves the picked mode white and greys the other with greyedButtonColor.
	/// </summary>
	void ChangeButtonsColor(bool isVr) {
		if (isVr) {
			vrImage.color = Color.white;
			normalImage.color = greyedButtonColor;
		}
		else {
			normalImage.color = Color.white;
			vrImage.color = greyedButtonColor;
		}
	}
}

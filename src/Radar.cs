/*
 * Shows left or right arrows that point toward the enemy group. The arrows fade in as the camera
 * turns away from the group and stay hidden near the front.
 */
using UnityEngine;
using UnityEngine.UI;

public class Radar : MonoBehaviour {

	public GameplayManager gameplayManager;
	public GameObject sceneCamera;
	public GameObject enemies;

	public Image leftArrow;
	public Image rightArrow;
	public Image leftArrowImage;
	public Image rightArrowImage;

	float newAlpha;

	Color arrowColor;

	bool arrowRotated = false;

	/// <summary>
	/// The left arrow's colour is the base colour; only its alpha changes later.
	/// </summary>
	void Start () {
		arrowColor = leftArrow.color;
	}

	void Update () {
		newAlpha = Mathf.DeltaAngle (sceneCamera.transform.rotation.eulerAngles.y, enemies.transform.rotation.eulerAngles.y);
		// arrowRotated records which arrow is showing, so the arrows are switched only when the
		// sign of the angle changes.
		if (newAlpha < 0 && !arrowRotated) {
			leftArrow.gameObject.SetActive (true);
			rightArrow.gameObject.SetActive (false);
			arrowRotated = true;
		} else if (newAlpha > 0 && arrowRotated) {
			leftArrow.gameObject.SetActive (false);
			rightArrow.gameObject.SetActive (true);
			arrowRotated = false;
		}
		// Alpha grows with the angle: 90 degrees gives 0.53 and 180 gives about 1.06. Below 0.3,
		// about 51 degrees, or while blockRadar is set, the arrows are fully transparent.
		newAlpha = Mathf.Abs (newAlpha) * 1.5f/255;
		if (newAlpha < 0.3f || gameplayManager.blockRadar) {
			newAlpha = 0;
		}
		arrowColor.a = newAlpha;
		leftArrow.color = arrowColor;
		rightArrow.color = arrowColor;
		leftArrowImage.color = arrowColor;
		rightArrowImage.color = arrowColor;
	}
}

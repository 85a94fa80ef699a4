/*
 * Turns touches into player actions through a static event. A short one-finger tap raises Jump,
 * and a second finger touching down raises Crouch.
 */
using UnityEngine;
using System;

public class TapDetect : MonoBehaviour {

	public static event Action<GameplayManager.PlayerState> tapEvent;
	Vector2 startPosition, currentPosition;
	bool tapInProgress = false;
	float subX, subY;

	/// <summary>
	/// One finger: a touch that ends within 0.05 inch of its start on both axes is a tap, so at 400
	/// dpi a 15-pixel move (0.0375) still counts. Two or more fingers raise Crouch when either of
	/// the first two begins, and they cancel any pending tap.
	/// </summary>
	void Update () {
		if (Input.touchCount == 1) {
			if (UnityEngine.Input.GetTouch (0).phase == TouchPhase.Began) {
				startPosition = UnityEngine.Input.GetTouch (0).position;
				tapInProgress = true;
			} else if (UnityEngine.Input.GetTouch (0).phase == TouchPhase.Ended) {
				subX = Mathf.Abs((UnityEngine.Input.GetTouch (0).position.x - startPosition.x) / Screen.dpi);
				subY = Mathf.Abs((UnityEngine.Input.GetTouch (0).position.y - startPosition.y) / Screen.dpi);
				if (subX < 0.05 && subY < 0.05 && tapInProgress) {
					if (tapEvent != null)
						tapEvent (GameplayManager.PlayerState.Jump);
					tapInProgress = false;
				}

			}
		} else if (UnityEngine.Input.touchCount > 1) {
			if (UnityEngine.Input.GetTouch (0).phase == TouchPhase.Began || UnityEngine.Input.GetTouch (1).phase == TouchPhase.Began) {
				if (tapEvent != null)
					tapEvent (GameplayManager.PlayerState.Crouch);
			}
			tapInProgress = false;
		}
	}
}

using UnityEngine;

public class CameraRotation : MonoBehaviour
{
	public float degreesPerPixel = 0.2f;

	// A one-finger sideways drag turns the view; vertical drags are left to SwipeDetect.
	void Update()
	{
		if (Input.touchCount != 1 || Input.GetTouch (0).phase != TouchPhase.Moved)
			return;
		Vector2 delta = Input.GetTouch (0).deltaPosition;
		if (Mathf.Abs (delta.x) > Mathf.Abs (delta.y))
			transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y + delta.x * degreesPerPixel, transform.eulerAngles.z);
	}
}

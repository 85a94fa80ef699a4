/*
 * Turns the first touch's vertical drags into Up or Down swipe events raised through a static
 * event. LateUpdate follows the touch phases: Began records the start, Moved calls detectSwipe,
 * and Ended or Canceled reset the state. The swiped flag allows only one event per touch.
 * Horizontal-dominant drags raise nothing.
 */
using UnityEngine;

public class SwipeDetect : MonoBehaviour {

    public enum SwipeDirection
    {
        None,
        Up,
        Down,
        Left,
        Right
    }

    const float MIN_SWIPE_SPEED = 1;

    float startTime;
    Vector3 startPos;
    Vector3 currentPos;
    bool swiped;
    public float minSwipeDistH = 0.0005f, minSwipeDistV = 0.00005f, maxSwipeTime = 0.005f;
    /// <summary>
    /// Static, so every SwipeDetect instance shares the last detected direction.
    /// </summary>
    private static SwipeDirection lastSwipe;

    /// <summary>
    /// Static, so listeners subscribe once for all instances and are called with the direction of
    /// each detected swipe.
    /// </summary>
    public static event System.Action<SwipeDirection> swipeEvent;

    void Awake()
    {

    }

    void LateUpdate()
    {
        if (Input.touchCount > 0) {
            Touch touch = UnityEngine.Input.GetTouch(0);
            switch (touch.phase) {
                case TouchPhase.Began: {
                        lastSwipe = SwipeDirection.None;
                        startPos = touch.position;
                        startTime = Time.time;
                        break;
                    }
                case TouchPhase.Ended:
                case TouchPhase.Canceled: {
                        if (lastSwipe != SwipeDirection.None) {
                            lastSwipe = SwipeDirection.None;
                        }
                        swiped = false;
                        break;
                    }
                case TouchPhase.Moved: {
                        detectSwipe(touch);
                        break;
                    }
                case TouchPhase.Stationary: {
                        // After a swipe, a finger held still clears the last direction, so it
                        // lasts only briefly.
                        if (swiped && lastSwipe != SwipeDirection.None) {
                            lastSwipe = SwipeDirection.None;
                        }
                        break;
                    }
            }
        }
        else {
            if (lastSwipe != SwipeDirection.None) {
                lastSwipe = SwipeDirection.None;
            }
        }
    }

    /// <summary>
    /// Pixels divided by Screen.dpi give inches. At 400 dpi a 20-pixel vertical drag is 0.05, above
    /// the 0.04 limit, so it fires. The swiped flag is cleared only when the touch ends, which
    /// blocks a second event.
    /// </summary>
    void detectSwipe(Touch touch)
    {
        if (swiped) {
            if (lastSwipe != SwipeDirection.None) {
                lastSwipe = SwipeDirection.None;
            }
            return;
        }

        currentPos = touch.position;
        Vector2 distanceVec = currentPos - startPos;

        distanceVec.x = Mathf.Abs(distanceVec.x);
        distanceVec.y = Mathf.Abs(distanceVec.y);
        float swipeTime = Time.time - startTime;
        float swipeDist = 0;
        float speed = 0;
        // Ties count as vertical, so a perfectly diagonal drag can still raise a swipe.
        if (distanceVec.x <= distanceVec.y) { //swipe vertical
            Vector2 touchPosition = touch.position;
            swipeDist = Mathf.Abs((touchPosition.y - startPos.y) / Screen.dpi);
            speed = Mathf.Abs(touch.deltaPosition.y * (Time.deltaTime / touch.deltaTime));
            if (swipeDist > 0.04) {
                float finalDist = (currentPos.y - startPos.y) / Screen.dpi;
                if (finalDist > 0) {
                    lastSwipe = SwipeDirection.Up;
                    if (swipeEvent != null)
                        swipeEvent(SwipeDirection.Up);
                }
                else if (finalDist < 0) {
                    lastSwipe = SwipeDirection.Down;
                    if (swipeEvent != null)
                        swipeEvent(SwipeDirection.Down);
                }
                swiped = true;
            }
        }
    }
}

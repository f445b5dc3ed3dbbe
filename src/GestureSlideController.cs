/*
 * Recognises a long vertical swipe of the first touch and calls MenuButtons.Instance.Slide when no
 * panel is open. Update records where the touch began and where it ended. When slideAvailable is
 * true it tests for a downward swipe from the upper part of the screen; otherwise it tests for an
 * upward swipe from the lower part. The thresholds come from the screen height in Start, so Start
 * must run before any swipe is judged.
 */
using UnityEngine;

public class GestureSlideController : MonoBehaviour {

    public static Vector2 slideDownTouchStartPosition;
    public static Vector2 slideDownTouchEndPosition;

    public static Vector2 slideUpTouchStartPosition;
    public static Vector2 slideUpTouchEndPosition;

    public static bool slideAvailable;

    /// <summary>
    /// Used as a reset value: an end point at the top-right corner lies at or above any start
    /// point, so a stale down swipe fails the direction check.
    /// </summary>
    private static Vector2 upperRightCornerPosition = new Vector2(Screen.width, Screen.height);

    private const float ANGLE_THRESHOLD = 15;
    private static float LENGTH_THRESHOLD;
    private static float MINIMAL_SLIDE_DOWN_Y;
    private static float MINIMAL_SLIDE_UP_Y;

    void Start ()
        {
            slideAvailable = false;
        slideDownTouchEndPosition = upperRightCornerPosition;
        slideUpTouchEndPosition = Vector2.zero;
        // With a 1920-pixel-high screen, a swipe must be at least 480 px long, a down swipe must
        // start at y >= 864 and an up swipe at y <= 576; Unity touch y grows upward from the
        // bottom edge.
        LENGTH_THRESHOLD = Screen.height / 4f;

        MINIMAL_SLIDE_DOWN_Y = Screen.height * .45f;
        MINIMAL_SLIDE_UP_Y = Screen.height * .3f;
    }
	
	void Update ()
        {
            if (Input.touchCount > 0) {
                    Touch touch = Input.GetTouch (0);
                    if (slideAvailable) { 
                    if (touch.phase == TouchPhase.Began) {
                        slideDownTouchStartPosition = touch.position;
                    }

                    if (touch.phase == TouchPhase.Ended) {
                        slideDownTouchEndPosition = touch.position;
                        if (DetectProperSlideDown () && CheckIfNoPanelsActive()) {
                        MenuButtons.Instance.Slide ();
                        // Reset so the same pair of points cannot trigger Slide again.
                        slideDownTouchStartPosition = Vector2.zero;
                        slideDownTouchEndPosition = upperRightCornerPosition;
                        }
                    }
                } else {
                    if (touch.phase == TouchPhase.Began) {
                        slideUpTouchStartPosition = touch.position;
                    }

                    if (touch.phase == TouchPhase.Ended) {
                        slideUpTouchEndPosition = touch.position;
                        if (DetectProperSlideUp () && CheckIfNoPanelsActive ()) {
                            MenuButtons.Instance.Slide ();
                            slideUpTouchStartPosition = upperRightCornerPosition;
                            slideUpTouchEndPosition = Vector2.zero;
                        }
                    }
                }
            }
	}

    /// <summary>
    /// Returns false as soon as any panel reports open, because the || chain stops at the first
    /// true.
    /// </summary>
    static bool CheckIfNoPanelsActive() {
        if (FindObjectOfType<StatsManager>().IsPanelActive() ||
            MissionManager.Instance.IsPanelActive() ||
            DailyGift.Instance.IsPanelActive() ||
            AchievementsManager.Instance.IsPanelActive() ||
            MiniGames.Instance.IsPanelActive() ||
            MenuButtons.Instance.IsSettingsPanelActive())
            return false;
        return true;
    }

    static bool DetectProperSlideDown() {
        if (slideDownTouchStartPosition.y < MINIMAL_SLIDE_DOWN_Y)
            return false;

        if (Vector2.Distance (slideDownTouchStartPosition, slideDownTouchEndPosition) < LENGTH_THRESHOLD)
            return false;

        if (slideDownTouchEndPosition.y >= slideDownTouchStartPosition.y)
            return false;

        // Example: start (500,1500) and end (520,900) give a swipe about 600 px long that moves
        // down and strays about 2 degrees from straight down, so it passes.
        if (Vector2.Angle (slideDownTouchEndPosition - slideDownTouchStartPosition, Vector2.down) > ANGLE_THRESHOLD)
            return false;

        return true;
    }

    static bool DetectProperSlideUp() {
        if (slideUpTouchStartPosition.y > MINIMAL_SLIDE_UP_Y)
            return false;

        if (Vector2.Distance(slideUpTouchStartPosition, slideUpTouchEndPosition) < LENGTH_THRESHOLD)
            return false;

        if (slideUpTouchEndPosition.y <= slideUpTouchStartPosition.y)
            return false;

        if (Vector2.Angle(slideUpTouchEndPosition - slideUpTouchStartPosition, Vector2.up) > ANGLE_THRESHOLD)
            return false;

        return true;
    }
}

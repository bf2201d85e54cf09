/*
 * Polls the tap, double-tap and swipe getters of PriledexInput once per frame and shows each
 * result as true or false on its own UI Text.
 */
using UnityEngine;
using UnityEngine.UI;
public class TestUpdate : MonoBehaviour
{
    /// <summary>
    /// Every Text must be assigned, since each one is written every frame.
    /// </summary>
    public Text tapDown;
    public Text tapUp;
    public Text tap;
    public Text doubleTapDown;
    public Text doubleTapUp;
    public Text doubleTap;
    public Text swipeLeft;
    public Text swipeRight;
    public Text swipeUp;
    public Text swipeDown;

    void Update()
    {
        // DoubleTap is read before the tap getters, so a held double tap clears tap before TapOn,
        // TapOff and Tap run in the same frame.
        if (PriledexInput.DoubleTapOn)
            doubleTapDown.text = "Double Tap Down: true";
        else
            doubleTapDown.text = "Double Tap Down: false";

        if (PriledexInput.DoubleTapOff)
            doubleTapUp.text = "Double Tap Up: true";
        else
            doubleTapUp.text = "Double Tap Up: false";

        if (PriledexInput.DoubleTap)
            doubleTap.text = "Double Tap: true";
        else
            doubleTap.text = "Double Tap: false";

        if (PriledexInput.TapOn)
            tapDown.text = "Tap Down: true";
        else
            tapDown.text = "Tap Down: false";

        // TapOff runs before Tap, so a release is judged on the end point and hold time gathered
        // in earlier frames.
        if (PriledexInput.TapOff)
            tapUp.text = "Tap Up: true";
        else
            tapUp.text = "Tap Up: false";

        if (PriledexInput.Tap)
            tap.text = "Tap: true";
        else
            tap.text = "Tap: false";

        // Swipe flags set by TapOff above are read and cleared here in the same frame, so a swipe
        // shows true for one frame only, as the edge getters do.
        if (PriledexInput.SwipeLeft)
            swipeLeft.text = "Swipe Left: true";
        else
            swipeLeft.text = "Swipe Left: false";

        if (PriledexInput.SwipeRight)
            swipeRight.text = "Swipe Right: true";
        else
            swipeRight.text = "Swipe Right: false";

        if (PriledexInput.SwipeUp)
            swipeUp.text = "Swipe Up: true";
        else
            swipeUp.text = "Swipe Up: false";

        if (PriledexInput.SwipeDown)
            swipeDown.text = "Swipe Down: true";
        else
            swipeDown.text = "Swipe Down: false";
    }
}

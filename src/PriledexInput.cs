/*
 * Turns raw Unity touches into tap, double-tap, swipe and virtual-joystick state, split by the
 * pixel x in screenHorizontalDivision: touches to its right feed taps and swipes, and touches to
 * its left feed the joystick. Nothing updates on its own. Callers poll the getters each frame, and
 * reading them changes the shared static flags, so the order of reads matters. TapOn records the
 * start point, Tap tracks the latest position and hold time, and TapOff classifies the release as
 * a swipe or a plain tap. Swipe flags stay set until their getter reads them, and each edge getter
 * also raises the matching event.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PriledexInput
{

    #region Public Params 

    public static float swipeMinimumTime = .2f; //sec
    public static float swipeMinimumDistance = 80f; //px
    /// <summary>
    /// A touch exactly on this x counts for neither side, since the tap getters need x greater than
    /// it and the joystick getters need x less than it.
    /// </summary>
    public static float screenHorizontalDivision = 350;
    /// <summary>
    /// Holds the finger id of the first left-side touch found by the latest JoystickOn or
    /// JoystickOff read, or -1 when there was none; Joystick only tracks a finger while this isn't
    /// -1.
    /// </summary>
    public static int joystickTouchId = -1;
    /// <summary>
    /// Copy of that touch taken by JoystickOn; JoystickOff updates only the id, not this copy.
    /// </summary>
    public static Touch joysticTouch;

    #endregion

    #region Private Params

    /// <summary>
    /// Where the single right-side touch was when TapOn fired; TapOff measures the swipe from this
    /// point.
    /// </summary>
    static Vector2 startTouchPos;
    /// <summary>
    /// Latest position of a lone right-side touch, refreshed only by the Tap getter; if Tap isn't
    /// read while the finger moves, TapOff compares against an old point.
    /// </summary>
    static Vector2 endTouchPos;
    /// <summary>
    /// Seconds the current tap has been held. Only the Tap getter advances it, and TapOn
    /// and TapOff reset it.
    /// </summary>
    static float timer=0;
    /// <summary>
    /// Origin of the joystick, taken when JoystickOn activates and kept until the next activation.
    /// </summary>
    static Vector2 joystickPosition;
    #endregion

    #region Public Getters&Setters

    /// <summary>
    /// Offset of the joystick finger from its origin, clamped by Joystick; it keeps its last value
    /// after release.
    /// </summary>
    public static Vector2 joystickDirection;
    /// <summary>
    /// Maximum length of joystickDirection in pixels; it starts at 0, which clamps every direction
    /// to zero until a caller sets it.
    /// </summary>
    public static float joystickSensitivity;

    /// <summary>
    /// Fires when exactly one touch is anywhere on screen, ignoring the split. It shares the tap
    /// flag with TapOn, so whichever runs first claims the touch, and this one neither records a
    /// start point nor raises OnTapOn.
    /// </summary>
    public static bool FullScreenTapOn
    {
        get
        {
            List<Touch> t = new List<Touch>();   
            for (int i = 0; i < Input.touches.Length; i++)
                t.Add(Input.GetTouch(i));

            if (t.Count == 1 && !tap)
            {
                tap = true;
                return true;
            }
            else
                return false;
        }
    }

     /// <summary>
     /// Clears tap only when no touch remains anywhere, and unlike the edge getters it returns true
     /// on every frame that the screen is empty.
     /// </summary>
     public static bool FullScreenTapOff
    {
        get
        {
            if(Input.touchCount == 0)
            {
                tap = false;
                return true;
            }
            else
                return false;
        }
    }

        /// <summary>
        /// Edge getter that returns true on the first read where exactly one right-side touch
        /// exists and tap is clear; it resets the hold timer and saves the start point. Two
        /// right-side touches never start a tap.
        /// </summary>
        public static bool TapOn
    {
        get
        {
            List<Touch> t = new List<Touch>();   
            for (int i = 0; i < Input.touches.Length; i++)
                if(Input.GetTouch(i).position.x > screenHorizontalDivision)
                    t.Add(Input.GetTouch(i));

            if (t.Count == 1 && !tap)
            {
                tap = true;
                startTouchPos = t[0].position;
                timer = 0;
                OnTapOn();
                return true;
            }
            else
                return false;
        }
    }
    public static bool TapOff
    {
        get
        {
            List<Touch> t = new List<Touch>();    
            for (int i = 0; i < Input.touches.Length; i++)
                if(Input.GetTouch(i).position.x > screenHorizontalDivision)
                    t.Add(Input.GetTouch(i));
            
            // The release is seen once no right-side touch remains. Only holds longer than
            // swipeMinimumTime are tested as swipes, and shorter ones fall through as plain taps.
            if (t.Count < 1 && tap)
            {
                if(timer > swipeMinimumTime)
                {
                    // The four checks use strict comparisons, so at most one direction fires and
                    // an exact diagonal fires none. Example: start (400,300) and end (520,330)
                    // give dif (120,30); x dominates and 120 exceeds 80, so it is a right swipe.
                    Vector2 dif = (endTouchPos - startTouchPos);
                    if (dif.x > 0 && dif.x > Mathf.Abs(dif.y) && Mathf.Abs(dif.x) > swipeMinimumDistance)
                    {
                        swipeRight = true;
                        OnSwipeRight();
                    }
                    if (dif.x < 0 && Mathf.Abs(dif.x) > Mathf.Abs(dif.y) && Mathf.Abs(dif.x) > swipeMinimumDistance)
                    {
                        swipeLeft = true;
                        OnSwipeLeft();
                    }
                    if (dif.y < 0 && Mathf.Abs(dif.x) < Mathf.Abs(dif.y) && Mathf.Abs(dif.y) > swipeMinimumDistance)
                    {
                        swipeDown = true;
                        OnSwipeDown();
                    }
                    if (dif.y > 0 && Mathf.Abs(dif.x) < Mathf.Abs(dif.y) && Mathf.Abs(dif.y) > swipeMinimumDistance)
                    {
                        swipeUp = true;
                        OnSwipeUp();
                    }
                }
                timer = 0;
                tap = false;
                // A swipe suppresses the tap release. Any swipe flag still unread from an earlier
                // release does the same, so OnTapOff is skipped until that flag is read.
                if (swipeRight || swipeLeft || swipeDown || swipeUp) 
                    return false;
                OnTapOff();
                return true;
            }
            else
                return false;
        }
    }

    /// <summary>
    /// Reading this every frame during a hold is what lets TapOff detect swipes, because it
    /// refreshes endTouchPos when exactly one right-side touch exists and adds this frame's
    /// deltaTime to the timer.
    /// </summary>
    public static bool Tap
    {
        get
        {
            List<Touch> t = new List<Touch>();   
            for (int i = 0; i < Input.touches.Length; i++)
                if(Input.GetTouch(i).position.x > screenHorizontalDivision)
                    t.Add(Input.GetTouch(i));

            if (t.Count == 1)
                endTouchPos = t[0].position;

            timer += Time.deltaTime;
            return tap;
        }
        set { tap = value;}
    }

    public static bool DoubleTapOn
    {
        get
        {
            List<Touch> t = new List<Touch>();   
            for (int i = 0; i < Input.touches.Length; i++)
                if(Input.GetTouch(i).position.x > screenHorizontalDivision)
                    t.Add(Input.GetTouch(i));

            // Fires once when exactly two right-side touches are down; with a third touch it
            // doesn't fire.
            if (t.Count == 2 && !doubleTap)
            {
                OnDoubleTapOn();
                doubleTap = true;
                return true;
            }
            else
                return false;
        }
    }
    public static bool DoubleTapOff
    {
        get
        {
            List<Touch> t = new List<Touch>();   
            for (int i = 0; i < Input.touches.Length; i++)
                if(Input.GetTouch(i).position.x > screenHorizontalDivision)
                    t.Add(Input.GetTouch(i));

            // Ends as soon as fewer than two right-side touches remain, before the last finger
            // lifts.
            if (t.Count < 2 && doubleTap)
            {
                doubleTap = false;
                OnDoubleTapOff();
                return true;
            }
            else
                return false;
        }
    }
    /// <summary>
    /// While doubleTap is set, each read clears tap, so TapOff won't fire for that touch and TapOn
    /// can fire again once a single right-side touch remains.
    /// </summary>
    public static bool DoubleTap
    {
        get
        {
            if(doubleTap)
                tap=false;
            return doubleTap;
        }
        set { doubleTap = value; }
    }
    
    /// <summary>
    /// Each swipe getter returns true once and then clears its flag, so only the first reader after
    /// a swipe sees it.
    /// </summary>
    public static bool SwipeLeft
    {
        get
        {
            if (swipeLeft)
            {
                swipeLeft = false;
                return true;
            }
            else
                return false;
        }
    }
    public static bool SwipeRight
    {
        get
        {
            if (swipeRight)
            {
                swipeRight = false;
                return true;
            }
            else
                return false;
        }
    }
    public static bool SwipeUp
    {
        get
        {
            if (swipeUp)
            {
                swipeUp = false;
                return true;
            }
            else
                return false;
        }
    }
    public static bool SwipeDown
    {
        get
        {
            if (swipeDown)
            {
                swipeDown = false;
                return true;
            }
            else
                return false;
        }
    }

    /// <summary>
    /// Picks the first left-side touch in Input.touches order. It activates only while joystick is
    /// clear, storing that touch's position as the origin.
    /// </summary>
    public static bool JoystickOn
    {
        get
        {
            joystickTouchId = -1;
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.GetTouch(i).position.x < screenHorizontalDivision)
                {
                    joystickTouchId = Input.GetTouch(i).fingerId;
                    joysticTouch = Input.GetTouch(i);
                    break;
                }
                else
                    joystickTouchId = -1;
            }

            if (Input.touchCount >= 1 && !joystick && joystickTouchId!=-1)
            {
                for (int i = 0; i < Input.touches.Length; i++)
                    if (Input.GetTouch(i).fingerId == joystickTouchId)
                    {
                        joystickPosition = Input.GetTouch(i).position;
                        break;
                    }

                joystick = true;
                OnJoystickOn();
                return true;
            }
            else
                return false;
        }
    }
    /// <summary>
    /// Rescans the left side and ends the joystick once no touch remains there; it also overwrites
    /// joystickTouchId, so Joystick follows whichever left-side finger this scan found first.
    /// </summary>
    public static bool JoystickOff
    {
        get
        {
            joystickTouchId = -1;
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.GetTouch(i).position.x < screenHorizontalDivision)
                {
                    joystickTouchId = Input.GetTouch(i).fingerId;
                    break;
                }
                else
                    joystickTouchId = -1;
            }

            if (joystick && joystickTouchId==-1)
            {
                joystick = false;
                OnJoystickOff();
                return true;
            }
            else
                return false;
        }
    }
    /// <summary>
    /// Updates joystickDirection from the finger named by joystickTouchId and the origin. Example:
    /// origin (100,100) and finger (160,180) give (60,80), length 100; with sensitivity 50 it
    /// becomes (30,40). It returns the flag whether or not a finger was found.
    /// </summary>
    public static bool Joystick
    {
        get 
        {
            if(joystickTouchId!=-1)
            {
                for (int i = 0; i < Input.touches.Length; i++)
                {
                    if (Input.GetTouch(i).fingerId == joystickTouchId)
                    {
                        joystickDirection = Vector2.ClampMagnitude(Input.GetTouch(i).position - joystickPosition, joystickSensitivity);
                        break;
                    }
                }
            }
            return joystick;
        }
        set
        {
            joystick = value;
        }
    }

    /// <summary>
    /// State shared by the getters; writing it from outside skips the edge logic and the events.
    /// </summary>
    public static bool tap;
    public static bool doubleTap;
    public static bool swipeLeft;
    public static bool swipeRight;
    public static bool swipeUp;
    public static bool swipeDown;
    public static bool joystickOn;
    public static bool joystickOff;
    public static bool joystick;

    #endregion

    #region EVENTS

    /// <summary>
    /// Each event starts with an empty delegate, so the getters can raise it with no subscribers
    /// and no null check.
    /// </summary>
    public static event System.Action OnTapOn = delegate{};
    public static event System.Action OnTapOff = delegate{};
    public static event System.Action OnDoubleTapOn = delegate{};
    public static event System.Action OnDoubleTapOff = delegate{};
    public static event System.Action OnSwipeLeft = delegate{};
    public static event System.Action OnSwipeRight = delegate{};
    public static event System.Action OnSwipeUp = delegate{};
    public static event System.Action OnSwipeDown = delegate{};
    public static event System.Action OnJoystickOn = delegate{};
    public static event System.Action OnJoystickOff = delegate{};
    #endregion

}

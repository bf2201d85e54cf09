/*
 * Counts down from a start time as Update is fed frame deltas, clamping at zero and raising
 * OnTimerExpired once. It also rounds the remaining time up to whole seconds in an ObservedValue,
 * whose change notifications are forwarded as OnSecondsChanged. The timer starts paused, and Reset
 * rearms it without changing its pause state.
 */
using System;
using Extensions.ObservedValue;
using UnityEngine;
namespace Extensions.Timer
{
    public class Timer
    {
        public Timer()
        {
            IsPaused = true;
            timeInSeconds = new ObservedValue<int>(0);
            // Subscribing before Reset(0) routes any notification from that first assignment to
            // OnSecondsChanged. No outside handler can exist yet.
            timeInSeconds.OnValueChanged += NotifySecondsChanged;
            Reset(0);
        }

        public event Action OnTimerExpired;
        public event Action OnSecondsChanged;

        private float time;
        private ObservedValue<int> timeInSeconds;

        public bool IsDone { get; private set; }
        public bool IsPaused { get; private set; }
        public float Time { get { return time; } }
        public int TimeInSeconds
        {
            get { return timeInSeconds.Value; }
        }

        public void Update(float deltaTime)
        {
            if (IsPaused) return;
            AddTime(-deltaTime);
        }

        /// <summary>
        /// A positive increment adds time and a negative one subtracts it.
        /// </summary>
        public void AddTime(float timeIncrement)
        {
            // Once done, the timer does nothing until Reset, so expiry fires once.
            if (IsDone) return;
            time += timeIncrement;
            // Expiry is checked before the seconds value is updated, so OnTimerExpired handlers
            // still see the previous TimeInSeconds. For example, time 0.3 minus 0.5 gives −0.2,
            // which is clamped to 0; expiry fires, then seconds becomes CeilToInt(0) = 0.
            CheckIfClockExpired();
            // Rounding up shows 2.1 seconds as 3, so 0 appears only once time reaches 0.
            timeInSeconds.Value = Mathf.CeilToInt(time);
        }

        /// <summary>
        /// A negative start throws before any state changes. Reset(0) leaves IsDone false, so the
        /// next AddTime or unpaused Update expires at once.
        /// </summary>
        public void Reset(float startTime)
        {
            if (startTime < 0)
            {
                throw new ArgumentException("Starting time must be non-negative", "startTime");
            }
            time = startTime;
            timeInSeconds.Value = Mathf.CeilToInt(startTime);
            IsDone = false;
        }
        public void Unpause()
        {
            IsPaused = false;
        }
        public void Pause()
        {
            IsPaused = true;
        }
        private void CheckIfClockExpired()
        {
            // The clamp to zero keeps Time from going negative after overshooting on a large
            // delta.
            if (time <= 0)
            {
                time = 0;
                IsDone = true;
                if (OnTimerExpired != null)
                {
                    OnTimerExpired();
                }
            }
        }
        private void NotifySecondsChanged()
        {
            if (OnSecondsChanged != null)
            {
                OnSecondsChanged();
            }
        }
    }
}

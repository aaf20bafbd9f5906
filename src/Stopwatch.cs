/*
 * Measures time against Clock.Now, either counting up from a start point or down from a set
 * length, and reports it as evdaro.Competition.Time values. The state lives in startTime and
 * stopTime. A null startTime means reset, a set startTime with a null stopTime means running, and
 * both set means stopped. StartAt, StartCountdown, Stop, Resume and SetElapsed move between these
 * states, and Value, DisplayValue and StatusText read them back. presetTime is the reading while
 * reset and the default countdown length.
 */
using System;

internal class Stopwatch
{
    private bool isCountdown;
    private evdaro.Competition.Time countdownStart;
    private evdaro.Competition.Time presetTime;
    private evdaro.Competition.Time startTime;
    private evdaro.Competition.Time stopTime;
    /// <summary>
    /// The unit DisplayValue adds to a running countdown; it is Seconds unless set otherwise.
    /// </summary>
    private Resolutions resolution = Resolutions.Seconds;

    public Stopwatch()
    {
    }

    public bool IsCountdown
    {
        get
        {
            return isCountdown;
        }
        private set
        {
            isCountdown = value;
        }
    }

    public Resolutions Resolution
    {
        get
        {
            return resolution;
        }
        set
        {
            resolution = value;
        }
    }

    public bool IsReset
    {
        get
        {
            return startTime == null;
        }
    }

    public bool IsRunning
    {
        get
        {
            return startTime != null && stopTime == null;
        }
    }

    public bool IsStopped
    {
        get
        {
            return stopTime != null;
        }
    }

    public evdaro.Competition.Time Value
    {
        get
        {
            if (IsCountdown)
            {
                return GetCountdown();
            }

            return GetElapsed();
        }
    }

    public evdaro.Competition.Time DisplayValue
    {
        get
        {
            if (IsCountdown)
            {
                return GetCountdownDisplay();
            }

            return GetElapsed();
        }
    }

    private evdaro.Competition.Time GetElapsed()
    {
        if (IsRunning)
        {
            return Clock.Now - startTime;
        }

        if (IsStopped)
        {
            return stopTime - startTime;
        }

        // Reached only when reset, so the reading is whatever SetElapsed last stored, possibly
        // null.
        return presetTime;
    }

    private evdaro.Competition.Time GetCountdown(evdaro.Competition.Time now = null)
    {
        if (now == null)
        {
            now = Clock.Now;
        }

        if (!IsRunning && !IsStopped)
        {
            return presetTime;
        }

        evdaro.Competition.Time elapsed;

        if (IsRunning)
        {
            elapsed = now - startTime;
        }
        else if (IsStopped)
        {
            elapsed = stopTime - startTime;
        }
        else
        {
            elapsed = presetTime;
        }

        // Remaining time is the countdown length minus elapsed, floored at zero below. A 60 s
        // countdown with 20 s elapsed gives 40 s, and with 75 s elapsed gives 0 rather than -15 s.
        elapsed = countdownStart - elapsed;

        if (elapsed.Value < 0)
        {
            elapsed.Value = 0;
        }

        return elapsed;
    }

    private evdaro.Competition.Time GetCountdownDisplay(evdaro.Competition.Time now = null)
    {
        if (now == null)
        {
            now = Clock.Now;
        }

        evdaro.Competition.Time remaining = GetCountdown(now);

        // One unit of Resolution is added only once the start instant has passed and while time
        // remains. With Seconds, 39.4 s remaining shows as 40.4 s. At 0 nothing is added, so the
        // display reads 0 exactly when the countdown ends.
        if (startTime != null && startTime < now)
        {
            if (remaining.Value > 0)
            {
                evdaro.Competition.Time sum;

                switch (Resolution)
                {
                    case Resolutions.Hours:
                        sum = evdaro.Competition.Time.FromSeconds(3600);
                        break;
                    case Resolutions.Minutes:
                        sum = evdaro.Competition.Time.FromSeconds(60);
                        break;
                    case Resolutions.Seconds:
                        sum = evdaro.Competition.Time.FromSeconds(1);
                        break;
                    default:
                        // An unlisted Resolution value throws only here, on the path that needs
                        // the unit.
                        throw new ArgumentOutOfRangeException();
                }

                remaining += sum;
            }
        }

        return remaining;
    }

    public virtual void StartAt(evdaro.Competition.Time time = null)
    {
        IsCountdown = false;

        // Backdating the start by time makes elapsed begin at that value: StartAt(5 s) at
        // Clock.Now 100 s sets startTime to 95 s, so at 102 s GetElapsed gives 7 s.
        evdaro.Competition.Time start = Clock.Now;
        if (time != null)
        {
            start -= time;
        }

        startTime = start;
        stopTime = null;
    }

    public virtual void StartCountdown(evdaro.Competition.Time time = null)
    {
        IsCountdown = true;

        if (time == null)
        {
            time = presetTime;
        }

        // With no argument the length comes from presetTime, which SetElapsed sets.
        countdownStart = time;
        startTime = Clock.Now;
        stopTime = null;
    }

    public virtual void SetElapsed(evdaro.Competition.Time time = null)
    {
        // Clearing both timestamps returns to the reset state, where GetElapsed and GetCountdown
        // both return this preset.
        presetTime = time;
        startTime = null;
        stopTime = null;
    }

    public virtual void Stop(evdaro.Competition.Time time = null)
    {
        if (IsRunning)
        {
            // Stopping while reset or already stopped changes nothing, so the first stop instant
            // is kept.
            stopTime = Clock.Now;
        }
    }

    public virtual void Resume(evdaro.Competition.Time time = null)
    {
        if (IsStopped)
        {
            // Shifting startTime forward by the paused interval keeps the elapsed total. Started
            // at 10 s, stopped at 30 s and resumed at 50 s gives startTime 30 s, so elapsed
            // continues from 20 s.
            startTime = Clock.Now - (stopTime - startTime);
            stopTime = null;
        }
    }

    public string StatusText
    {
        get
        {
            // The checks run in this order and the first match picks the resource string.
            if (IsReset)
            {
                return StringResources.Get(10609);
            }

            if (IsStopped)
            {
                return StringResources.Get(10617);
            }

            if (IsRunning)
            {
                return StringResources.Get(10630);
            }

            if (IsCountdown)
            {
                return StringResources.Get(10638);
            }

            return StringResources.Get(10652);
        }
    }

    public enum Resolutions
    {
        Hours = 0,
        Minutes = 1,
        Seconds = 2
    }
}

/*
 * Counts down whole seconds from a starting value while UpdateTime is called each frame, stopping
 * at zero and holding still while paused.
 */
using UnityEngine;

public class TrackTimeForMode : IGovernObjects
{
    protected bool bPaused = false;
    protected int nStartSeconds;
    protected int nSeconds = 90;
    protected float fSecondTimer = 1;

    public TrackTimeForMode(int nInitialTime)
    {
        nSeconds = nInitialTime;
        nStartSeconds = nInitialTime;
        bPaused = false;
    }

    public int CurrentTime
    {
        get { return nSeconds; }
    }

    public void UpdateTime()
    {
        if (!bPaused)
        {
            fSecondTimer -= Time.deltaTime;

            if (fSecondTimer <= 0)
            {
                // Adding one instead of resetting keeps the overshoot, so -0.02 becomes 0.98 and
                // the seconds stay in step with real time.
                fSecondTimer++;
                nSeconds = Mathf.Max(nSeconds - 1, 0);
            }
        }
    }

    public void Pause()
    {
        bPaused = true;
    }

    public void UnPause()
    {
        bPaused = false;
    }

    public void ResetTimer()
    {
        // Only the seconds are restored; the sub-second timer and the pause flag keep their
        // values.
        nSeconds = nStartSeconds;
    }
}

/*
 * Runs a timed punching-bag session in the same way as the jump-rope level, with the punching-bag
 * duration and step counter in their place. The constructor activates the punch game, hides the
 * jog and jump roots, and registers the countdown and bag component. Each fixed step checks for
 * time out, ticks the clock, logs interval data and shows the remaining time.
 */
using UnityEngine;

public class PunchingLevelManager : LevelManager, IRecordTime
{
    private TrackTimeForMode theTimeTracker;
    private PunchingBag mPunchingBagGame;

    public PunchingLevelManager(Game theGame) : base(theGame)
    {
        Cam.DoFade(Color.black, 1f, 0f, 0.5f, true);

        GameObject theMiniGames = GameObject.Find("MiniGames");

        GameObject thePunchingBag =
            theMiniGames.transform.FindChild("PunchRoot/PunchGame").gameObject;

        // The PunchGame object is switched on directly before its root is activated.
        thePunchingBag.SetActiveRecursively(true);

        theMiniGames.transform.FindChild("JogRoot").gameObject.SetActiveRecursively(false);
        theMiniGames.transform.FindChild("JumpRoot").gameObject.SetActiveRecursively(false);
        theMiniGames.transform.FindChild("PunchRoot").gameObject.SetActiveRecursively(true);

        mPunchingBagGame = thePunchingBag.GetComponent<PunchingBag>();

        theTimeTracker = new TrackTimeForMode(Settings.Instance.GetTimeDurationForPunching);

        SetupTimeForGojiData(Settings.Instance.GetTimeDurationForPunching);

        theObjectsInLevel.Add(theTimeTracker);
        theObjectsInLevel.Add(mPunchingBagGame);

        LevelManager.Event_PauseGame();
    }

    public override void FixedUpdate()
    {
        // This is tested before the clock ticks, so wrap-up follows one step after zero and
        // repeats while the time stays at or below it.
        if (theTimeTracker.CurrentTime <= 0)
        {
            GuiListener.Instance.ToWrapUpScreen();
        }

        base.FixedUpdate();
        theTimeTracker.UpdateTime();
        AddEntryForTime();
        GuiListener.Instance.TimeChange(string.Format("{0}:{1:00}", theTimeTracker.CurrentTime / 60, theTimeTracker.CurrentTime % 60));

        GojiInput.Instance.FixedUpdate();
    }

    /// <summary>
    /// An empty override, so the base OnGUI is not run for this level.
    /// </summary>
    public override void OnGUI()
    {
    }

    public void AddEntryForTime()
    {
        if (theTimeTracker.CurrentTime % nTimeDifference == 0 && nLastTime != theTimeTracker.CurrentTime)
        {
            // This is the elapsed time at the start of the interval just ended: with nStartTime
            // 60, nTimeDifference 10 and a clock of 50, |50 − 60| − 10 gives 0.
            int nCurrentTime = Mathf.Abs(theTimeTracker.CurrentTime - nStartTime) - nTimeDifference;
            int nCurrentSteps = Mathf.Abs(Stats.Instance.nStepsTotalMiniPunchingBag - nLastStepCount);

            theGojiRecordedData.Add(new GojiData(nCurrentTime, nCurrentSteps));

            // These are saved so the next entry measures only the punches made after this mark.
            nLastTime = theTimeTracker.CurrentTime;
            nLastStepCount = Stats.Instance.nStepsTotalMiniPunchingBag;
        }

    }
}

/*
 * Runs a timed jump-rope session. The constructor shows only the jump-rope part of the MiniGames
 * scene and creates a countdown from the jump-rope duration setting. It registers that countdown
 * with the game component in the level object list. Each fixed step checks for time out, advances
 * the countdown, records a step count at each interval and sends an m:ss label to the GUI.
 */
using UnityEngine;

public class JumpRopeLevelManager : LevelManager, IRecordTime
{
    private TrackTimeForMode theTimeTracker;
    private JumpRope mJumpRopeGame;

    public JumpRopeLevelManager(Game theGame) : base(theGame)
    {
        Cam.DoFade(Color.black, 1f, 0f, 0.5f, true);

        GameObject theMiniGames = GameObject.Find("MiniGames");

        GameObject theJumpGame =
            theMiniGames.transform.FindChild("JumpRoot/JumpGame").gameObject;

        // Only JumpRoot is left active, so the jog and punch games stay hidden while jumping.
        theMiniGames.transform.FindChild("JogRoot").gameObject.SetActiveRecursively(false);
        theMiniGames.transform.FindChild("PunchRoot").gameObject.SetActiveRecursively(false);
        theMiniGames.transform.FindChild("JumpRoot").gameObject.SetActiveRecursively(true);

        mJumpRopeGame = theJumpGame.GetComponent<JumpRope>();

        theTimeTracker = new TrackTimeForMode(Settings.Instance.GetTimeDurationForJumpRope);

        SetupTimeForGojiData(Settings.Instance.GetTimeDurationForJumpRope);

        theObjectsInLevel.Add(theTimeTracker);
        theObjectsInLevel.Add(mJumpRopeGame);

        LevelManager.Event_PauseGame();
    }

    public override void FixedUpdate()
    {
        // This runs before UpdateTime, so wrap-up is asked for on the step after the clock reaches
        // zero, and again on every step while it stays there.
        if (theTimeTracker.CurrentTime <= 0)
        {
            GuiListener.Instance.ToWrapUpScreen();
        }

        base.FixedUpdate();
        theTimeTracker.UpdateTime();
        AddEntryForTime();
        // Integer minutes and zero-padded seconds: a CurrentTime of 125 gives "2:05".
        GuiListener.Instance.TimeChange(string.Format("{0}:{1:00}", theTimeTracker.CurrentTime / 60, theTimeTracker.CurrentTime % 60));

        GojiInput.Instance.FixedUpdate();
    }

    public void AddEntryForTime()
    {
        // The nLastTime test stops a second entry while the clock sits on the same interval mark
        // for several steps.
        if (theTimeTracker.CurrentTime % nTimeDifference == 0 && nLastTime != theTimeTracker.CurrentTime)
        {
            int nCurrentTime = Mathf.Abs(theTimeTracker.CurrentTime - nStartTime) - nTimeDifference;
            // Steps taken since the previous entry, not the running total.
            int nCurrentSteps = Mathf.Abs(Stats.Instance.nStepsTotalMiniJumprope - nLastStepCount);

            theGojiRecordedData.Add(new GojiData(nCurrentTime, nCurrentSteps));

            nLastTime = theTimeTracker.CurrentTime;
            nLastStepCount = Stats.Instance.nStepsTotalMiniJumprope;
        }

    }
}

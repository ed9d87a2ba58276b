/*
 * Runs the jogging mini game: it shows only the jog part of the MiniGames hierarchy, times it with
 * a tracker, and records treadmill steps per interval in the same way as the boxing level. At zero
 * time, FixedUpdate opens the wrap-up screen.
 */
using UnityEngine;

public class JoggingLevelManager : LevelManager, IRecordTime
{
	private	Jogging 			mJogGame;
	private TrackTimeForMode		theTimeTracker;
	
	public JoggingLevelManager(Game theGame) : base (theGame)
	{
		Cam.DoFade(Color.black, 1.0f, 0.0f, 0.5f, true);
		
		GameObject obMiniGames	= GameObject.Find("MiniGames");
		GameObject obJogGame	= obMiniGames.transform.FindChild("JogRoot/JogGame").gameObject;
		
		// The jump and punch games share the MiniGames root, so they are switched off here.
		obMiniGames.transform.FindChild("JumpRoot").gameObject.SetActiveRecursively(false);
		obMiniGames.transform.FindChild("PunchRoot").gameObject.SetActiveRecursively(false);
		
		mJogGame		= obJogGame.GetComponent<Jogging>();
		
		theTimeTracker = new TrackTimeForMode(Settings.Instance.GetTimeDurationForJogging);
		
		SetupTimeForGojiData( Settings.Instance.GetTimeDurationForJogging);
		
		theObjectsInLevel.Add(theTimeTracker);
		theObjectsInLevel.Add(mJogGame);
		
		// The level starts paused.
		LevelManager.Event_PauseGame();
	}	
	
	public override void FixedUpdate()
	{
		// The check runs before the timer advances, so the wrap-up screen is requested on every
		// fixed frame while the time is at or below zero.
		if ( theTimeTracker.CurrentTime <= 0)
		{
			GuiListener.Instance.ToWrapUpScreen();
		}
		
		base.FixedUpdate();
		
		theTimeTracker.UpdateTime();
		UpdateTimerDisplay();
		
		AddEntryForTime();
		

		GojiInput.Instance.FixedUpdate();
	}
	
	private void UpdateTimerDisplay()
	{
		GuiListener.Instance.TimeChange( string.Format("{0}:{1:00}", theTimeTracker.CurrentTime / 60, theTimeTracker.CurrentTime % 60) );
	}
	
	public void AddEntryForTime()
	{
		if (theTimeTracker.CurrentTime % nTimeDifference == 0 && nLastTime != theTimeTracker.CurrentTime)
		{
			// Elapsed time is measured from nStartTime minus one interval, so each entry covers
			// the interval that just ended.
			int time = Mathf.Abs(theTimeTracker.CurrentTime - nStartTime) - nTimeDifference;
			int steps = Mathf.Abs(Stats.Instance.nStepsTotalMiniTreadmill - nLastStepCount);
			theGojiRecordedData.Add(new GojiData(time, steps));
			
			nLastTime = theTimeTracker.CurrentTime;
			nLastStepCount = Stats.Instance.nStepsTotalMiniTreadmill;
		}
	}
}

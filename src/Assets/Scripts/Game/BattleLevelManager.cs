/*
 * Runs a boxing match between the player and an AI boxer as a state machine driven by a round
 * timer. Update waits in Intro for any button, then GameStart starts the round clock. FixedUpdate
 * advances theTimeTracker, records steps per interval and, at zero, moves InGame to RoundOver()
 * (state Fade) or a finished break to GameNextRound() (Fade again). RoundOverCallback and
 * GameNextRoundCallback each swap in a fresh tracker, for the break or for the next round, and
 * update the copy held in theObjectsInLevel. The device's step event feeds the fighting step count
 * that AddEntryForTime samples.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleLevelManager : LevelManager, IRecordTime
{
	public enum eMatchEnum : int
	{
		Intro,
		InGame,
		RoundOver,
		MatchOver,
		Fade
	}
	public	TrackTimeForMode	theTimeTracker;
	
	private BattleLevelManager.eMatchEnum	eMatchState;
	
	/// <summary>
	/// List field of ISlowable entries.
	/// </summary>
	List<ISlowable>theSlowBoxers;
		
	public BattleLevelManager(Game theGame) : base(theGame)
	{
		myTestPlayer  	= CharacterModel.Instance.LoadPlayerPrefab(true, false);
		myAI			= Stats.Instance.LoadBoxer();
		
		myTestPlayer.myOpponent		= myAI;
		myAI.myOpponent				= myTestPlayer;
		
		// Input is bound to the player before the match so it can drive that boxer.
		GojiInput.Instance.Start( myTestPlayer );
		
		theTimeTracker = new TrackTimeForMode(Settings.Instance.GetTimeDurationForBoxingRound);
		// The clock stays paused through the Intro until GameStart unpauses it.
		theTimeTracker.Pause();
		
		SetupTimeForGojiData(Settings.Instance.GetTimeDurationForBoxingRound);
		
		theObjectsInLevel.Add(myTestPlayer);
		theObjectsInLevel.Add(myAI);
		
		theObjectsInLevel.Add(theTimeTracker);
		
		theObjectsInLevel.Add(TutorialManager.Instance);
		
		if (DeviceManager.Instance.GetBGDevice() != null)
		{
			// DoEvtStep is static, so removing it before adding keeps one subscription when a new
			// manager is built and stops steps being counted twice.
			DeviceManager.Instance.GetBGDevice().EvtStep		-= new BGDevice.FloatDelegate( 	DoEvtStep );
			DeviceManager.Instance.GetBGDevice().EvtStep		+= new BGDevice.FloatDelegate(	DoEvtStep );
		}
		else
		{
			Debug.LogError("FITMAN IS NULL");
		}
		
		SetupMatch();
		DoBannerLogic();
		
		// eMatchState starts at Intro, the enum default, so at this point the match is started by
		// Update on a button press.
		if (eMatchState == eMatchEnum.InGame)
		{
			GameStart();
		}
	}
	
	public Player				myTestPlayer
	{
		get;
		private set;
	}
	
	public AIBoxer				myAI
	{
		get;
		private set;
	}
	
	public int					nRoundNumber
	{
		get;
		private set;
	}
	
	void DoBannerLogic()
	{
		GameObject obHangingBanner = GameObject.Find("HangingBanner");
		if (obHangingBanner != null)
		{
			string hangingbannerImage = "Textures/Characters/Banner/";
			if (Stats.Instance.GetOpponent() == eOpponent.Shadow)
			{
				obHangingBanner.SetActiveRecursively(false);
			}
			else
			{
				obHangingBanner.SetActiveRecursively(true);
				// The texture path is the opponent enum name followed by "Banner" under the banner
				// folder; the Shadow opponent gets the banner hidden instead.
				hangingbannerImage += Stats.Instance.GetOpponent().ToString() + "Banner";
				
				Transform hangingBannerMain = obHangingBanner.transform.FindChild("HangingBannerMain");
				// Setting the texture on sharedMaterial changes it for every renderer using that
				// material.
				hangingBannerMain.renderer.sharedMaterial.SetTexture("_MainTex", ResourceCache.Load(hangingbannerImage) as Texture2D);
			}
		}
	}
	
	public override void Update()
	{
		if ( eMatchState == eMatchEnum.Intro && GojiInput.GetAnyButtonDown())
		{
			GameStart();
		}
		
		base.Update();
		
		GojiInput.Instance.Update();
	}
	
	public void MatchIsOver()
	{
		// In MatchOver neither branch of FixedUpdate fires and RoundOver() does nothing, so the
		// match stops advancing.
		eMatchState = eMatchEnum.MatchOver;
	}
	
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		
		GojiInput.Instance.FixedUpdate();
		
		theTimeTracker.UpdateTime();
		AddEntryForTime();
		
		// Shows whole seconds as minutes:seconds, e.g. 95 becomes "1:35".
		GuiListener.Instance.TimeChange( string.Format("{0}:{1:00}", theTimeTracker.CurrentTime / 60, theTimeTracker.CurrentTime % 60) );
		
		if ( theTimeTracker.CurrentTime <= 0)
		{
			if (eMatchState == eMatchEnum.InGame)
			{
				RoundOver();
			}
			else if (eMatchState == eMatchEnum.RoundOver)
			{
				GameNextRound();
			}
		}
	}

	public override void OnGUI()
	{
		base.OnGUI();
		
		GojiInput.Instance.OnGUI();
	}
	
	public Player GetPlayer()
	{
		return myTestPlayer;
	}
	
	public AIBoxer GetAIBoxer()
	{
		return myAI;
	}
	
	public void SetupMatch()
	{
		nRoundNumber	= 1;
	}
	
	public void GameStart()
	{
		eMatchState = eMatchEnum.InGame;
		theTimeTracker.UnPause();
		myAI.Start();
		myTestPlayer.Start();
		
		Sound.PlayOneShot(Sound.eSoundID.eBell);
		
		Cam.StopCuts(true);
		Cam.GotoCam("Normal", 0, iTween.EaseType.easeInOutSine);
		GuiListener.Instance.EndCutSceneGUI();
	}
	
	public void RoundOver()
	{
		// The round ends unless both boxers are knocked out at once.
		if (!myAI.GetStateActive(BoxerState.KnockedOut) || !myTestPlayer.GetStateActive(BoxerState.KnockedOut))
		{
			if (eMatchState != eMatchEnum.MatchOver)
			{
				nRoundNumber ++;
				GuiListener.Instance.RoundOver(nRoundNumber);
				eMatchState = eMatchEnum.Fade;
				myAI.RoundOver();
				myTestPlayer.RoundOver();
				// Input stays paused until GameNextRoundCallback unpauses it.
				GojiInput.Instance.Pause();
				Sound.PlayOneShot(Sound.eSoundID.eBell);
				// Passing 0 as the remaining count makes PlayBellSound ring once more, so the bell
				// sounds twice in all.
				CoroutineMaster.RegisterCoroutine(PlayBellSound, 0, 0.25f);
			}
		}
	}
	
	public static void PlayBellSound(object numMoreTimesToPlay)
	{
		int val = (int)numMoreTimesToPlay;
		Sound.PlayOneShot(Sound.eSoundID.eBell);
		
		// Each call rings once and reschedules with one fewer, so a starting count of 2 gives
		// three bells.
		if(val > 0)
		{
			CoroutineMaster.RegisterCoroutine(PlayBellSound, val - 1, 0.2f);
		}
	}
	
	public void RoundOverCallback()
	{
		eMatchState = eMatchEnum.RoundOver;
		// The new tracker times the break; when it reaches zero, FixedUpdate sees RoundOver and
		// calls GameNextRound.
		theTimeTracker = new TrackTimeForMode(Settings.Instance.GetTimeDurationBetweenBoxingRounds);
		SetTimeBackInListOfObject(theTimeTracker);
		
		Cam.PlayCam("CutSceneRoundOver", true);
	}
	
	public void GameNextRound()
	{
		eMatchState = eMatchEnum.Fade;
		Cam.DoFadeWithCallback(Color.black, 0, new Cam.EmptyEvent(GameNextRoundCallback));
	}
	
	public eMatchEnum GetMatchState()
	{
		return eMatchState;
	}
	
	private void GameNextRoundCallback()
	{
		eMatchState = eMatchEnum.InGame;
		Game.Instance.GetLevelManager.UnPauseGame();
		Cam.StopCuts(true);
		Cam.GotoCam("Normal", 0, iTween.EaseType.easeInOutSine);
		theTimeTracker = new TrackTimeForMode(Settings.Instance.GetTimeDurationForBoxingRound);
		SetTimeBackInListOfObject(theTimeTracker);
		GuiListener.Instance.EndCutSceneGUI();
		GuiListener.Instance.BackToHUD();
		
		myTestPlayer.ResumeFightAfterRound();
		myAI.ResumeFightAfterRound();
		
		GojiInput.Instance.UnPause();
	}
	
	private void PlayThemeSong(AIBoxer theBoxer)
	{
		Sound.eSoundID id = Sound.eSoundID.eMusic;
		// Matching is on the exact runtime type; any other boxer falls back to the generic music.
		if(theBoxer.GetType() == typeof(Broose))
		{
			id = Sound.eSoundID.eBrooseThemeMusic;
		}
		else if(theBoxer.GetType() == typeof(Bomber))
		{
			id = Sound.eSoundID.eBillThemeMusic;
		}
		else if(theBoxer.GetType() == typeof(Butcher))
		{
			id = Sound.eSoundID.ePeteThemeMusic;
		}
		else if(theBoxer.GetType() == typeof(Martin))
		{
			id = Sound.eSoundID.eMartinThemeMusic;
		}
		else if(theBoxer.GetType() == typeof(Higgins))
		{
			id = Sound.eSoundID.eHiggensThemeMusic;
		}
		else if(theBoxer.GetType() == typeof(Lenny))
		{
			id = Sound.eSoundID.eLennyThemeMusic;
		}
		
		// Stopping the same id first keeps a looping theme from playing twice.
		Sound.StopGenericSoundLoop(id);
		Sound.PlaySound(id, true, Sound.eChannels.eMusic);
	}
	
	public void PlayThemeSong()
	{
		PlayThemeSong(myAI);
	}
	
	static void DoEvtStep( float magnitude )
	{
		Stats.Instance.nStepsTotalFighting ++;
		Debug.Log("Step: " + Stats.Instance.nStepsTotalFighting);
	}
	
	public void AddEntryForTime()
	{
		// The nLastTime check keeps one entry per interval, since several fixed frames can see the
		// same whole second.
		if (theTimeTracker.CurrentTime % nTimeDifference == 0 && nLastTime != theTimeTracker.CurrentTime)
		{
			// With nStartTime 180 and nTimeDifference 10, the entry at 170 gets time |170-180|-10
			// = 0, marking the start of that interval.
			int time = Mathf.Abs(theTimeTracker.CurrentTime - nStartTime) - nTimeDifference;
			
			// Steps are the change in the fighting step total since the last entry.
			int steps = Mathf.Abs(Stats.Instance.nStepsTotalFighting - nLastStepCount);
			theGojiRecordedData.Add(new GojiData(time, steps));
			
			nLastTime = theTimeTracker.CurrentTime;
			nLastStepCount = Stats.Instance.nStepsTotalFighting;
		}
	}
	
	private void SetTimeBackInListOfObject(TrackTimeForMode theTime)
	{
		for(int i = 0 ; i < theObjectsInLevel.Count; i++)
		{
			
			// Only exact TrackTimeForMode entries are replaced, so base updates tick the current
			// tracker rather than the old one.
			if(theObjectsInLevel[i].GetType() == typeof(TrackTimeForMode))
			{
				theObjectsInLevel[i] = theTime ;
			}
		}
	}
}

/*
 * Fight tests set a match up through Fight, which writes championship mode, rank, opponent and
 * round length and picks the boxing scene for the rank. It then checks that the intro holds while
 * the device is off, reconnects, and presses 4 to start. Tests then drive the match with presses,
 * taps and simulated time, and check state, forms, texts, stats and saved counters. Some call
 * boxer or animation methods directly.
 */
using System;
using UnityEngine;
using Xunit;
using static TestGame;

public class FightTests
{
	public FightTests() { Start(); }

	static BattleLevelManager Battle { get { return Game.Instance.GetBattleLevelManager; } }

	// The battle scene as it stands; a Goji button press starts the bout.
	static void Fight(eOpponent eOpponent, eRank eRank, int nRoundSeconds = 90, int nChampionshipIndex = -1)
	{
		// Any index of 0 or above turns championship mode on; the default -1 is an exhibition.
		Settings.Instance.GetChampionshipModeStatus = nChampionshipIndex >= 0;
		PlayerPrefs.SetInt("StatsRank", (int)eRank);
		PlayerPrefs.SetInt("StatsOpponentIndex", nChampionshipIndex);
		Settings.Instance.GetTimeDurationForBoxingRound = nRoundSeconds;
		Stats.Instance.SetExhibitionOpponent = new Championship.AIBoxer(eOpponent, eRank);
		// Local and Regional get their own scenes; every other rank loads the national one.
		EngineHost.LoadScene(eRank == eRank.Local ? Game.SceneLevels.sBoxingLocal : eRank == eRank.Regional ? Game.SceneLevels.sBoxingRegional : Game.SceneLevels.sBoxingNational);
		// With the device disconnected, the match must still be in Intro after a second; only the
		// reconnect at intensity 2 and button 4 start it.
		BGDevice.Disconnect();
		EngineHost.Seconds(1f);
		Assert.Equal(BattleLevelManager.eMatchEnum.Intro, Battle.GetMatchState());
		BGDevice.Connect();
		BGDevice.SetIntensity(2);
		Press(4);
		Assert.Equal(BattleLevelManager.eMatchEnum.InGame, Battle.GetMatchState());
		Assert.IsType<GuiFormHUD>(Form);
	}

	static void Press(params int[] theButtons) { TestGame.Press(0.1f, 0.1f, theButtons); }

	/// <summary>
	/// Alternates buttons 1 and 3 for at most 400 turns until the wrap-up, waiting instead while
	/// the opponent is knocked out; returns whether a count over him ever showed.
	/// </summary>
	static bool PunchUntilWrapUp()
	{
		bool bCounted = false;
		for (int i = 0; i < 400 && !(Form is GuiFormWrapUp); i++)
		{
			if (Battle.GetAIBoxer().GetStateActive(BoxerState.KnockedOut)) EngineHost.Seconds(0.5f);
			else Press(i % 2 == 0 ? 1 : 3);
			bCounted |= Form is GuiFormCounter && Text("KnockDownEnemy") != "";
		}
		return bCounted;
	}

	[Fact]
	public void PunchesKnockTheOpponentDownAndTheWinIsSaved()
	{
		Fight(eOpponent.ButcherPete, eRank.Local);
		Assert.True(PunchUntilWrapUp());
		Assert.True(Stats.Instance.GetEndofMatchDataForPlayer().nPunchHit > 0);
		Assert.StartsWith("Won by", Text("StatsPlayer"));
		Assert.True(Stats.Instance.DidPlayWinTheMatch(false));
		Assert.True(Stats.Instance.GetEndofMatchDataForAI().nKnockDown > 0);
		Assert.Equal(1, Saved("TotalMaleWins"));
		Assert.Equal(1, Saved("LocalWins"));
	}

	[Fact]
	public void ChampionshipWinLeadsToTheTower()
	{
		// With index 0, a win opens the tower and the rank stays National; index 1 in the next
		// test leads to the title screen and rank Win.
		Fight(eOpponent.LennyTheLifter, eRank.National, 90, 0);
		Assert.Equal("LennyTheLifter(Clone)", Battle.GetAIBoxer().myBoxer.name);
		PunchUntilWrapUp();
		Assert.True(Stats.Instance.DidPlayWinTheMatch(false));
		Press(3);
		Assert.IsType<GuiFormTower>(Form);
		Assert.Equal(eRank.National, Stats.Instance.GetRank());
	}

	[Fact]
	public void TitleWinLeadsThroughTheTowerToTheNextFight()
	{
		Fight(eOpponent.ButcherPete, eRank.National, 90, 1);
		PunchUntilWrapUp();
		Press(3);
		Assert.IsType<GuiFormChampWin>(Form);
		Assert.Equal(eRank.Win, Stats.Instance.GetRank());
		EngineHost.Seconds(1f);
		Tap("Continue");
		Assert.IsType<GuiFormTower>(Form);
		Tap("Start", 2f);
		// Starting from the tower loads a battle scene in its intro, where a device step already
		// counts toward fighting steps.
		Assert.StartsWith("Battle", Application.loadedLevelName);
		Assert.Equal(BattleLevelManager.eMatchEnum.Intro, Battle.GetMatchState());
		int nSteps = Stats.Instance.nStepsTotalFighting;
		BGDevice.Step();
		Assert.Equal(nSteps + 1, Stats.Instance.nStepsTotalFighting);
	}

	[Fact]
	public void IdlePlayerIsKnockedDownCountedOutAndTheLossIsSaved()
	{
		Fight(eOpponent.BrickwallBrooser, eRank.Local);
		bool bCounted = false;
		// Stays idle for up to 75 s; the player's count text is matched as it stands.
		for (int i = 0; i < 150 && !(Form is GuiFormWrapUp); i++)
		{
			EngineHost.Seconds(0.5f);
			bCounted |= Form is GuiFormCounter && Text("KnockDownPlayer") == ". ";
		}
		Assert.True(bCounted);
		// Expected even though the player lost: the opponent won by KO.
		Assert.Equal("Won by KO", Text("StatsPlayer"));
		Assert.False(Stats.Instance.DidPlayWinTheMatch(true));
		Assert.True(Stats.Instance.GetEndofMatchDataForPlayer().GetKnockedOut);
		Assert.Equal(1, Saved("TotalMaleLosses"));
		Assert.Equal(1, Saved("TimesKnockedOut"));
	}

	[Fact]
	public void ThreeRoundsWithCornersBetweenEndInADecision()
	{
		// Rounds last 30 s. Fight's press, three 1 s waits and 19 s leave about 8 s on the clock,
		// hence "0:0"; 10 s more passes the end of the round.
		Fight(eOpponent.Shadow, eRank.Regional, 30);
		BGDevice.Disconnect();
		EngineHost.Seconds(1f);
		// With the device off, the on-screen punch buttons are tapped instead, and each tap must
		// land one hit.
		EngineHost.Tap(GameObject.Find("RightHighPunch"));
		EngineHost.Seconds(1f);
		EngineHost.Tap(GameObject.Find("LeftHighPunch"));
		EngineHost.Seconds(1f);
		Assert.Equal(2, Stats.Instance.GetEndofMatchDataForPlayer().nPunchHit);
		EngineHost.Seconds(19f);
		Assert.StartsWith("0:0", Text("TimeCount"));
		EngineHost.Seconds(10f);
		Assert.IsType<GuiFormCorners>(Form);
		Assert.Equal("2", Text("Number"));
		// Skipping the corner starts round 2 at once; without a skip, round 3 still starts within
		// 6 s of the corner.
		EngineHost.Tap(GameObject.Find("SkipButton"));
		EngineHost.Seconds(1f);
		Assert.IsType<GuiFormHUD>(Form);
		Assert.Equal("Round 2", Text("Round"));
		EngineHost.Seconds(31f);
		Assert.IsType<GuiFormCorners>(Form);
		EngineHost.Seconds(6f);
		Assert.Equal("Round 3", Text("Round"));
		EngineHost.Seconds(31f);
		Assert.IsType<GuiFormWrapUp>(Form);
		Assert.Equal("Won by decision", Text("StatsPlayer"));
		Assert.Equal(1, Saved("RegionalWins"));
	}

	[Fact]
	public void TutorialAdvancesStepByStepOnTheInputsItAsksFor()
	{
		Fight(eOpponent.Shadow, eRank.Local);
		// Parallel arrays: theInputs[i] is the press expected to move the tutorial past
		// theSteps[i], e.g. 2 passes the dodge step, and 1 and 3 together pass power punch prep.
		Type[] theSteps = { typeof(TutorialDodge), typeof(TutorialPunch), typeof(TutorialHealthBar), typeof(TutorialStaminiaBar),
			typeof(TutorialPowerPunchPrep), typeof(TutorialActivatePowerPunch), typeof(TutorialPowerRetaliate) };
		int[][] theInputs = { new[] { 2 }, new[] { 1 }, new[] { 3 }, new[] { 3 }, new[] { 1, 3 }, new[] { 3 }, new[] { 2, 4 } };
		EngineHost.Seconds(1f);
		Press(1);
		Assert.IsType<TutorialDodge>(TutorialManager.Instance.CurrentState);
		for (int i = 0; i < theSteps.Length; i++)
		{
			EngineHost.Seconds(2f);
			Assert.IsType(theSteps[i], TutorialManager.Instance.CurrentState);
			Assert.Equal(TutorialManager.Instance.CurrentState.TutorialMessage, Text("TutorialMessage"));
			Press(theInputs[i]);
		}
		EngineHost.Seconds(6f);
		Assert.IsType<TutorialPowerRecovery>(TutorialManager.Instance.CurrentState);
		// The recovery step leaves the player knocked out and in recovery at once; pressing 1 and
		// 3 must bring him back to Ready.
		Assert.Equal(BoxerState.KnockedOut | BoxerState.InRecovery, Battle.GetPlayer().BoxerControlState);
		Press(1, 3);
		EngineHost.Seconds(4f);
		Assert.IsType<TutorialLast>(TutorialManager.Instance.CurrentState);
		Assert.Equal(BoxerState.Ready, Battle.GetPlayer().BoxerControlState);
		for (int i = 0; i < 200 && !(Form is GuiFormWrapUp); i++)
		{
			Press(i % 2 == 0 ? 1 : 3);
			EngineHost.Seconds(0.3f);
		}
		Assert.Equal("Won by KO", Text("StatsPlayer"));
	}

	[Theory]
	[InlineData(eOpponent.BrickwallBrooser)]
	[InlineData(eOpponent.BomberBill)]
	[InlineData(eOpponent.HeaveAwayHiggins)]
	[InlineData(eOpponent.MinorLeagueMartin)]
	[InlineData(eOpponent.LennyTheLifter)]
	[InlineData(eOpponent.ButcherPete)]
	public void EachOpponentFightsOnItsOwnPrefab(eOpponent eOpponent)
	{
		Fight(eOpponent, eRank.National);
		Assert.Equal(eOpponent.ToString() + "(Clone)", Battle.GetAIBoxer().myBoxer.name);
		// Waits up to 20 s for the opponent to land a hit.
		for (int i = 0; i < 40 && Battle.GetPlayer().Health == 100; i++)
		{
			EngineHost.Seconds(0.5f);
		}
		Assert.True(Battle.GetPlayer().Health < 100);
		Assert.True(Stats.Instance.GetEndofMatchDataForAI().nPunchHit > 0);
	}

	/// <summary>
	/// Every hit comes from the player with the same clip and the value 10, so only location and
	/// punch type vary.
	/// </summary>
	static AIPunch Hit(BlockBitmask theLocation, AttackSoundType theType = AttackSoundType.Medium)
	{
		return new AIPunch(Battle.GetPlayer(), Boxer.JabHighLeft, theLocation, 10f) { PunchType = theType };
	}

	// A punch on the side that the boxer blocks with the other hand goes half through.
	[Theory]
	[InlineData(eOpponent.MinorLeagueMartin, BlockBitmask.BlockUp, BlockBitmask.BlockDown, 96f)]
	[InlineData(eOpponent.ButcherPete, BlockBitmask.BlockUp, BlockBitmask.BlockDown, 93.75f)]
	[InlineData(eOpponent.HeaveAwayHiggins, BlockBitmask.BlockDown, BlockBitmask.BlockUp, 97.5f)]
	public void PartlyBlockedHitsDealHalfTheirDamage(eOpponent eOpponent, BlockBitmask theBlocked, BlockBitmask theHit, float fHealth)
	{
		Fight(eOpponent, eRank.Local);
		AIBoxer theAI = Battle.GetAIBoxer();
		// The AI is told an attack starts at theBlocked height on the left; the hit then lands at
		// the other height on that side. Expected health differs by opponent and is compared to 3
		// decimals.
		theAI.OpponentStartingAttack(theBlocked | BlockBitmask.BlockLeft);
		Assert.Equal(PunchResult.HalfBlock, theAI.RecieveAttack(Hit(theHit | BlockBitmask.BlockLeft)));
		Assert.Equal(fHealth, theAI.Health, 3);
	}

	[Fact]
	public void BrooseOpensTheNextRoundWithoutASpecialHeDidNotEarn()
	{
		Fight(eOpponent.BrickwallBrooser, eRank.Local);
		AIBoxer theBroose = Battle.GetAIBoxer();
		// Ends the round and resumes it at once; 0.1 s later the current punch must not use the
		// Special clip.
		theBroose.RoundOver();
		theBroose.ResumeFightAfterRound();
		EngineHost.Seconds(0.1f);
		Assert.NotEqual(Boxer.Special, theBroose.GetCurrentPunch().myClip);
	}

	// Three head hits, the last a heavy one, open Higgins' body; once he has closed it, one head hit doesn't open it again.
	[Fact]
	public void HigginsOpensHisBodyOnlyAfterThreeNewHeadHits()
	{
		Fight(eOpponent.HeaveAwayHiggins, eRank.Local);
		AIBoxer theHiggins = Battle.GetAIBoxer();
		// Three left head hits, the last one heavy, must make him suggest his body side.
		for (int i = 0; i < 3; i++) theHiggins.RecieveAttack(Hit(BlockBitmask.BlockUp | BlockBitmask.BlockLeft, i == 2 ? AttackSoundType.Heavy : AttackSoundType.Medium));
		Assert.Equal(BlockBitmask.BlockDown | BlockBitmask.BlockLeft, theHiggins.GetSuggestedUpDownDirection(BlockBitmask.BlockLeft));
		// Runs up to 300 frames until he closes his body again; a single head hit then lands fully
		// and leaves it closed.
		for (int i = 0; i < 300 && theHiggins.GetSuggestedUpDownDirection(BlockBitmask.BlockLeft) != (BlockBitmask.BlockUp | BlockBitmask.BlockLeft); i++) EngineHost.Frame();
		Assert.Equal(PunchResult.Hit, theHiggins.RecieveAttack(Hit(BlockBitmask.BlockUp | BlockBitmask.BlockLeft)));
		Assert.Equal(BlockBitmask.BlockUp | BlockBitmask.BlockLeft, theHiggins.GetSuggestedUpDownDirection(BlockBitmask.BlockLeft));
	}

	[Fact]
	public void PausedBoxersStandStillUntilUnpaused()
	{
		Fight(eOpponent.BrickwallBrooser, eRank.Local);
		LevelManager.Event_PauseGame();
		// The AI's clock must stand still through 10 s of pause with no damage to the player, then
		// advance more than 0.9 s in the 1 s after unpausing.
		float fTime = Battle.GetAIBoxer().THE_TIME;
		EngineHost.Seconds(10f);
		Assert.Equal(fTime, Battle.GetAIBoxer().THE_TIME);
		Assert.Equal(100, Battle.GetPlayer().Health);
		LevelManager.Event_UnPauseGame();
		EngineHost.Seconds(1f);
		Assert.True(Battle.GetAIBoxer().THE_TIME > fTime + 0.9f);
	}

	[Fact]
	public void QueuedCrossFadesWaitTheirDelayAndFollowSwapsAndClears()
	{
		GameObject theBoxer = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Boxers/Brisco"));
		AnimationController theController = new AnimationController(theBoxer.animation);
		theController.SetSpeed("JabLowLeft", 2f);
		Assert.Equal(0.4f, theController.GetClipTimeFromSpeed("JabLowLeft"), 3);
		theController.CrossFadeQueued("Idle", 0.5f, 0.1f);
		theController.CrossFadeQueued("DodgeLeft", 0.3f, 0.1f);
		// Idle is queued and can be swapped for IdleSlow; Knockdown is not queued, so its swap
		// fails.
		Assert.True(theController.SwapOutAnim("Idle", "IdleSlow"));
		Assert.False(theController.SwapOutAnim("Knockdown", "GetUp"));
		theController.Pause(null);
		// The controller is made with new, so the test calls its Update after each frame itself.
		for (int i = 0; i < 30; i++) { EngineHost.Frame(); theController.Update(); }
		// While paused, 30 frames must not reach DodgeLeft.
		Assert.False(theController.GetClipHolder("DodgeLeft").IsPlaying());
		theController.UnPause(null);
		for (int i = 0; i < 20; i++) { EngineHost.Frame(); theController.Update(); }
		Assert.True(theController.GetClipHolder("DodgeLeft").IsPlaying());
		// After 20 unpaused frames DodgeLeft plays, and the swapped-in IdleSlow is no longer
		// playing.
		Assert.False(theController.GetClipHolder("IdleSlow").IsPlaying());
		theController.ClearAnimQueue();
		for (int i = 0; i < 20; i++) { EngineHost.Frame(); theController.Update(); }
		Assert.False(theController.GetClipHolder("IdleSlow").IsPlaying());
	}
}

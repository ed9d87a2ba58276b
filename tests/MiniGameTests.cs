/*
 * xUnit tests that play the training mini-games with a simulated device. The device is connected
 * and given an intensity before the game starts, and a left press dismisses the cut scene. Play
 * then reads the RythmGame's note transforms and presses the matching button, either on the device
 * or on screen. Results are checked through HUD text objects, the Stats singleton, the wrap-up
 * form and stats read back from the save. Play and Until step EngineHost.Frame whenever they have
 * nothing to press, so their Time.time deadlines can pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class MiniGameTests
{
	public MiniGameTests() { Start(); }

	/// <summary>
	/// int.Parse throws when the object is missing, because Text then returns null.
	/// </summary>
	static int Count(string sName) { return int.Parse(Text(sName)); }

	/// <summary>
	/// A device press held for 0.06 seconds, followed by 0.02 seconds after release. Button 1 is
	/// left and 3 is right.
	/// </summary>
	static void Press(int nButton) { TestGame.Press(0.06f, 0.02f, nButton); }

	/// <summary>
	/// Uses the on-screen punch buttons instead of the device: 1 maps to LeftHighPunch, any other
	/// value to RightHighPunch. The jump-rope test turns these on from the pause form.
	/// </summary>
	static void TapOnScreen(int nButton) { EngineHost.Tap(GameObject.Find(nButton == 1 ? "LeftHighPunch" : "RightHighPunch"), 0.06f); }

	/// <summary>
	/// Stops when Done is true or when fSeconds of game time have passed. It asserts nothing, so
	/// callers must check the outcome themselves.
	/// </summary>
	static void Until(Func<bool> Done, float fSeconds) { for (float fEnd = Time.time + fSeconds; Time.time < fEnd && !Done(); ) EngineHost.Frame(); }

	/// <summary>
	/// Converts an m:ss HUD time to seconds, e.g. "1:15" gives 1*60 + 15 = 75.
	/// </summary>
	static int Seconds(string sTime) { return int.Parse(sTime.Split(':')[0]) * 60 + int.Parse(sTime.Split(':')[1]); }

	/// <summary>
	/// Null while no mini-game is running, as before the cut scene is dismissed.
	/// </summary>
	static RythmGame Rythm { get { return UnityEngine.Object.FindObjectsOfType(typeof(RythmGame)).FirstOrDefault() as RythmGame; } }

	// Plays as the player sees the notes: presses a note's button (1 left, 3 right; a star note either) when it
	// reaches the hit mark, or, off time, as soon as it shows. Returns each pressed note's kind and the streak after it.
	static List<string> Play(float fSeconds, bool bOnTime, Action<int> Push, Func<List<string>, bool> Done = null)
	{
		// Each entry is the note name's tenth character followed by the streak read right after
		// the press.
		List<string> thePlayed = new List<string>();
		// The loop ends at the deadline, when the wrap-up form is current, or once Done accepts
		// the list so far.
		for (float fEnd = Time.time + fSeconds; Time.time < fEnd && !(Form is GuiFormWrapUp) && (Done == null || !Done(thePlayed)); )
		{
			RythmGame r = Rythm;
			float fHit = r ? r.transform.Find("PtHit").position.x : 0f;
			// The target is the nearest RythmNote child without DestroyMe whose x lies beyond fHit
			// - 1. Notes more than one unit past the hit mark are ignored.
			Transform theNote = r ? r.transform.Cast<Transform>().Where(t => t.name.StartsWith("RythmNote") && !t.GetComponent<DestroyMe>() && t.position.x > fHit - 1f).OrderBy(t => t.position.x).FirstOrDefault() : null;
			float fToHit = theNote ? theNote.position.x - fHit : 0f;
			// On time means pressing once the note is under 0.3 units from the mark, or just past
			// it. Off time means pressing while it is still over 3 units away. Otherwise one frame
			// passes.
			if (theNote && (bOnTime ? fToHit < 0.3f : fToHit > 3f))
			{
				// Index 9 is the first character after the nine-letter "RythmNote". 'R' selects
				// button 3, and any other kind, the star included, selects button 1.
				Push(theNote.name[9] == 'R' ? 3 : 1);
				thePlayed.Add(theNote.name[9] + "" + r.GetStreak());
			}
			else EngineHost.Frame();
		}
		return thePlayed;
	}

	static void StartWithAButton(Game.eScene eGame)
	{
		// Two seconds after the load, the warehouse scene shows the cut scene and no RythmGame
		// exists yet. One left press starts the game, and the current scene must be the one
		// requested.
		EngineHost.Seconds(2f);
		Assert.Equal("MiniGamesWarehouse", Application.loadedLevelName);
		Assert.True(Shown("Form_CutScene"));
		Assert.Null(Rythm);
		Press(1);
		Assert.NotNull(Rythm);
		Assert.Equal(eGame, Game.Instance.GetCurrentScene);
	}

	static void TrainingFromTheMainMenu(Game.eScene eGame)
	{
		MainMenu();
		BGDevice.Connect();
		BGDevice.SetIntensity(2);
		Game.Instance.LoadLevel(eGame);
		StartWithAButton(eGame);
	}

	[Fact]
	public void JoggingBuildsStreaksToTheStarNoteEarnsRecoveryAndLeadsOnToJumpRope()
	{
		TrainingFromTheMainMenu(Game.eScene.Jogging);
		Assert.True(Shown("Form_Jog"));
		List<string> thePlayed = Play(28f, true, Press);
		int nStar = thePlayed.FindIndex(s => s[0] == 'S');
		// Played on time, the streak counts from 1 to 9. The tenth note, at index 9, is the star,
		// and its entry shows streak 0.
		Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" }, thePlayed.Take(10).Select(s => s.Substring(1)));
		Assert.Equal(9, nStar);
		Assert.Equal("Perfect!", Text("TextGood"));
		int nDistance = Count("DistanceCount");
		// After 28 seconds there must be at least 20 distance and one Recovery star, and Star0
		// must be active.
		Assert.True(nDistance >= 20);
		Assert.True(Stats.Instance.GetStarValue(eStar.Recovery) >= 1);
		Assert.True(GameObject.Find("StarContainer/Star0").active);
		// Keeps playing until the clock reads 0:00. The jog form is still up at that moment, and
		// the wrap-up replaces it within two frames.
		Play(30f, true, Press, p => Text("TimeCount") == "0:00");
		Assert.True(Shown("Form_Jog"));
		EngineHost.Frames(2);
		Assert.True(Shown("Form_WrapUp"));
		float fDistance = Stats.Instance.fCurrentMiniDistCount;
		// The distance is shown in miles, as the raw count times 0.001 with two decimals: 1234
		// gives "1.23 mi". The saved JogDistance must match it to three places.
		Assert.Equal("Distance:\n" + string.Format("{0:0.00}", fDistance * .001f) + " mi", Text("StatsPlayer"));
		Assert.Equal(fDistance, Saved("JogDistance"), 3);
		EngineHost.Seconds(1f);
		// Quitting the jog wrap-up moves on to jump rope, which opens with its own cut scene.
		Tap("Btn_Quit");
		Assert.NotNull(Game.Instance.GetJumpRopeLevelManager);
		Assert.True(Shown("Form_CutScene"));
		Press(1);
		Assert.True(Shown("Form_Rope"));
		EngineHost.Seconds(2f);
		Assert.True(Count("JumpCount") > 0);
	}

	[Fact]
	public void JumpRopeFromTheTrainingMenuPlaysWithTheOnScreenButtonsTurnedOnInPause()
	{
		MainMenu();
		Tap("Run");
		Tap("JumpRope");
		BGDevice.Connect();
		BGDevice.SetIntensity(2);
		StartWithAButton(Game.eScene.Jumping);
		Assert.True(Shown("Form_Rope"));
		Play(6f, true, Press);
		// The on-screen punch buttons are absent until the pause form's ArrowRight option is set
		// and play resumes.
		Assert.Null(GameObject.Find("LeftHighPunch"));
		Tap("Pause");
		Tap("ArrowRight");
		Tap("Btn_Resume");
		int nJumps = Count("JumpCount");
		List<string> thePlayed = Play(20f, true, TapOnScreen);
		Assert.True(thePlayed.Count >= 8);
		// Every entry except a star note must show a nonzero first streak digit, so none of the
		// on-screen taps missed.
		Assert.True(thePlayed.All(s => s[1] != '0' || s[0] == 'S'));
		Assert.True(Count("JumpCount") > nJumps + 20);
		Play(30f, true, TapOnScreen);
		Assert.True(Shown("Form_WrapUp"));
		int nEnd = Stats.Instance.nCurrentMiniJumpCount;
		Assert.True(Stats.Instance.GetStarValue(eStar.Retaliate) >= 1);
		// The wrap-up text, the Stats count and the saved Jumps value must all agree.
		Assert.Equal("Jumps:\n" + nEnd, Text("StatsPlayer"));
		Assert.Equal(nEnd, Saved("Jumps"));
		EngineHost.Seconds(1f);
		// Jump rope entered from the training menu returns to the main menu scene on quit.
		Tap("Btn_Quit");
		EngineHost.Seconds(2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Shown("Form_MainMenu"));
	}

	[Fact]
	public void PunchingBagCountsTheStarPunchAndTheWrapUpSavesTheHudCount()
	{
		TrainingFromTheMainMenu(Game.eScene.Punching);
		Assert.True(Shown("Form_PunchingBag"));
		int nBefore = 0;
		// nBefore is updated before each press, so at the end it holds the count from just before
		// the star press. Done stops the loop right after the first star note.
		List<string> thePlayed = Play(30f, true, n => { nBefore = Count("PunchCount"); Press(n); }, p => p.Count > 0 && p.Last()[0] == 'S');
		EngineHost.Seconds(2f);
		Assert.Equal('S', thePlayed.Last()[0]);
		// The star punch adds 12 to the HUD count: 40 before gives 52.
		Assert.Equal(nBefore + 12, Count("PunchCount"));
		Assert.True(Stats.Instance.GetStarValue(eStar.Punch) >= 1);
		// Waits up to 40 seconds of game time for the round to end by itself.
		Until(() => Shown("Form_WrapUp"), 40f);
		Assert.True(Shown("Form_WrapUp"));
		// Reads the number that follows the "Punches:" line in the wrap-up text.
		int nPunches = int.Parse(Text("StatsPlayer").Substring("Punches:\n".Length));
		Assert.Equal(nBefore + 12, nPunches);
		Assert.Equal(nPunches, Saved("BagPunches"));
	}

	[Fact]
	public void OffTimeOrWrongButtonMissesAndResetsTheStreak_PauseStopsTheClock_SkipEnds()
	{
		TrainingFromTheMainMenu(Game.eScene.Jogging);
		// A streak of 3 is built, then one press made far too early shows Oops! and clears the
		// streak.
		Play(10f, true, Press, p => p.Count == 3);
		Assert.Equal(3, Rythm.GetStreak());
		Play(5f, false, Press, p => p.Count == 1);
		Assert.Equal("Oops!", Text("TextBad"));
		Assert.Equal(0, Rythm.GetStreak());
		Play(10f, true, Press, p => p.Count == 2);
		Assert.Equal(2, Rythm.GetStreak());
		// Presses the other button: 1 becomes 3 and 3 becomes 1, so a star note, normally pressed
		// with 1, gets 3.
		Play(10f, true, n => Press(n == 1 ? 3 : 1), p => p.Count == 1);
		Assert.Equal("Wrong Button!", Text("TextBad"));
		Assert.Equal(0, Rythm.GetStreak());
		int nTime = Seconds(Text("TimeCount"));
		Tap("Pause");
		Assert.True(Shown("Form_Pause"));
		EngineHost.Seconds(5f);
		Tap("Btn_Resume");
		Assert.True(Shown("Form_Jog"));
		// Five seconds in the pause form may take at most two seconds off the clock.
		Assert.InRange(nTime - Seconds(Text("TimeCount")), 0, 2);
		EngineHost.Seconds(1f);
		Tap("Btn_SkipHUD");
		Assert.True(Shown("Form_WrapUp"));
	}

	[Fact]
	public void EndlessRunTakesTheTimeSetInTheRunSetup()
	{
		MainMenu();
		Tap("Run");
		Tap("EndlessRun");
		// One step right from the 45-second default gives 75 seconds, shown as 1:15. The wrap-up
		// must not be up at 70 seconds but must be up by 76.
		Tap("TimeRight");
		Tap("Start");
		BGDevice.Connect();
		BGDevice.SetIntensity(1);
		StartWithAButton(Game.eScene.Jogging);
		Assert.Equal("1:15", Text("TimeCount"));
		EngineHost.Seconds(70f);
		Assert.False(Shown("Form_WrapUp"));
		EngineHost.Seconds(6f);
		Assert.True(Shown("Form_WrapUp"));
	}
}

/*
 * xUnit tests for career stats. SaveFight drives Stats through one short match: two punches
 * thrown, one hit, a knockout when the player wins, then a save and both resets. Tests restart on
 * the same prefs and read the totals back from the main menu, character select, tower and stats
 * forms, or from Stats directly. Ranks, opponents, trophies, stars and knockdown wins are checked
 * this way.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class StatsTests
{
	public StatsTests() { Start(); }

	/// <summary>
	/// Waits three seconds on the main menu, longer than Boot does in the settings tests.
	/// </summary>
	static void Boot() { Restart(); MainMenu(3f); }

	/// <summary>
	/// Counts which of Star0 to Star2 exist under the game's StarHolder/Stars, giving 0 to 3.
	/// </summary>
	static int Stars(string sGame) { return Enumerable.Range(0, 3).Count(i => GameObject.Find(sGame + "/StarHolder/Stars/Star" + i) != null); }

	// What the fight and the wrap-up call: GuiFormKO marks the knockout, GuiFormWrapUp judges, saves and resets.
	static void SaveFight(bool bPlayerWins)
	{
		Stats theStats = Stats.Instance;
		theStats.SetPunchThrown(typeof(Player));
		theStats.SetPunchThrown(typeof(Player));
		// The hit's type is Broose when the player wins and Player when not. A knockout is
		// recorded only for a win.
		theStats.SetPunchHit(bPlayerWins ? typeof(Broose) : typeof(Player));
		if (bPlayerWins)
		{
			theStats.GetEndofRoundDataForAI().GotKnockedOut();
			theStats.GetEndofMatchDataForAI().GotKnockedOut();
		}
		Assert.Equal(bPlayerWins, theStats.DidPlayWinTheMatch(false));
		// Saving comes before the resets, so the next SaveFight starts from zero match and round
		// counts.
		theStats.SaveEndOfMatchData();
		theStats.ResetRoundData();
		theStats.ResetData();
	}

	[Fact]
	public void SavedFightsShowOnMainMenuCharacterSelectAndTower()
	{
		Boot();
		SaveFight(true);
		SaveFight(false);

		Boot();
		// After one win and one loss: the local counter shows 1, character select shows one win
		// and one loss, and the tower shows match 2 against Brickwall Brooser.
		Assert.Equal("1", Text("WinsLocal"));
		Assert.Equal("0", Text("WinsRegional"));
		Tap("Start");
		Assert.Equal("WINS: 1", Text("WinsText"));
		Assert.Equal("LOSSES: 1", Text("LossesText"));
		Tap("Start");
		Assert.Equal("1", Text("NumWins"));
		Assert.Equal("1", Text("NumLosses"));
		Assert.Equal("Brickwall Brooser", Text("CurrentEnemy"));
		Assert.Equal("2", Text("MatchNumber"));
		Open(new GuiFormStats(Gm, Gm.GuiForm));
		string[] sShown = UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Select(t => ((TextMesh)t).text).ToArray();
		// Two fights with two punches thrown each give 4, plus one knockout.
		Assert.Contains("Punches Thrown: 4", sShown);
		Assert.Contains("Knockouts: 1", sShown);
	}

	[Fact]
	public void GenderIsKeptAfterRestartAndCountsItsOwnFights()
	{
		Boot();
		Tap("Start");
		Tap("FemalePlayer");
		SaveFight(true);

		Boot();
		Assert.Equal(CharacterModel.eGender.Female, CharacterModel.Instance.GetGender());
		// The female player is named Charlotte. Wins are counted per gender, so switching to male
		// shows 0.
		Assert.Equal("Charlotte", CharacterModel.Instance.GetNameOfPlayer());
		Tap("Start");
		Assert.Equal("WINS: 1", Text("WinsText"));
		Tap("MalePlayer");
		Assert.Equal("WINS: 0", Text("WinsText"));
	}

	[Fact]
	public void ChampionshipsClimbFromLocalToRegionalToNationalToWin()
	{
		Boot();
		// The rank before each of nine wins: three Local, two Regional, two National, then two
		// Win.
		eRank[] theRanks = { eRank.Local, eRank.Local, eRank.Local, eRank.Regional, eRank.Regional, eRank.National, eRank.National, eRank.Win, eRank.Win };
		foreach (eRank theRank in theRanks)
		{
			Assert.Equal(theRank, Stats.Instance.GetRank());
			SaveFight(true);
		}
		Assert.Equal(eRank.Win, Stats.Instance.CareerRank);
		// At rank Win the opponent is Lenny the Lifter, and a loss does not change it.
		Assert.Equal(eOpponent.LennyTheLifter, Stats.Instance.GetOpponent());
		SaveFight(false);
		Assert.Equal(eOpponent.LennyTheLifter, Stats.Instance.GetOpponent());

		Boot();
		// After the restart the counters read 3, 2 and 4, the national trophy is shown, and the
		// tower reads National Match.
		Assert.Equal("3", Text("WinsLocal"));
		Assert.Equal("2", Text("WinsRegional"));
		Assert.Equal("4", Text("WinsNational"));
		Assert.NotNull(GameObject.Find("TrophyNational"));
		// Assigned directly, without Open's wait, so the tower's texts are read straight away.
		Gm.GuiForm = new GuiFormTower(Gm, Gm.GuiForm);
		Assert.Equal("Lenny the Lifter", Text("CurrentEnemy"));
		Assert.Equal("National\nMatch", Text("CurrentRank"));
	}

	[Fact]
	public void FirstChampionshipWonUnlocksOnlyTheLocalTrophy()
	{
		Boot();
		Assert.Null(GameObject.Find("TrophyLocal"));
		// Three local wins complete the first championship, and after a restart only TrophyLocal
		// appears.
		for (int i = 0; i < 3; ++i) SaveFight(true);
		Boot();
		Assert.NotNull(GameObject.Find("TrophyLocal"));
		Assert.Null(GameObject.Find("TrophyRegional"));
	}

	[Fact]
	public void ExhibitionWinCountsAtItsRankButLeavesTheChampionship()
	{
		Boot();
		// In exhibition mode, LevelRight moves to the regional rank, and the BtnEnemy(Clone) that
		// Find returns picks Heave Away Higgins.
		Settings.Instance.GetChampionshipModeStatus = false;
		Open(new GuiFormSetup(Gm, Gm.GuiForm));
		Tap("LevelRight");
		Tap("BtnEnemy(Clone)");
		Assert.Equal("Heave Away Higgins", Text("CurrentEnemy"));
		Assert.Equal(eOpponent.HeaveAwayHiggins, Stats.Instance.GetOpponent());
		Assert.Equal(eRank.Regional, Stats.Instance.GetRank());
		SaveFight(true);

		// Back in championship mode the rank and opponent are still Local and Shadow, while the
		// exhibition win is counted in RegionalCount.
		Settings.Instance.GetChampionshipModeStatus = true;
		Assert.Equal(eRank.Local, Stats.Instance.GetRank());
		Assert.Equal(eOpponent.Shadow, Stats.Instance.GetOpponent());
		Assert.Equal(1, Stats.Instance.RegionalCount);
	}

	[Fact]
	public void ClearingDataBringsCountsBackToZero()
	{
		Boot();
		SaveFight(true);
		Stats.Instance.SetStarLevel(eStar.Punch, 2);
		Boot();
		Assert.Equal("1", Text("WinsLocal"));
		CharacterModel.Instance.SetGender(CharacterModel.eGender.Female);
		CharacterModel.Instance.SaveCharacterModelSettings();
		// Gender, round time and music are changed before clearing, so the reset shows: male, 90
		// seconds and music on all come back.
		Settings.Instance.GetTimeDurationForBoxingRound = 300;
		Tap("Options");
		Tap("MusicBtn");
		Tap("ClearBtn");
		Tap("YesBtn");
		Assert.Equal(CharacterModel.eGender.Male, CharacterModel.Instance.GetGender());
		Assert.Equal(90, Settings.Instance.GetTimeDurationForBoxingRound);
		Assert.True(Settings.Instance.GetMusic);
		Tap("BackBtn");
		// Wins and stars are zero again, and the tower is back at Shadow.
		Assert.Equal("0", Text("WinsLocal"));
		Assert.Equal(0, Stats.Instance.GetStarValue(eStar.Punch));
		Tap("Start");
		Tap("Start");
		Assert.Equal("0", Text("NumWins"));
		Assert.Equal("Shadow", Text("CurrentEnemy"));
	}

	[Fact]
	public void StarsEarnedAreSpentInAFightAndRestoredForTheNext()
	{
		Boot();
		Stats.Instance.SetStarLevel(eStar.Punch, 3);
		Stats.Instance.SetStarLevel(eStar.Recovery, 1);
		// Spending lowers the current value from 3 to 1, and ResetStarDataToEarnedValues restores
		// it to the earned 3.
		Stats.Instance.DecrementStarValue(eStar.Punch);
		Stats.Instance.DecrementStarValue(eStar.Punch);
		Assert.Equal(1, Stats.Instance.GetStarValue(eStar.Punch));
		Stats.Instance.ResetStarDataToEarnedValues();
		Assert.Equal(3, Stats.Instance.GetStarValue(eStar.Punch));

		Boot();
		// After a restart the earned 3 Punch and 1 Recovery stars total 4, and Recovery shows
		// under Jog in the fight setup.
		Assert.Equal(4, Stats.Instance.TotalStarsCollected());
		Open(new GuiFormFightSetup(Gm, Gm.GuiForm));
		Assert.Equal(3, Stars("Punch"));
		Assert.Equal(1, Stars("Jog"));
		Assert.Equal(0, Stars("Jump"));
		Stats.Instance.SetStarLevel(eStar.Punch, 0);
		Assert.Equal(0, Stats.Instance.GetStarValue(eStar.Punch));
	}

	[Fact]
	public void ThirdKnockdownInARoundWinsEvenAfterTheRoundIsReset()
	{
		Boot();
		Stats theStats = Stats.Instance;
		// 35 player hits and three Broose knockdowns in one round. The third knockdown must give
		// the win even though the round data is reset before asking.
		for (int i = 0; i < 35; ++i) theStats.SetPunchHit(typeof(Player));
		for (int i = 0; i < 3; ++i) theStats.SetKnockdown(typeof(Broose));
		Assert.Equal(3, theStats.GetEndofRoundDataForAI().nKnockDown);
		theStats.ResetRoundData();
		Assert.True(theStats.DidPlayWinTheMatch(false));
		theStats.ResetData();
		// One knockdown in each of two rounds, plus 25 hits, does not win.
		theStats.SetKnockdown(typeof(Broose));
		theStats.ResetRoundData();
		theStats.SetKnockdown(typeof(Broose));
		for (int i = 0; i < 25; ++i) theStats.SetPunchHit(typeof(Player));
		Assert.False(theStats.DidPlayWinTheMatch(false));
	}
}

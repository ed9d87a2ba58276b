using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StatsTests
{
	static bool bHooked;

	static void Boot(string sPrefs)
	{
		if (!bHooked) { EngineHost.SceneLoaded += s => { Game g = Game.Instance; }; bHooked = true; }
		EngineHost.Reset();
		EngineHost.PrefsFolder = sPrefs;
		Stats.Instance = null;
		CharacterModel.Instance = null;
		EngineHost.LoadScene("MainMenu");
		EngineHost.Seconds(3f);
	}

	static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "fc-data-b-" + Guid.NewGuid()); }

	static GuiManager Gm { get { return Game.Instance.GetGuiManager; } }

	static void Tap(string sName) { EngineHost.Tap(GameObject.Find(sName)); EngineHost.Seconds(1.1f); }

	static int Stars(string sGame) { return Enumerable.Range(0, 3).Count(i => GameObject.Find(sGame + "/StarHolder/Stars/Star" + i) != null); }

	static string Text(string sName) { return GameObject.Find(sName).GetComponent<TextMesh>().text; }

	// What the fight and the wrap-up call: GUIFormKO marks the knockout, GuiFormWrapUp judges, saves and resets.
	static void SaveFight(bool bPlayerWins)
	{
		Stats theStats = Stats.Instance;
		theStats.SetPunchThrown(typeof(Player));
		theStats.SetPunchThrown(typeof(Player));
		theStats.SetPunchHit(bPlayerWins ? typeof(Broose) : typeof(Player));
		if (bPlayerWins)
		{
			theStats.GetEndofRoundDataForAI().GotKnockedOut();
			theStats.GetEndofMatchDataForAI().GotKnockedOut();
		}
		Assert.Equal(bPlayerWins, theStats.DidPlayWinTheMatch(false));
		theStats.SaveEndOfMatchData();
		theStats.ResetRoundDataData();
		theStats.ResetData();
	}

	[Fact]
	public void SavedFightsShowOnMainMenuCharacterSelectAndTower()
	{
		string sPrefs = NewPrefs();
		Boot(sPrefs);
		SaveFight(true);
		SaveFight(false);

		Boot(sPrefs);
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
		Gm.GuiForm = new GuiFormStats(Gm, Gm.GuiForm);
		EngineHost.Seconds(1.1f);
		string[] sShown = UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Select(t => ((TextMesh)t).text).ToArray();
		Assert.Contains("Punches Thrown: 4", sShown);
		Assert.Contains("Knockouts: 1", sShown);
	}

	[Fact]
	public void GenderIsKeptAfterRestartAndCountsItsOwnFights()
	{
		string sPrefs = NewPrefs();
		Boot(sPrefs);
		Tap("Start");
		Tap("FemalePlayer");
		SaveFight(true);

		Boot(sPrefs);
		Assert.Equal(CharacterModel.eGender.Female, CharacterModel.Instance.GetGender());
		Assert.Equal("Charlotte", CharacterModel.Instance.GetNameOfPlayer());
		Tap("Start");
		Assert.Equal("WINS: 1", Text("WinsText"));
		Tap("MalePlayer");
		Assert.Equal("WINS: 0", Text("WinsText"));
	}

	[Fact]
	public void ChampionshipsClimbFromLocalToRegionalToNationalToWin()
	{
		string sPrefs = NewPrefs();
		Boot(sPrefs);
		eRank[] theRanks = { eRank.Local, eRank.Local, eRank.Local, eRank.Regional, eRank.Regional, eRank.National, eRank.National, eRank.Win, eRank.Win };
		foreach (eRank theRank in theRanks)
		{
			Assert.Equal(theRank, Stats.Instance.GetRank());
			SaveFight(true);
		}
		Assert.Equal(eRank.Win, Stats.Instance.StaticCarrerRankModify);
		Assert.Equal(eOpponent.LennyTheLifter, Stats.Instance.GetOpponent());
		SaveFight(false);
		Assert.Equal(eOpponent.LennyTheLifter, Stats.Instance.GetOpponent());

		Boot(sPrefs);
		Assert.Equal("3", Text("WinsLocal"));
		Assert.Equal("2", Text("WinsRegional"));
		Assert.Equal("4", Text("WinsNational"));
		Assert.NotNull(GameObject.Find("TrophyNational"));
		Gm.GuiForm = new GuiFormTower(Gm, Gm.GuiForm);
		Assert.Equal("Lenny the Lifter", Text("CurrentEnemy"));
		Assert.Equal("National\nMatch", Text("CurrentRank"));
	}

	[Fact]
	public void FirstChampionshipWonUnlocksOnlyTheLocalTrophy()
	{
		string sPrefs = NewPrefs();
		Boot(sPrefs);
		Assert.Null(GameObject.Find("TrophyLocal"));
		for (int i = 0; i < 3; ++i) SaveFight(true);
		Boot(sPrefs);
		Assert.NotNull(GameObject.Find("TrophyLocal"));
		Assert.Null(GameObject.Find("TrophyRegional"));
	}

	[Fact]
	public void ExhibitionWinCountsAtItsRankButLeavesTheChampionship()
	{
		string sPrefs = NewPrefs();
		Boot(sPrefs);
		Settings.Instance.GetChampionshipModeStatus = false;
		Gm.GuiForm = new GuiFormSetup(Gm, Gm.GuiForm);
		EngineHost.Seconds(1.1f);
		Tap("LevelRight");
		Tap("BtnEnemy(Clone)");
		Assert.Equal("Heave Away Higgins", Text("CurrentEnemy"));
		Assert.Equal(eOpponent.HeaveAwayHiggins, Stats.Instance.GetOpponent());
		Assert.Equal(eRank.Regional, Stats.Instance.GetRank());
		SaveFight(true);

		Settings.Instance.GetChampionshipModeStatus = true;
		Assert.Equal(eRank.Local, Stats.Instance.GetRank());
		Assert.Equal(eOpponent.Shadow, Stats.Instance.GetOpponent());
		Assert.Equal(1, Stats.Instance.RegionalCount);
	}

	[Fact]
	public void ClearingDataBringsCountsBackToZero()
	{
		string sPrefs = NewPrefs();
		Boot(sPrefs);
		SaveFight(true);
		Stats.Instance.SetStarLevel(eStar.Punch, 2);
		Boot(sPrefs);
		Assert.Equal("1", Text("WinsLocal"));
		Tap("Options");
		Tap("ClearBtn");
		Tap("YesBtn");
		Tap("BackBtn");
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
		string sPrefs = NewPrefs();
		Boot(sPrefs);
		Stats.Instance.SetStarLevel(eStar.Punch, 3);
		Stats.Instance.SetStarLevel(eStar.Recovery, 1);
		Stats.Instance.DecrementStarValue(eStar.Punch);
		Stats.Instance.DecrementStarValue(eStar.Punch);
		Assert.Equal(1, Stats.Instance.GetStarValue(eStar.Punch));
		Stats.Instance.ResetStarDataToEarnedValues();
		Assert.Equal(3, Stats.Instance.GetStarValue(eStar.Punch));

		Boot(sPrefs);
		Assert.Equal(4, Stats.Instance.TotalStarsCollected());
		Gm.GuiForm = new GuiFormFightSetup(Gm, Gm.GuiForm);
		EngineHost.Seconds(1.1f);
		Assert.Equal(3, Stars("Punch"));
		Assert.Equal(1, Stars("Jog"));
		Assert.Equal(0, Stars("Jump"));
		Stats.Instance.SetStarLevel(eStar.Punch, 0);
		Assert.Equal(0, Stats.Instance.GetStarValue(eStar.Punch));
	}

	[Fact]
	public void ThirdKnockdownInARoundWinsEvenAfterTheRoundIsReset()
	{
		Boot(NewPrefs());
		Stats theStats = Stats.Instance;
		for (int i = 0; i < 35; ++i) theStats.SetPunchHit(typeof(Player));
		for (int i = 0; i < 3; ++i) theStats.SetKnockdown(typeof(Broose));
		Assert.Equal(3, theStats.GetEndofRoundDataForAI().nKnockDown);
		theStats.ResetRoundDataData();
		Assert.True(theStats.DidPlayWinTheMatch(false));
		theStats.ResetData();
		theStats.SetKnockdown(typeof(Broose));
		theStats.ResetRoundDataData();
		theStats.SetKnockdown(typeof(Broose));
		for (int i = 0; i < 25; ++i) theStats.SetPunchHit(typeof(Player));
		Assert.False(theStats.DidPlayWinTheMatch(false));
	}
}

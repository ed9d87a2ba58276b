/*
 * A lazily created singleton loads lifetime totals (as floats) and star levels from PlayerPrefs
 * under keys prefixed "Stats". During a fight it counts punches, hits and knockdowns per round and
 * per match for the player and the AI, and decides the match winner from them. The Save methods
 * add the match or mini-game counts to the lifetime totals and write each one back, and a
 * championship win advances the saved rank and opponent index. Saving clears nothing: counts keep
 * adding up until ResetData or ResetRoundData runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Stats
{
	/// <summary>
	/// Counts for one boxer. The same class holds both a single round and the whole match.
	/// </summary>
	public class RoundStats
	{
		public int nPunchThrown;
		public int nPunchHit;
		public int nKnockDown;
		private bool bKnockedOut;

		public int nPunchesMissed	{ get { return nPunchThrown - nPunchHit; } }
		public bool GetKnockedOut	{ get { return bKnockedOut; } }

		public void GotKnockedOut()
		{
			bKnockedOut = true;
		}
	}

	#region Private Variables
	private const string sPrefsKey = "Stats";
	/// <summary>
	/// Each key is stored in PlayerPrefs as "Stats" plus the key, for example "StatsJogDistance".
	/// </summary>
	private static readonly string[] sStatKeys = { "TotalMaleWins", "TotalMaleLosses", "TotalFemaleWins", "TotalFemaleLosses", "LocalWins", "RegionalWins", "NationalWins",
		"Knockouts", "TimesKnockedOut", "PunchesThrown", "PunchesHit", "KnockdownsGiven", "KnockdownsTaken", "JogDistance", "Jumps", "BagPunches", "Steps" };

	private static Stats theInstance = null;

	private RoundStats theRoundPlayer	= new RoundStats();
	private RoundStats theRoundAI		= new RoundStats();
	private RoundStats theMatchPlayer	= new RoundStats();
	private RoundStats theMatchAI		= new RoundStats();

	/// <summary>
	/// nEarnedStars holds the saved levels. nLocalStars is a working copy that can be set or
	/// decremented without saving and is restored from the saved levels by
	/// ResetStarDataToEarnedValues.
	/// </summary>
	private int[] nEarnedStars	= new int[3];
	private int[] nLocalStars	= new int[3];

	private Championship.AIBoxer theExhibitionOpponent;
	#endregion

	#region Public Variables
	/// <summary>
	/// Values are boxed floats, from PlayerPrefs.GetFloat or AddToStat, so readers convert them
	/// with Convert.
	/// </summary>
	public Hashtable theStats = new Hashtable();

	public int nCurrentMiniPunchCount;
	public int nCurrentMiniJumpCount;
	public float fCurrentMiniDistCount;

	public int nStepsTotalMiniTreadmill;
	public int nStepsTotalMiniPunchingBag;
	public int nStepsTotalMiniJumprope;
	public int nStepsTotalFighting;
	#endregion

	#region Getters And Setters
	public static Stats Instance
	{
		get
		{
			if (null == theInstance)
			{
				theInstance = new Stats();
			}
			return theInstance;
		}
		// Setting null makes the next read build a fresh instance that reloads everything from
		// PlayerPrefs.
		set { theInstance = value; }
	}

	public eEquipment EquipmentType
	{
		get { return (eEquipment)PlayerPrefs.GetInt(sPrefsKey + "Equipment", (int)eEquipment.stepper); }
		set { PlayerPrefs.SetInt(sPrefsKey + "Equipment", (int)value); }
	}

	public eRank CareerRank
	{
		get { return (eRank)PlayerPrefs.GetInt(sPrefsKey + "CareerRank", (int)eRank.Local); }
	}

	public int LocalCount		{ get { return Convert.ToInt32(theStats["LocalWins"]); } }
	public int RegionalCount	{ get { return Convert.ToInt32(theStats["RegionalWins"]); } }
	public int NationalCount	{ get { return Convert.ToInt32(theStats["NationalWins"]); } }

	public int GetPunchesHit	{ get { return theMatchPlayer.nPunchHit; } }
	public int GetPunchesMissed	{ get { return theMatchPlayer.nPunchesMissed; } }

	public Championship.AIBoxer SetExhibitionOpponent
	{
		set { theExhibitionOpponent = value; }
	}
	#endregion

	private Stats()
	{
		foreach (string sKey in sStatKeys)
		{
			theStats[sKey] = PlayerPrefs.GetFloat(sPrefsKey + sKey, 0f);
		}
		for (int i = 0; i < nEarnedStars.Length; ++i)
		{
			nEarnedStars[i] = nLocalStars[i] = PlayerPrefs.GetInt(sPrefsKey + "Star" + (eStar)i, 0);
		}
		// The exhibition opponent starts as the first local AI character, so that list must have
		// at least one entry when Stats is first used.
		theExhibitionOpponent = Championship.Instance.GetLocalAICharacters()[0];
	}

	#region Championship
	private eRank GetChampionshipRank()
	{
		return (eRank)PlayerPrefs.GetInt(sPrefsKey + "Rank", (int)eRank.Local);
	}

	private Championship.AIBoxer GetChampionshipOpponent()
	{
		// The saved index is used without a bounds check; AdvanceChampionship is what keeps it
		// below the rank's opponent count.
		return Championship.Instance.GetAICharacters(GetChampionshipRank())[PlayerPrefs.GetInt(sPrefsKey + "OpponentIndex", 0)];
	}

	public eRank GetRank()
	{
		// In championship mode the rank and opponent come from PlayerPrefs; otherwise they come
		// from the boxer given to SetExhibitionOpponent.
		return Settings.Instance.GetChampionshipModeStatus ? GetChampionshipRank() : theExhibitionOpponent.eRank;
	}

	public eOpponent GetOpponent()
	{
		return (Settings.Instance.GetChampionshipModeStatus ? GetChampionshipOpponent() : theExhibitionOpponent).eOpponentType;
	}

	public string GetOpponentName()
	{
		return (Settings.Instance.GetChampionshipModeStatus ? GetChampionshipOpponent() : theExhibitionOpponent).sName;
	}

	public AIBoxer LoadBoxer()
	{
		eOpponent theOpponent = GetOpponent();
		GameObject theBoxer = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Boxers/" + new AIBoxerResources(theOpponent, theOpponent.ToString()).GetModelName));
		switch (theOpponent)
		{
			case eOpponent.BrickwallBrooser:	return new Broose(theBoxer);
			case eOpponent.BomberBill:			return new Bomber(theBoxer);
			case eOpponent.HeaveAwayHiggins:	return new Higgins(theBoxer);
			case eOpponent.MinorLeagueMartin:	return new Martin(theBoxer);
			case eOpponent.LennyTheLifter:		return new Lenny(theBoxer);
			case eOpponent.ButcherPete:			return new Butcher(theBoxer);
		}
		// Every opponent type not listed above gets a Shadow.
		return new Shadow(theBoxer);
	}

	/// <summary>
	/// Trace: at a rank with 3 opponents and saved index 2, the index becomes 3, which is at least
	/// the count. It wraps to 0 and the rank moves to the next eRank value. CareerRank is raised if
	/// the new rank is above it. At eRank.Win the rank stays put and only the index wraps.
	/// </summary>
	private void AdvanceChampionship()
	{
		eRank theRank = GetChampionshipRank();
		int nIndex = PlayerPrefs.GetInt(sPrefsKey + "OpponentIndex", 0) + 1;
		if (nIndex >= Championship.Instance.GetAICharacters(theRank).Count)
		{
			nIndex = 0;
			if (theRank != eRank.Win)
			{
				++theRank;
				PlayerPrefs.SetInt(sPrefsKey + "Rank", (int)theRank);
			}
			if (theRank > CareerRank)
			{
				PlayerPrefs.SetInt(sPrefsKey + "CareerRank", (int)theRank);
			}
		}
		PlayerPrefs.SetInt(sPrefsKey + "OpponentIndex", nIndex);
	}

	public Texture LoadChampionshipIcon(eRank theRank)
	{
		return (Texture)Resources.Load("Textures/Championship/Icon" + theRank, typeof(Texture));
	}

	public Texture LoadChampionshipTitle(eRank theRank)
	{
		return (Texture)Resources.Load("Textures/Championship/Title" + theRank, typeof(Texture));
	}
	#endregion

	#region Stars
	public int GetStarValue(eStar theStar)
	{
		// Returns the working value, which can differ from the saved level until
		// ResetStarDataToEarnedValues.
		return nLocalStars[(int)theStar];
	}

	public void SetStarLevel(eStar theStar, int nLevel)
	{
		nEarnedStars[(int)theStar] = nLocalStars[(int)theStar] = nLevel;
		PlayerPrefs.SetInt(sPrefsKey + "Star" + theStar, nLevel);
	}

	public void SetLocalStarValue(eStar theStar, int nValue)
	{
		nLocalStars[(int)theStar] = nValue;
	}

	public void DecrementStarValue(eStar theStar)
	{
		// There is no lower bound, so repeated calls can drive the working value below zero.
		--nLocalStars[(int)theStar];
	}

	public int TotalStarsCollected()
	{
		return nEarnedStars[0] + nEarnedStars[1] + nEarnedStars[2];
	}

	public void ResetStarDataToEarnedValues()
	{
		nEarnedStars.CopyTo(nLocalStars, 0);
	}
	#endregion

	#region Round And Match
	public RoundStats GetEndofRoundDataForPlayer()	{ return theRoundPlayer; }
	public RoundStats GetEndofRoundDataForAI()		{ return theRoundAI; }
	public RoundStats GetEndofMatchDataForPlayer()	{ return theMatchPlayer; }
	public RoundStats GetEndofMatchDataForAI()		{ return theMatchAI; }

	/// <summary>
	/// Any type other than Player is counted as the AI.
	/// </summary>
	public void SetPunchThrown(Type theThrower)
	{
		bool bPlayer = theThrower == typeof(Player);
		++(bPlayer ? theRoundPlayer : theRoundAI).nPunchThrown;
		++(bPlayer ? theMatchPlayer : theMatchAI).nPunchThrown;
	}

	/// <summary>
	/// The argument is the boxer who was hit, so the hit is credited to the other side: when Player
	/// is hit, the AI's nPunchHit rises.
	/// </summary>
	public void SetPunchHit(Type theBoxerHit)
	{
		bool bPlayerHit = theBoxerHit == typeof(Player);
		++(bPlayerHit ? theRoundAI : theRoundPlayer).nPunchHit;
		++(bPlayerHit ? theMatchAI : theMatchPlayer).nPunchHit;
	}

	/// <summary>
	/// A knockdown counts against the boxer who went down. When that boxer's third knockdown in one
	/// round happens (count above 2), their match stats are marked knocked out.
	/// </summary>
	public void SetKnockdown(Type theBoxerDown)
	{
		bool bPlayerDown = theBoxerDown == typeof(Player);
		RoundStats theRound = bPlayerDown ? theRoundPlayer : theRoundAI;
		RoundStats theMatch = bPlayerDown ? theMatchPlayer : theMatchAI;
		++theRound.nKnockDown;
		++theMatch.nKnockDown;
		if (theRound.nKnockDown > 2)
		{
			theMatch.GotKnockedOut();
		}
	}

	/// <summary>
	/// A knockout decides the match: the player wins exactly when the AI was knocked out, which
	/// includes the case where both were. Otherwise each side scores its hits plus 10 per knockdown
	/// of the other side. For example, 20 hits plus one AI knockdown gives 30, which beats 25 AI
	/// hits, so the player wins.
	/// </summary>
	public bool DidPlayWinTheMatch(bool bPlayerWinsTie)
	{
		if (theMatchAI.GetKnockedOut || theMatchPlayer.GetKnockedOut)
		{
			return theMatchAI.GetKnockedOut;
		}
		int nPlayerScore	= theMatchPlayer.nPunchHit + 10 * theMatchAI.nKnockDown;
		int nAIScore		= theMatchAI.nPunchHit + 10 * theMatchPlayer.nKnockDown;
		return nPlayerScore > nAIScore || (nPlayerScore == nAIScore && bPlayerWinsTie);
	}

	public void ResetRoundData()
	{
		theRoundPlayer	= new RoundStats();
		theRoundAI		= new RoundStats();
	}

	public void ResetData()
	{
		ResetRoundData();
		theMatchPlayer	= new RoundStats();
		theMatchAI		= new RoundStats();
		nCurrentMiniPunchCount = nCurrentMiniJumpCount = 0;
		fCurrentMiniDistCount = 0f;
		nStepsTotalMiniTreadmill = nStepsTotalMiniPunchingBag = nStepsTotalMiniJumprope = nStepsTotalFighting = 0;
	}
	#endregion

	#region Saving
	/// <summary>
	/// A key missing from theStats converts from null to 0. Every call writes the new total to
	/// PlayerPrefs, even when it adds 0.
	/// </summary>
	private void AddToStat(string sKey, float fAmount)
	{
		theStats[sKey] = Convert.ToSingle(theStats[sKey]) + fAmount;
		PlayerPrefs.SetFloat(sPrefsKey + sKey, (float)theStats[sKey]);
	}

	public void SaveEndOfMatchData()
	{
		// Ties count as losses here, because bPlayerWinsTie is false.
		bool bWon = DidPlayWinTheMatch(false);
		string sGender = CharacterModel.Instance.GetGender() == CharacterModel.eGender.Female ? "Female" : "Male";
		AddToStat("Total" + sGender + (bWon ? "Wins" : "Losses"), 1);
		if (bWon)
		{
			eRank theRank = GetRank();
			// Any rank other than Local or Regional is counted under NationalWins.
			AddToStat(theRank == eRank.Local ? "LocalWins" : theRank == eRank.Regional ? "RegionalWins" : "NationalWins", 1);
			if (Settings.Instance.GetChampionshipModeStatus)
			{
				AdvanceChampionship();
			}
		}
		AddToStat("Knockouts", theMatchAI.GetKnockedOut ? 1 : 0);
		AddToStat("TimesKnockedOut", theMatchPlayer.GetKnockedOut ? 1 : 0);
		AddToStat("PunchesThrown", theMatchPlayer.nPunchThrown);
		AddToStat("PunchesHit", theMatchPlayer.nPunchHit);
		AddToStat("KnockdownsGiven", theMatchAI.nKnockDown);
		AddToStat("KnockdownsTaken", theMatchPlayer.nKnockDown);
		// Steps collects the fight steps and the steps from each mini-game save into one total.
		AddToStat("Steps", nStepsTotalFighting);
	}

	public void SaveJogData()
	{
		AddToStat("JogDistance", fCurrentMiniDistCount);
		AddToStat("Steps", nStepsTotalMiniTreadmill);
	}

	public void SaveJumpRopeData()
	{
		AddToStat("Jumps", nCurrentMiniJumpCount);
		AddToStat("Steps", nStepsTotalMiniJumprope);
	}

	public void SavePunchingBagData()
	{
		AddToStat("BagPunches", nCurrentMiniPunchCount);
		AddToStat("Steps", nStepsTotalMiniPunchingBag);
	}

	public List<string> StatSummary()
	{
		List<string> theSummary = new List<string>();
		int nWins = Convert.ToInt32(theStats["TotalMaleWins"]) + Convert.ToInt32(theStats["TotalFemaleWins"]);
		int nLosses = Convert.ToInt32(theStats["TotalMaleLosses"]) + Convert.ToInt32(theStats["TotalFemaleLosses"]);
		theSummary.Add("Career: " + CareerRank);
		theSummary.Add("Wins: " + nWins);
		theSummary.Add("Losses: " + nLosses);
		theSummary.Add("Local Wins: " + LocalCount);
		theSummary.Add("Regional Wins: " + RegionalCount);
		theSummary.Add("National Wins: " + NationalCount);
		theSummary.Add("Knockouts: " + theStats["Knockouts"]);
		theSummary.Add("Times Knocked Out: " + theStats["TimesKnockedOut"]);
		theSummary.Add("Punches Thrown: " + theStats["PunchesThrown"]);
		theSummary.Add("Punches Hit: " + theStats["PunchesHit"]);
		theSummary.Add("Knockdowns Given: " + theStats["KnockdownsGiven"]);
		theSummary.Add("Knockdowns Taken: " + theStats["KnockdownsTaken"]);
		// The stored value is scaled by 0.001 and shown with two decimals in the current culture.
		// For example, 1609 prints as "1.61 mi".
		theSummary.Add("Distance Jogged: " + string.Format("{0:0.00}", Convert.ToSingle(theStats["JogDistance"]) * .001f) + " mi");
		theSummary.Add("Jumps: " + theStats["Jumps"]);
		theSummary.Add("Bag Punches: " + theStats["BagPunches"]);
		theSummary.Add("Steps: " + theStats["Steps"]);
		return theSummary;
	}
	#endregion
}

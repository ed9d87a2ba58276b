/*
 * Builds the opponent rosters once, on first access to Instance. It loads the GameData asset from
 * Resources and makes one AIBoxer per listed opponent for each of the local, regional and national
 * ranks. All of them are also gathered into one bios list, in that rank order. The class also
 * finds an opponent's position in a roster and loads its pictures by the opponent's enum name.
 */
using UnityEngine;
using System.Collections.Generic;

public class Championship
{
	public class AIBoxer
	{
		public string		sName;
		public eRank		eRank;
		public eOpponent	eOpponentType;

		public AIBoxer(eOpponent theOpponent, eRank theRank)
		{
			eOpponentType	= theOpponent;
			eRank			= theRank;
			// The name is picked by the enum's integer value, so each opponent value must be below
			// the seven entries of sNames.
			sName			= sNames[(int)theOpponent];
		}
	}

	private static readonly string[] sNames = { "Brickwall Brooser", "Bomber Bill", "Heave Away Higgins", "Minor League Martin", "Lenny the Lifter", "Butcher Pete", "Shadow" };
	private const string sVersusDirectory = "Textures/Versuses/";
	private const string sRenderDirectory = "Textures/Renders/";

	private static Championship theInstance = null;

	private List<AIBoxer> theLocalAICharacters		= new List<AIBoxer>();
	private List<AIBoxer> theRegionalAICharacters	= new List<AIBoxer>();
	private List<AIBoxer> theCountryAICharacters	= new List<AIBoxer>();
	private List<AIBoxer> theCharacterBios			= new List<AIBoxer>();

	public static Championship Instance
	{
		get
		{
			if (null == theInstance)
			{
				theInstance = new Championship();
			}
			return theInstance;
		}
	}

	private Championship()
	{
		GameData theData = (GameData)Resources.Load("Prefabs/GameData", typeof(GameData));
		AddRoster(theLocalAICharacters, theData.theLocalAIBoxers, eRank.Local);
		AddRoster(theRegionalAICharacters, theData.theRegionalAIBoxers, eRank.Regional);
		AddRoster(theCountryAICharacters, theData.theCountryAIBoxers, eRank.National);
	}

	private void AddRoster(List<AIBoxer> theRoster, List<eOpponent> theOpponents, eRank theRank)
	{
		foreach (eOpponent theOpponent in theOpponents)
		{
			theRoster.Add(new AIBoxer(theOpponent, theRank));
		}
		// Appends after each rank is filled, so the bios list holds local, then regional, then
		// national boxers.
		theCharacterBios.AddRange(theRoster);
	}

	public List<AIBoxer> GetLocalAICharacters()		{ return theLocalAICharacters; }
	public List<AIBoxer> GetRegionalAICharacters()	{ return theRegionalAICharacters; }
	public List<AIBoxer> GetCountryAICharacters()	{ return theCountryAICharacters; }
	public List<AIBoxer> GetCharacterBios()			{ return theCharacterBios; }

	/// <summary>
	/// Any rank other than Local or Regional, Win included, gives the country roster.
	/// </summary>
	public List<AIBoxer> GetAICharacters(eRank theRank)
	{
		switch (theRank)
		{
			case eRank.Local:		return theLocalAICharacters;
			case eRank.Regional:	return theRegionalAICharacters;
		}
		return theCountryAICharacters;
	}

	/// <summary>
	/// A Win rank matches a boxer of any rank; returns -1 when no boxer matches.
	/// </summary>
	public static int FindOpponentIndex(List<AIBoxer> theList, eOpponent theOpponent, eRank theRank)
	{
		return theList.FindIndex(delegate(AIBoxer theBoxer) { return theBoxer.eOpponentType == theOpponent && (theBoxer.eRank == theRank || theRank == eRank.Win); });
	}

	/// <summary>
	/// The resource path is the directory plus the enum name, so each picture must be named exactly
	/// like its opponent value.
	/// </summary>
	public Texture LoadCharacterVersusPicture(eOpponent theOpponent)
	{
		return (Texture)Resources.Load(sVersusDirectory + theOpponent, typeof(Texture));
	}

	public Texture LoadCharacterProfile2DRenderImage(eOpponent theOpponent)
	{
		return (Texture)Resources.Load(sRenderDirectory + theOpponent, typeof(Texture));
	}
}

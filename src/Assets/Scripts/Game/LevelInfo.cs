/*
 * Keeps one fixed list of three levels, one per rank, behind a lazily created instance. FindLevel
 * returns the first level of the given rank, or null for any rank not listed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelInfo
{
	public class Level
	{
		public eRank theRank;
		public string sName;

		public Level(eRank theRank, string sName)
		{
			this.theRank	= theRank;
			this.sName		= sName;
		}
	}

	private static LevelInfo theInstance = null;

	private List<Level> theLevels = new List<Level>()
	{
		new Level(eRank.Local,		"The Warehouse"),
		new Level(eRank.Regional,	"The Docks"),
		new Level(eRank.National,	"The Icehouse")
	};

	public static LevelInfo Instance
	{
		get
		{
			if (null == theInstance)
			{
				theInstance = new LevelInfo();
			}
			return theInstance;
		}
	}

	public Level FindLevel(eRank theRank)
	{
		return theLevels.Find(delegate(Level theLevel) { return theLevel.theRank == theRank; });
	}
}

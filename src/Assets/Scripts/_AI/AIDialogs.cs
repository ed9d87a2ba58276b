/*
 * Holds one taunt per opponent for each training scene behind a lazily created singleton. Each
 * opponent's taunts are stored as three strings in Jogging, Jumping, Punching order.
 * GetOpponentDialog maps the scene to an index in that array. Any other scene gives an empty
 * string, while an opponent with no entry throws KeyNotFoundException from the dictionary lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIDialogs
{
	private static AIDialogs theInstance = null;

	/// <summary>
	/// Each array must keep exactly three strings in this order, since GetOpponentDialog hard-codes
	/// indexes 0 to 2.
	/// </summary>
	private Dictionary<eOpponent, string[]> theDialogs = new Dictionary<eOpponent, string[]>()
	{
		//											  Jogging, Jumping, Punching
		{ eOpponent.BrickwallBrooser,	new string[] { "You run like a wall walks. Slow!", "Jump all you want, you won't get over me.", "That bag felt it. I won't." } },
		{ eOpponent.BomberBill,			new string[] { "I've flown faster than that in a headwind.", "Nice hops, but I drop in from above!", "Those are duds. Mine explode!" } },
		{ eOpponent.HeaveAwayHiggins,	new string[] { "Ahoy! Running won't keep you afloat.", "Skipping rope? I tie knots with it!", "Heave away at the bag, I'll heave you overboard!" } },
		{ eOpponent.MinorLeagueMartin,	new string[] { "Rounding the bases already? You're out!", "Good footwork for a benchwarmer.", "Swing and a miss, rookie!" } },
		{ eOpponent.LennyTheLifter,		new string[] { "Cardio? I lift, I don't run.", "Jumping is for lightweights.", "Hit harder. I bench more than that bag." } },
		{ eOpponent.ButcherPete,		new string[] { "Run all you like, I'll tenderize you anyway.", "Hop hop, like a rabbit to the chopping block.", "You punch meat. I carve it." } },
		{ eOpponent.Shadow,				new string[] { "Wherever you run, I'm right behind you.", "Every jump you make, I make too.", "Every punch you throw, I learn." } }
	};

	public static AIDialogs Instance
	{
		get
		{
			if (null == theInstance)
			{
				theInstance = new AIDialogs();
			}
			return theInstance;
		}
	}

	public string GetOpponentDialog(eOpponent theOpponent, Game.eScene theScene)
	{
		switch (theScene)
		{
			case Game.eScene.Jogging:	return theDialogs[theOpponent][0];
			case Game.eScene.Jumping:	return theDialogs[theOpponent][1];
			case Game.eScene.Punching:	return theDialogs[theOpponent][2];
		}
		return string.Empty;
	}
}

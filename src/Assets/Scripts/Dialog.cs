/*
 * Serializable set of four string lists: Jog, Jump, Punch, Match.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct Dialog
{
	public List<string> Jog;
	public List<string> Jump;
	public List<string> Punch;
	public List<string> Match;
}

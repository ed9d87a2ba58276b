/*
 * Flags enum of three single-bit dodge directions; None is zero.
 */
using System;
using UnityEngine;


[System.Flags]
public enum DodgeBitmask
{
	None = 0,
	DodgeLeft = 1,
	DodgeRight = 2,
	DodgeBack = 4
}

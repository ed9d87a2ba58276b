/*
 * Punch state flags; DoingNothing is zero, meaning no flag set.
 */
using System;

[Flags]
public enum PunchState
{
	DoingNothing = 0,
	CanBeInterrupted = 1,
	CurrentlyInterruptable = 2,
	HavePunched = 8,
	InControl = 16
}

/*
 * A level manager whose only per-physics-step work is advancing GojiInput.
 */
using UnityEngine;

public class StoreLevelManager : LevelManager
{
	public StoreLevelManager(Game theGame) : base(theGame)
	{
	}

	public override void FixedUpdate()
	{
		GojiInput.Instance.FixedUpdate();
	}
}

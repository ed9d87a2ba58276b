/*
 * Two transforms, On and Off, kept as serializable data with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class LevelState
{
	public Transform On;
	public Transform Off;
}

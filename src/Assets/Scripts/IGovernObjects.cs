/*
 * Contract for objects that are paused and resumed by paired calls.
 */
using UnityEngine;


public interface IGovernObjects
{
	void Pause();
	void UnPause();
}

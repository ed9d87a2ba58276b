/*
 * Sets every animation state on this object to AnimationSpeed once, in Awake.
 */
using UnityEngine;

public class InBetweenAnimSpeed : MonoBehaviour {
	
	public float AnimationSpeed = 1;
	
	void Awake(){
		foreach(AnimationState state in animation) {
			state.speed = AnimationSpeed;
		}
	}
}

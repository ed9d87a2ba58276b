/*
 * Plays the object's default animation after a random 2–15 second wait, once the "Peeker" clip is
 * idle.
 */
using UnityEngine;
using System.Collections;

public class Peeker : MonoBehaviour {
	private bool bGoing = false;

	void Update () {
		if(!this.animation.IsPlaying("Peeker") && !bGoing)
		{
			// Set before starting the coroutine so later frames schedule nothing more; only
			// IsGoing clears it.
			bGoing = true;
			StartCoroutine(PlayAnimation(Random.RandomRange(2f, 15f)));
		}
	}
	
	IEnumerator PlayAnimation(float fWait)
	{
		yield return new WaitForSeconds(fWait);

		this.animation.Play();
	}

	public void IsGoing()
	{
		bGoing = false;
	}
}

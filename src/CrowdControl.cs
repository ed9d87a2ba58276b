/*
 * Drives a crowd of puppet children and its sound. The first CrowdControl to Start becomes the
 * static instance, wraps each child transform in a PuppetData and sets them idling; every instance
 * starts the crowd sound loops. The static Cheer raises a volume multiplier, may play a reaction
 * and fade, puts the puppets into cheer clips and schedules a coroutine that returns them to idle,
 * restarting it when a longer cheer arrives. Update advances a private clock and calls each
 * puppet's AnimateRandom about every 0.55 s, while FixedUpdate drains the volume multiplier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrowdControl : MonoBehaviour, IGovernObjects {
    public Texture2D sourceTexture;

    /// <summary>
    /// Assigned by the first Start; Cheer dereferences it, so calling Cheer before any Start
    /// throws.
    /// </summary>
    public static CrowdControl instance = null;
    /// <summary>
    /// Static, so it is shared across instances and only cleared when an instance is claimed.
    /// </summary>
    private static List<PuppetData> theObjectsToAnimate = new List<PuppetData>();
    private static bool bIsCheering = false;
    private Transform parent;
    private float fLastUpdateTime;
    private bool bIsPaused;
    private bool bUpdate = true;
    // Unity's time is unreliable so I'll keep track of my own
    private static float fExpireTime = 0.0F;
    /// <summary>
    /// Kept in 0 to 1 by FixedUpdate, which takes off 0.001 per fixed step, so a 0.5 boost drains
    /// in 500 steps.
    /// </summary>
    private static float fCurrentCrowdVolMult = 0.0F;
	private static float THE_TIME = 0.0F;

	// Use this for initialization
	void Start () {
        // Later instances skip setup but still start the sounds below.
        if (instance == null) {
			// Clear list
			theObjectsToAnimate.Clear();
			
			// Assign instance
            instance = this;
            fLastUpdateTime = THE_TIME;
            parent = transform;
            AddPuppets();
            Idle();
        }

        Sound.PlaySound(Sound.eSoundID.eCrowdIdle, Sound.TheSounds[Sound.eSoundID.eCrowdIdle].Volume, true, Sound.eChannels.eGen3);
        // This loop starts silent on eGen1; Cheer fades that channel up and back down.
        Sound.PlaySound(Sound.eSoundID.eCrowdLoop, 0.0F, true, Sound.eChannels.eGen1); 
    }

    private void Idle()
    {
        for (int i = 0; i < theObjectsToAnimate.Count; i++)
            theObjectsToAnimate[i].Idle();
    }

    public void Pause()
    {
        bIsPaused = true;
    }
    public void UnPause()
    {
        bIsPaused = false;
    }

	
	private void AddPuppets()
    {
        for (int i = 0; i < parent.childCount; i++)
            theObjectsToAnimate.Add(new PuppetData(parent.GetChild(i)));
    }
	
    public void LookThisWay(Transform inTarget)
    {
        for (int i = 0; i < theObjectsToAnimate.Count; i++)
        {
            Transform curTrans = theObjectsToAnimate[i].myTransform;
            curTrans.LookAt(inTarget);
            // After LookAt, the x angle is forced to 90 while the y and z facing are kept.
            curTrans.eulerAngles = new Vector3(90, curTrans.eulerAngles.y, curTrans.eulerAngles.z);
        }
    }

    #region Cheer

    /// <summary>
    /// Tells the crowd to cheer
    /// </summary>
    /// <param name="fCheerDuration"></param>
    public static void Cheer(float fCheerDuration)
    {
        // Cheers of 2 s or less add 0.3, and longer ones add 0.5 and play the reaction. The sum is
        // only clamped in FixedUpdate, so three long cheers in a row briefly reach 1.5.
        if (fCheerDuration <= 2.0F)
        {
            fCurrentCrowdVolMult += 0.3F;
        }
        else
        {
            fCurrentCrowdVolMult += 0.5F;
            Sound.PlaySound(Sound.eSoundID.eCrowdReaction, Sound.eChannels.eCrowd);
        }
        // The volume fade runs only when this cheer would end after the current expiry.
        if (THE_TIME + fCheerDuration > fExpireTime)
            Sound.FadeInThenOut(Sound.eChannels.eGen1, Sound.TheSounds[Sound.eSoundID.eCrowdReaction].Volume * fCurrentCrowdVolMult, 0.1F, fCheerDuration);

        // Puppets start cheering only when no cheer is running. A longer overlapping cheer just
        // moves the expiry and restarts the timer, and StopAllCoroutines there stops every
        // coroutine on the instance.
        if (!bIsCheering )
        {
            fExpireTime = THE_TIME +  fCheerDuration;
			instance.StartCoroutine(instance.TurnOffCheer(fCheerDuration));
			bIsCheering = true;
			
			for (int i = 0; i < theObjectsToAnimate.Count; i++)
				theObjectsToAnimate[i].Cheer(fCheerDuration);
		}
        else if (fExpireTime < THE_TIME + fCheerDuration )
        {
            fExpireTime = THE_TIME + fCheerDuration;
			instance.StopAllCoroutines();
			instance.StartCoroutine(instance.TurnOffCheer(fCheerDuration));
		}
    }
	
	private IEnumerator TurnOffCheer(float fCheerDuration)
    {
		// WaitForSeconds counts Unity's scaled time, not THE_TIME, so Pause does not hold it back.
		yield return new WaitForSeconds(fCheerDuration);
		if (bIsCheering)
		{
			bIsCheering = false;
		    for (int i = 0; i < theObjectsToAnimate.Count; i++)
			    theObjectsToAnimate[i].UnCheer();
		}
	}
	#endregion Cheer

    #region update
		
        // Update is called once per frame
	void Update () {
        if (bIsPaused)
            return;
        THE_TIME += Time.deltaTime;

        // Runs once the private clock is more than 0.55 s past the last refresh; paused frames do
        // not advance that clock.
        if (THE_TIME - 0.55F > fLastUpdateTime)
        {
            fLastUpdateTime = THE_TIME;
            bUpdate = true;
        }

        if ( bUpdate )
        {
            bUpdate = false;
		    for (int i = 0; i < theObjectsToAnimate.Count; i++)
                theObjectsToAnimate[i].AnimateRandom();
        }
    }

    void FixedUpdate()
    {
        fCurrentCrowdVolMult -= 0.001F;
        fCurrentCrowdVolMult = Mathf.Clamp01(fCurrentCrowdVolMult);
    }

    #endregion update
}


/// <summary>
/// Column in a 12 by 8 sprite sheet chosen at random from [nMinIndex, nMaxIndex), the integer Range
/// upper bound being exclusive, on a fixed row. The constructor's cheer bounds are the first range,
/// and Idle resets it to columns 0 to 2.
/// </summary>
class SpriteData
{
    public const int X_LEN = 12;
    public const int Y_LEN = 8;

    private int row;
    public Transform myTransform; 
    private Mesh myMesh;
    private int nMinIndex = 0;
    private int nIdleStart = 0;
    private int nMaxIndex = 1;
    private int nIdleEnd = 3;
    private int nCurIndex = 0;

    public SpriteData(Transform myTrans, int theRow, int cheerStart, int cheerEnd)
    {
        myTransform = myTrans;
        row = theRow;
        nIdleStart = cheerStart;
        nIdleEnd = cheerEnd;
        nMinIndex = nIdleStart;
        nMaxIndex = nIdleEnd;

        myMesh = myTrans.GetComponent<MeshFilter>().mesh;
    }

    public void AnimateRandom()
    {
        myMesh.uv = PxUtil.GenericRectangleUV(Random.Range(nMinIndex, nMaxIndex), row, X_LEN, Y_LEN);
    }

    public void AnimateForward()
    {
        
    }

    public void AnimateBackward()
    {
        
    }

    public void Idle()
    {
        int nMin = 0;
        int nMax = 3;

        nMinIndex = nMin;
        nMaxIndex = nMax;
    }

    /// <summary>
    /// Lifts the sprite by 0.5 units, and UnCheer lowers it by the same amount, so calls must pair
    /// or the sprite drifts.
    /// </summary>
    public void Cheer()
    {
        myTransform.position += new Vector3(0, 0.5F, 0);
    }
    public void UnCheer()
    {
        myTransform.position -= new Vector3(0, 0.5F, 0);
    }
}


class PuppetData
{
    public const int X_LEN = 12;
    public const int Y_LEN = 8;

    private string[] sCheer = { "Cheer1", "Cheer2", "Cheer3" };
    private string[] sIdle = { "Idle", "Idle2" };
    private Animation myAnim;
    private int row;
    public Transform myTransform;
    private int nCurIndex = 0;

    public PuppetData(Transform myTrans)
    {
        myTransform = myTrans;
        myAnim = myTrans.animation;
    }

    public void AnimateRandom()
    {

    }

    public void AnimateForward()
    {

    }

    public void AnimateBackward()
    {

    }

    public void Idle()
    {
        // Picks one of the two idles, with the integer Range excluding the upper bound, and plays
        // it at a random 0.8 to 1.2 speed. A missing clip returns a null state, and then nothing
        // plays.
        string sAnim = sIdle[Random.Range(0, sIdle.Length)];
        if( myAnim[sAnim] )
        {
            myAnim.CrossFade(sAnim);
            myAnim[sAnim].speed = Random.Range(.8f, 1.2f);
        }
        else
        {

        }
    }

    public void Cheer(float fDuration)
    {
        string sAnim = string.Empty;
        // A duration of exactly 2.0 counts as long here, even though CrowdControl.Cheer treats it
        // as short. For long cheers, Cheer1 comes up 1 in 6 times: half the time any of the three
        // clips, otherwise only Cheer2 or Cheer3.
        if (fDuration < 2.0F)
            sAnim = sCheer[0];
        // 50% chance of cheer 1 for long cheers
        else if (Random.Range(0, 10) < 5)
            sAnim = sCheer[Random.Range(0, sCheer.Length)];
        else
            sAnim = sCheer[Random.Range(1, sCheer.Length)];

        if (myAnim[sAnim])
        {
            myAnim.CrossFade(sAnim);
            myAnim[sAnim].speed = Random.Range(.8f, 1.2f);
        }
        else
        {
            
        }
    }

    public void UnCheer()
    {
        Idle();
    }
}

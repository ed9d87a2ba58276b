/*
 * Moves a head transform's local rotation relative to the pose captured at Start. RotateRandomly
 * reschedules itself with Invoke and each time either tracks LookAtTransform or drifts to a random
 * yaw and pitch. LateUpdate eases from mRotLast toward mRotNext on a sine curve over about
 * 1/HeadSpeed seconds, clamping tracked targets to the yaw and pitch bounds. The eased rotation is
 * applied every frame, even while paused.
 */
using UnityEngine;

public class HeadController : MonoBehaviour {

    public Transform LookAtTransform = null;

    public bool PlayOnAwake = true;
    /// <summary>
    /// Degrees from the rest pose; YawBound limits y and PitchBound limits x.
    /// </summary>
    public float YawBound = 60;
    public float PitchBound= 30;
    public float HeadSpeed = 1.0f;
    public float RandomDelay = 5;
    public float RandomDelta = 1;
    /// <summary>
    /// Chance, on each RotateRandomly call, that the head tracks LookAtTransform instead of
    /// drifting.
    /// </summary>
    public float PercentLookAt = 0.25f;

    private bool bPaused = false;

    private Quaternion mRotInit;
    private Quaternion mRotLast;
    private Quaternion mRotNext;
    private Quaternion mRotIntp;
    /// <summary>
    /// Blend progress from 0 to 1; new targets set it to 0.
    /// </summary>
    private float mRotS;
    private bool bLookAtTransform;


	// Use this for initialization
	void Start () {
        mRotInit = transform.localRotation;
        mRotLast = Quaternion.identity;
        mRotNext = Quaternion.identity;
        mRotIntp = Quaternion.identity;
        if (PlayOnAwake)
            RotateRandomly();
	}
	
	// Update is called once per frame
	void Update () {

	}

    void LateUpdate()
    {
        if (!bPaused)
        {
            // Blends while progress is below 1, or without end while tracking a target. The sine
            // weight uses the progress from before this frame's step and eases out, reaching about
            // 1 when progress hits 1.
            if (mRotS < 1.0f || (bLookAtTransform && LookAtTransform))
            {
                // if look ats
                if (bLookAtTransform && LookAtTransform != null)
                {
                    // look at targget
                    transform.LookAt(LookAtTransform);

                    // Target rotation relative to rest. Angles are wrapped to ±180 before
                    // clamping, so a y of 350 becomes -10 and stays inside the bounds.
                    Quaternion relRot = Quaternion.Inverse(mRotInit) * transform.localRotation;
                    Vector3 eul = relRot.eulerAngles;
                    // fix extremes
                    while (eul.y > 180)
                        eul.y -= 360;
                    while (eul.y < -180)
                        eul.y += 360;
                    while (eul.x > 180)
                        eul.x -= 360;
                    while (eul.x < -180)
                        eul.x += 360;

                    eul.y = Mathf.Clamp(eul.y, -YawBound, YawBound);
                    eul.x = Mathf.Clamp(eul.x, -PitchBound, PitchBound);
                    mRotNext = Quaternion.Euler(eul);
                }

                // get sin
                float s = Mathf.Sin(mRotS * 1.57f);
                // increase s
                mRotS = Mathf.Min(mRotS + Time.deltaTime * HeadSpeed, 1.0f);
                // run sin
                mRotIntp = Quaternion.Slerp(mRotLast, mRotNext, s);

            }
        }
        // rotate according to interpolation
        transform.localRotation = mRotInit * mRotIntp;
    }

    /// <summary>
    /// Pause cancels the pending call; UnPause schedules a new one, which starts the cycle even
    /// when PlayOnAwake was off.
    /// </summary>
    public void Pause()
    {
        bPaused = true;
        CancelInvoke("RotateRandomly");
    }
    public void UnPause()
    {
        bPaused = false;
        Invoke("RotateRandomly", RandomDelay + Random.Range(-RandomDelta, RandomDelta));
    }

    // Randomly have the opponent nod his head
    public void RotateRandomly()
    {
        // decide whether or not to look at camera
        if (Random.Range(0.0f, 1.0f) < PercentLookAt)
        {
            bLookAtTransform = true;
            mRotLast = mRotIntp;
            mRotS = 0;
        }
        else
        {
            // Look in a random direction and let drift for a litle while
            bLookAtTransform = false;
            // Pitch only goes from 0 up to PitchBound, never negative, while yaw spans ±YawBound.
            Vector3 v = new Vector3(Random.Range(0.0f, PitchBound), Random.Range(-YawBound, YawBound), 0);
            LookInDirLocal(v, 1.0f);
        }
        // With the defaults, the next call comes after 4 to 6 seconds.
        Invoke("RotateRandomly", RandomDelay + Random.Range(-RandomDelta, RandomDelta));
    }

    // Get it to drift
    public void LookInDirLocal(Vector3 inEulerAngles, float inTime)
    {
        mRotLast = mRotIntp;
        mRotNext = Quaternion.Euler(inEulerAngles);
        mRotS = 0;
    }

    /// <summary>
    /// Blends toward the target's unclamped relative rotation; continuous tracking still needs
    /// RotateRandomly to set the tracking flag.
    /// </summary>
    public void LookAt(Transform inTransform)
    {
        LookAtTransform = inTransform;
        if (LookAtTransform)
        {
            transform.LookAt(inTransform);
            mRotLast = mRotIntp;
            mRotNext = Quaternion.Inverse(mRotInit) * transform.localRotation;
            mRotS = 0;
        }
    }
}

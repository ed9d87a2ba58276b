/*
 * Keeps a static handle to this pivot, set in Start, so static callers can turn it. Rotate tweens
 * a yaw over half a second unless rotation is switched off, then CallbackRotate sends the camera
 * back to the Normal view.
 */
using UnityEngine;

public class CombatPivot : MonoBehaviour 
{
	private static bool bRotate = true;
	private static GameObject mInstance;
	
	// Use this for initialization
	void Start() 
	{
		mInstance = gameObject;
	}
	
	void OnEnable()
	{
		bRotate = true;
	}
	
	void OnDisable()
	{
		if (enabled)
			bRotate = false;
	}
	
	public static bool GetEnabled()
	{
		return bRotate;
	}
	
	public static void SetEnabled(bool inRotate)
	{
		bRotate = inRotate;
	}
	
	public static bool Rotate(float inAmount)
	{
		if (mInstance && bRotate)
		{
			iTween.RotateAdd(mInstance, iTween.Hash("amount", new Vector3(0.0f, inAmount, 0.0f), "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine, 
					"oncomplete", "CallbackRotate"));
			return true;
		}
		
		return false;
	}
	
	public static void Reset()
	{
		if (mInstance)
		{
			// Stops any running tween first, so it cannot keep turning the pivot after the reset.
			iTween.Stop(mInstance);
			mInstance.transform.rotation = Quaternion.identity;
		}
	}
	
	void CallbackRotate()
	{
		Cam.GotoCam("Normal", 0.5f, iTween.EaseType.easeInOutSine);
	}
}

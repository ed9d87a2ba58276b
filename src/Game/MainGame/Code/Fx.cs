using System.Collections.Generic;
using UnityEngine;

public class DestroyMe : MonoBehaviour {
    public float Delay = 3;

    void Start() {
        Invoke("DestroyGO", Delay);
    }

    void DestroyGO() {
        Destroy(gameObject);
    }
}

public class FaceCamera : MonoBehaviour {
    public bool Flip = false;
    public bool UseCameraUp = false;

    Transform mTransform;
    Transform mCameraTransform;

    void Start() {
        mTransform = transform;
        mCameraTransform = Camera.main.transform;
    }
	
	void Update () {
        if (UseCameraUp) {
            mTransform.LookAt(mCameraTransform, mCameraTransform.up);
        }
        else {
		    mTransform.LookAt(mCameraTransform);
        }
		if (Flip) {
			mTransform.rotation *= Quaternion.Euler(0,180,0);
		}
	}
}

public class Fx {
    public enum eGroup {
        None,
        HitHeadLight,
        HitHeadHeavy,
        HitHeadSpecial,
        HitBodyLight,
        HitBodyHeavy,
        HitBodySpecial,
        Block,
        Stunned,
        Knockout,
        Frustrated,
        PunchCharge,
        HitTheMat,
        PunchActivated,
        PunchActivatedLeft, 
        FierceHighlight,
        FierceHighlightLeft,
        Headbutt,
        PunchChargeAndroid,
        PunchActivatedShadow,
        PunchActivatedShadowLeft,
    }

    public enum ePosition {
        None,
        Glove,
        Head,
        Body
    }

    public enum eSideFilter {
        None,
        Left,
        Right
    }

    static Dictionary<string, RegisterFxs> mDictionary = new Dictionary<string,RegisterFxs>();
    static Dictionary<eGroup, List<RegisterFxs>> mGroups = new Dictionary<eGroup,List<RegisterFxs>>();

    public static void RegisterFxs(RegisterFxs[] inGameObjects, eGroup inGroup) {
        for (int i = 0; i < inGameObjects.Length; i++) {
            mDictionary.Add(inGameObjects[i].name, inGameObjects[i]);
            if (inGroup != eGroup.None) {
                RegisterInGroup(inGameObjects[i], inGroup);
            }
        }
    }

    public static void RegisterFx(RegisterFxs inGameObject, eGroup inGroup) {
        if (inGroup == eGroup.None) {
            mDictionary.Add(inGameObject.name, inGameObject);
        }

        if (inGroup != eGroup.None) {
            RegisterInGroup(inGameObject, inGroup);
        }
    }

    static void RegisterInGroup(RegisterFxs inGameObject, eGroup inGroup) {
        List<RegisterFxs> group;
        if (mGroups.TryGetValue(inGroup, out group)) {
            group.Add(inGameObject);
        }
        else {
            List<RegisterFxs> newGroup = new List<RegisterFxs>();
            newGroup.Add(inGameObject);
            mGroups.Add(inGroup, newGroup);
        }
    }

    public static void UnregisterFx(RegisterFxs inGameObject, eGroup inGroup) {
        mDictionary.Remove(inGameObject.name);
        List<RegisterFxs> group;
        if (inGroup != eGroup.None && mGroups.TryGetValue(inGroup, out group)) {
            group.Remove(inGameObject);
        }
    }

    public static void Play(string inName) {
        Play(inName, true);
    }

    public static void Play(string inName, bool inWithChildren) {
        RegisterFxs gameObject;
        if (mDictionary.TryGetValue(inName, out gameObject)) {
            if (inWithChildren) {
                gameObject.gameObject.SetActiveRecursively(true);
            }
            else {
                gameObject.gameObject.active = true;
            }
        }
        else {
            Debug.LogWarning("Unable to find particle system, " + inName + ". Was it registered with RegisterFxs()?");
        }
    }

    public class FxInfo {
        public Boxer Boxer;
        public BoxerAnimEvent BoxerAnimEvent;
        public eSideFilter SideFilter;

        public FxInfo(Boxer inBoxer, BoxerAnimEvent inBoxerAnimEvent, eSideFilter inSideFilter) {
            Boxer = inBoxer;
            BoxerAnimEvent = inBoxerAnimEvent;
            SideFilter = inSideFilter;
        }
    }

    public static void PlayGroup(eGroup inGroup, FxInfo inFxInfo) {
        if (inGroup == eGroup.PunchCharge) {
            #if UNITY_ANDROID && !UNITY_EDITOR
                inGroup = eGroup.PunchChargeAndroid;
            #endif     
        }
            
        List<RegisterFxs> group;
        if (mGroups.TryGetValue(inGroup, out group)) {
            for (int i = 0; i < group.Count; ++i) {
                bool isFlareExplode = group[i].name.Contains("Flash_Explode");
                if (group[i].name == "Flash" || group[i].name == "Rings") continue; 
                
                group[i].PlayFx(inFxInfo);
                
                if (isFlareExplode) 
                {
                	group[i].transform.LookAt(Camera.mainCamera.transform);
                	group[i].transform.Rotate(Vector3.right,90);
                	group[i].particleEmitter.Emit();
                }
                
                if (group[i].particleSystem != null) {
                	group[i].particleSystem.startColor = new Color(1,1,1,1);
                }

            }
        }
        else {
            Debug.LogWarning("Unable to find fx group, " + inGroup + ". Was it registered with RegisterFxs()?");
        }
    }

    public static void PlayGroup(eGroup inGroup, FxInfo inFxInfo, Color theColor) 
	{
		List<RegisterFxs> group;
		if (mGroups.TryGetValue(inGroup, out group))
		{
			for (int i = 0; i < group.Count; ++i) 
			{
				group[i].PlayFx(inFxInfo);
				group[i].particleSystem.startColor = theColor;
			}
		}
		else 
		{
			Debug.LogWarning("Unable to find fx group, " + inGroup + ". Was it registered with RegisterFxs()?");
		}
	}

    public static void HideGroup(eGroup inGroup) {
        List<RegisterFxs> group;
        if (mGroups.TryGetValue(inGroup, out group)) {
            for (int i = 0; i < group.Count; ++i) {
                group[i].Hide();
            }
        }
        else {
            Debug.LogWarning("Unable to find fx group, " + inGroup + ". Was it registered with RegisterFxs()?");
        }
    }
}

/*
 * Wraps the scene's first perspective camera in a generated parent object and drives it through
 * static calls: direct placement, iTween moves, rotations and shakes, full-screen colour fades,
 * and a queue of timed cuts along transform paths. Each public call that uses the camera first
 * builds the parent on demand through GetCameraGO, which adds this component to it. That
 * instance's Update advances the cut queue each frame, and its methods receive the iTween and
 * Invoke callbacks. Named transforms are kept in a static dictionary for GotoCam and PlayCam. All
 * state is static and shared, and OnDestroy drops the camera, fader and registered names so the
 * next call rebuilds them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * Static helpers for moving, shaking, fading and cutting the world camera
*/
public class Cam : MonoBehaviour
{
  public enum CamType { World, UI };

  /// <summary>
  /// Generated parent of the world camera, not the camera itself; the camera is its first child,
  /// which shakes move so the parent's tweened pose is untouched.
  /// </summary>
  private static GameObject CamGO = null;
  /// <summary>
  /// Full-screen quad built from a prefab by DoFade and destroyed by CallbackFadeDestroy; null
  /// means the next fade creates a new one.
  /// </summary>
  private static GameObject Fader = null;
  public delegate void EmptyEvent();
  /// <summary>
  /// Single slot, so a later DoFadeWithCallback replaces a callback still waiting to fire.
  /// </summary>
  private static EmptyEvent cbFadeCallback = null;


  // Camera Cuts ----------------------------------------------

  [Serializable]
  public class CamCut 
  {
    public Transform[] mPathPts;
    public Transform[] mLookPts;
    public float fDuration;
    /// <summary>
    /// Seconds already played in this cut; UpdateCuts and StopCuts reset it to 0 so a replay starts
    /// from the beginning.
    /// </summary>
    public float fTime;
    // Fade
    public bool bFade;
    public Color cFadeColor;
    /// <summary>
    /// Length of each half of the fade: the screen covers over this time before the cut ends and
    /// clears over the same time after it.
    /// </summary>
    public float fFadeTime;
  }
  private static List<CamCut> mCuts = new List<CamCut>();
  /// <summary>
  /// Not reset by ClearCuts, so it can sit past the end of the list; UpdateCuts then does nothing
  /// until PlayCuts sets it back to 0.
  /// </summary>
  private static int nCutIndex = 0;
  private static bool bCutsPlaying = false;
  private static bool bCutsLooping = false;
  private static EmptyEvent cbCutComplete = null;

  // Stored Transforms for moving camera---------------------
  private static Dictionary<string, Transform> mTransDictionary = new Dictionary<string, Transform>();
  


  // Public --------------------------------------------------
    public static GameObject GetCameraGO() 
    {
      if (CamGO == null) {
        CamGO = GetCameraGO(CamType.World);
      }
      return CamGO;
    }

    public static void StopTweens() 
    {
      // If this camera is not set call the init
      if ( CamGO == null ) 
      {
        CamGO = GetCameraGO(CamType.World);
      }
      iTween.Stop(CamGO);
    }

    /// <summary>
    /// Shakes the camera in its parent's local space by up to inRadius on each axis for inDuration
    /// seconds, so moves or cuts on the parent keep running underneath.
    /// </summary>
    public static void DoShake(float inRadius, float inDuration) 
    {
      // If this camera is not set call the init
      if ( CamGO == null ) {
        CamGO = GetCameraGO(CamType.World);
      }

      // use cam pos object so we can bounce around with shake without affecting cam
      GameObject camPos = CamGO.transform.GetChild(0).gameObject;

      // add shake
      iTween.ShakePosition(camPos, iTween.Hash ("amount", new Vector3( inRadius, inRadius, inRadius ), "time", inDuration, "islocal", true ));
    }

    public static void DoShakeStop() 
    {
      // If this camera is not set call the init
      if ( CamGO == null ) {
        CamGO = GetCameraGO(CamType.World);
      }
      GameObject camPos = CamGO.transform.GetChild(0).gameObject;
      iTween.Stop(camPos);
      // A shake stopped midway leaves the camera offset, so its local position is zeroed to sit
      // back on the parent.
      camPos.transform.localPosition = Vector3.zero;
    }


    public static void Do(Vector3 inPosition, Quaternion inRotation) 
    {
      // If this camera is not set call the init
      if ( CamGO == null ) {
        CamGO = GetCameraGO(CamType.World);
      }
      CamGO.transform.position = inPosition;
      CamGO.transform.rotation = inRotation;
    }

    public static void DoMoveTo(Vector3 inPos, float inTime, iTween.EaseType inEaseType) 
    {
      Cam.DoMoveTo(inPos, inTime, inEaseType, 0.0f);
    }
    public static void DoMoveTo(Vector3 inPos, float inTime, iTween.EaseType inEaseType, float inDelay) 
    {
      // If this camera is not set call the init
      if ( CamGO == null ) {
        CamGO = GetCameraGO(CamType.World);
      }
      // When the tween starts after its delay, iTween calls CallbackClearCuts on the parent's Cam
      // component, emptying the cut queue so UpdateCuts stops repositioning the camera against
      // this move.
      iTween.MoveTo(CamGO, iTween.Hash( "position", inPos, "time", inTime, "easetype", inEaseType, "delay", inDelay, "onstart", "CallbackClearCuts", "onstarttarget", CamGO));
    }

    public static void DoMoveAdd(Vector3 inAmount, float inTime, iTween.EaseType inEaseType) 
    {
      Cam.DoMoveAdd(inAmount, inTime, inEaseType, 0.0f);
    }
    public static void DoMoveAdd(Vector3 inAmount, float inTime, iTween.EaseType inEaseType, float inDelay) 
    {
      // If this camera is not set call the init
      if ( CamGO == null ) {
        CamGO = GetCameraGO(CamType.World);
      }
      // Unlike DoMoveTo, this leaves queued cuts in place.
      iTween.MoveAdd(CamGO, iTween.Hash( "amount", inAmount, "time", inTime, "easetype", inEaseType, "delay", inDelay ));
    }

    public static void DoRotateTo(Vector3 inRotEuler, float inTime, iTween.EaseType inEaseType) 
    {
      Cam.DoRotateTo(inRotEuler, inTime, inEaseType, 0.0f );
    }
    public static void DoRotateTo(Vector3 inRotEuler, float inTime, iTween.EaseType inEaseType, float inDelay) 
    {
      // If this camera is not set call the init
      if ( CamGO == null ) {
        CamGO = GetCameraGO(CamType.World);
      }
      iTween.RotateTo(CamGO, iTween.Hash( "rotation", inRotEuler, "time", inTime, "easetype", inEaseType, "delay", inDelay ));
    }

    public static void DoFade(Color inFadeColor, float inAlphaStart, float inAlphaEnd, float inTime, bool inDestroyAfterFade) 
    {

      // If this camera is not set call the init
      if ( CamGO == null ) {
        CamGO = GetCameraGO(CamType.World);
      }

      // get fade gameobject if not currently set
      if ( Fader == null ) 
      {
        // get UI ortho camera
        GameObject ortho = GetCameraGO(CamType.UI);
        // Without an orthographic camera, the quad is attached to the world camera, which is child
        // 0 of the parent.
        if ( ortho == null ) 
        {
          ortho = CamGO.transform.GetChild(0).gameObject;
          Debug.LogWarning("Could not locate ortho camera for fade. Using world camera.");
        }
        Fader = (GameObject)Instantiate( Resources.Load("Prefabs/Camera/Fader")) ;
        Fader.transform.parent = ortho.transform;
        // Placed just past the near plane so it draws in front of everything that camera sees.
        Fader.transform.localPosition = new Vector3( 0, 0, ortho.camera.near + 0.001f);
        Fader.transform.localRotation = Quaternion.identity;
        // Height is the view height, orthographicSize * 2, and width is 1.78 times that, a 16:9
        // frame; orthographicSize 5 gives a 17.8 by 10 quad.
        Fader.transform.localScale = new Vector3( ortho.camera.orthographicSize * 2 * 1.78f, ortho.camera.orthographicSize * 2, 0);      
      }
      // The caller's alpha is replaced by inAlphaStart and applied at once, so the fade begins
      // from it rather than from the quad's previous alpha.
      inFadeColor.a = inAlphaStart;
      Fader.renderer.material.color = inFadeColor;
      if (inDestroyAfterFade) 
      {
        // CallbackFadeDestroy runs on the parent's Cam component when the fade ends and removes
        // the quad, so the next fade rebuilds it.
        iTween.FadeTo(Fader, iTween.Hash ("amount", inAlphaEnd, "time", inTime, "oncomplete", "CallbackFadeDestroy", "oncompletetarget", CamGO ));
      }
      else 
      {
        iTween.FadeTo(Fader, iTween.Hash ("amount", inAlphaEnd, "time", inTime));
      }
    }

    public static void DoFadeWithCallback(Color inFadeColor, float inTime, EmptyEvent inCallback ) 
    {
      cbFadeCallback = inCallback;
      DoFade(inFadeColor, 0, 1.0f, inTime, false);
      // Fades in from 0 to full over inTime, then this second tween waits inTime and fades back
      // out; its start fires the callback while the screen is fully covered, and its completion
      // destroys the quad. With inTime 0.5, the callback runs at 0.5 s and the quad is gone at 1
      // s.
      iTween.FadeTo(Fader, iTween.Hash ("amount", 0f, "time", inTime, "delay", inTime, "onstart", "CallbackDoCallback", "onstarttarget", CamGO, "oncomplete", "CallbackFadeDestroy", "oncompletetarget", CamGO ));
    }
   
    public static void RegisterCam( Transform inTransform ) 
    {
      // Remove before Add lets a name be registered again: the latest transform with that name
      // replaces the earlier one instead of Add throwing.
      mTransDictionary.Remove(inTransform.name);
      mTransDictionary.Add(inTransform.name, inTransform);
    }

    public static void RegisterCams( Transform[] inTransforms ) 
    {
      // Names are the keys, so among same-named transforms in the array the last one wins.
      for( int ii = 0; ii < inTransforms.Length; ii++ ) 
      {
        mTransDictionary.Remove(inTransforms[ii].name);
        mTransDictionary.Add(inTransforms[ii].name, inTransforms[ii]);
      }
    }

    public static Transform GetCam( string inName ) 
    {
      Transform t;
      if (mTransDictionary.TryGetValue(inName, out t)) {
        return t;
      } else {
        Debug.LogWarning("Unable to find transform, " + inName +". Was it registered with RegisterCams()?");
      }
      // Returns null for an unregistered name, after the warning.
      return null;
    }

    public static void GotoCam( string inName, float inTime, iTween.EaseType inEaseType ) 
    {
      Cam.GotoCam(inName, inTime, inEaseType, 0.0f);
    }

    public static void GotoCam( string inName, float inTime, iTween.EaseType inEaseType, float inDelay ) 
    {
      Transform t;
      if (mTransDictionary.TryGetValue(inName, out t)) {
        // Position and rotation tween together with the same time, ease and delay; the move also
        // clears any queued cuts when it starts.
        DoMoveTo(t.position, inTime, inEaseType, inDelay );
        DoRotateTo(t.rotation.eulerAngles, inTime, inEaseType, inDelay );
      } else {
        Debug.LogWarning("Unable to find transform, " + inName +". Was it registered with RegisterCams()?");
      }
    }

    public static void PlayCam( string inName, bool inLoop ) 
    {
      Transform t;
      if (mTransDictionary.TryGetValue(inName, out t)) {
        // The registered transform must carry a CutScene component, which plays itself; this
        // method only looks it up.
        CutScene cutScene = t.GetComponent<CutScene>();
        if ( cutScene != null ) {
          cutScene.Play(inLoop);
        } else {
          Debug.LogWarning("Unable to play cutscene, " + inName +". Did you use CutScene Component?");
        }
      } else {
        Debug.LogWarning("Unable to find transform, " + inName +". Was it registered with RegisterTransforms()?");
      }
    }


    // Camera Cuts ------------------------------
    public static bool GetCutsPlaying() 
    {
      return bCutsPlaying;
    }

    public static void ClearCuts() 
    {
      mCuts.Clear();
      if (CamGO)
      {
        // Cancels a cut fade still waiting on Invoke so it cannot fire after its cut is gone; play
        // flags and nCutIndex are left as they are.
        CamGO.GetComponent<Cam>().CancelInvoke("CutFade");
      }
    }

    public static void QueueCut( Transform[] inPathPts, Transform[] inLookPts, float inDuration ) 
    {
      // A null path is dropped without a warning; look points may be null, and then a single path
      // point supplies the rotation.
      if ( inPathPts != null ) 
      {
        CamCut camCut = new CamCut();
        camCut.mPathPts = inPathPts;
        camCut.mLookPts = inLookPts;
        camCut.fDuration = inDuration;
        mCuts.Add(camCut);
      }
    }

    public static void QueueCut( Transform[] inPathPts, Transform[] inLookPts, float inDuration, Color inFadeColor, float inFadeTime ) 
    {
      if ( inPathPts != null ) 
      {
        CamCut camCut = new CamCut();
        camCut.mPathPts = inPathPts;
        camCut.mLookPts = inLookPts;
        camCut.fDuration = inDuration;
        // The fade is scheduled inDuration minus inFadeTime into the cut, so a duration of 3 and a
        // fade of 1 start covering at 2 s.
        camCut.bFade = true;
        camCut.cFadeColor = inFadeColor;
        camCut.fFadeTime = inFadeTime;
        mCuts.Add(camCut);
      }
    }

    public static void PlayCuts(bool inLoop, EmptyEvent inOnComplete) 
    {
      // If this camera is not set call the init
      if ( CamGO == null ) {
        CamGO = GetCameraGO(CamType.World);
      }

      // Stops tweens on the parent, so a pending DoMoveTo cannot later fire its start callback and
      // clear this queue.
      StopTweens();
      cbCutComplete = inOnComplete;
      if ( mCuts.Count > 0 ) 
      {
        bCutsPlaying = true;
        bCutsLooping = inLoop;
        nCutIndex = 0;
        // Only the first cut's fade is scheduled here; UpdateCuts schedules each later one as
        // playback reaches that cut.
        if (mCuts[0].bFade) 
        {
          CamGO.GetComponent<Cam>().SetupCutFade(mCuts[0]) ;
        }
      } else {
        Debug.LogWarning("No Camera Cuts - call QueueCut() before playing queue");
      }
    }


    public static void StopCuts( bool inFlush ) 
    {
      bCutsPlaying = false;
      // Resets the interrupted cut's elapsed time; the guard avoids indexing past the end of a
      // list that was cleared.
      if ( nCutIndex < mCuts.Count ) 
      {
        mCuts[nCutIndex].fTime = 0;
      }
      nCutIndex = 0;
      if ( inFlush ) 
      {
        mCuts.Clear();
      }
      if (CamGO)
      {
        // Only a fade not yet started is cancelled; a fade tween already running continues.
        CamGO.GetComponent<Cam>().CancelInvoke("CutFade");
      }
    }


  // Private --------------------------------------------------

  void Update () 
  {
    // Runs on the Cam component added to the parent; cuts advance only while bCutsPlaying is set.
    if ( bCutsPlaying ) 
    {
      UpdateCuts();
    }
  }

  void UpdateCuts() 
  {
    if(nCutIndex < mCuts.Count) 
    {
      // Progress from 0 to just under 1 through the cut; time is added only after the camera is
      // placed, so the first frame of a cut shows 0. A 2 s cut at fTime 0.5 gives 0.25.
      float partPerc = mCuts[nCutIndex].fTime / mCuts[nCutIndex].fDuration;
      // start cut
      if (mCuts[nCutIndex].mPathPts != null) 
      {
        // Several points form a path walked by percentage; a single point is a fixed shot, snapped
        // to directly.
        if ( mCuts[nCutIndex].mPathPts.Length > 1 ) {
          iTween.PutOnPath(CamGO, mCuts[nCutIndex].mPathPts, partPerc );
        } else {
          CamGO.transform.position = mCuts[nCutIndex].mPathPts[0].position;
        }
      }

      if ( mCuts[nCutIndex].mLookPts != null ) 
      {
        if ( mCuts[nCutIndex].mLookPts.Length > 1 ) {
          // The look target follows its own path at the same percentage, so aim and position move
          // in step.
          CamGO.transform.LookAt(iTween.PointOnPath(mCuts[nCutIndex].mLookPts, partPerc ));
        } else {
          CamGO.transform.LookAt(mCuts[nCutIndex].mLookPts[0]);
        }
      } else if ( mCuts[nCutIndex].mPathPts != null && mCuts[nCutIndex].mPathPts.Length == 1 ) {
        CamGO.transform.rotation = mCuts[nCutIndex].mPathPts[0].rotation;
      }

      // increment time
      mCuts[nCutIndex].fTime += Time.deltaTime;
      // Time past fDuration is dropped, so every cut starts again from 0.
      if ( mCuts[nCutIndex].fTime >= mCuts[nCutIndex].fDuration) 
      {
        // toggle completed
        mCuts[nCutIndex].fTime = 0;
        nCutIndex++;
        if ( nCutIndex >= mCuts.Count ) 
        {
          if ( bCutsLooping ) 
          {
            nCutIndex = 0;
          } else {
            bCutsPlaying = false;
          }
          // Fires at the end of every pass, so a looping queue calls it once per loop.
          if (cbCutComplete != null)
          {
            cbCutComplete();
          }
        }
        // Scheduled as the next cut begins, so its fade lands at that cut's end.
        if (bCutsPlaying && nCutIndex < mCuts.Count && mCuts[nCutIndex].bFade) 
        {
          SetupCutFade(mCuts[nCutIndex]) ;
        }
      }
    }
  }

  void SetupCutFade( CamCut inCut) 
  {
    // CutFade starts fFadeTime before the cut ends, so the screen is fully covered at the switch;
    // a duration of 2 and a fade of 0.5 invoke it at 1.5 s.
    Invoke("CutFade", inCut.fDuration - inCut.fFadeTime);
  }

  void CutFade() 
  {
    // Reads nCutIndex when it fires, which is still the scheduling cut while the delay is shorter
    // than its duration.
    DoFade(mCuts[nCutIndex].cFadeColor, 0, 1.0f, mCuts[nCutIndex].fFadeTime, false);
    // Clears over fFadeTime after waiting fFadeTime, which is into the next cut, then destroys the
    // quad.
    iTween.FadeTo(Fader, iTween.Hash ("amount", 0f, "time", mCuts[nCutIndex].fFadeTime, "delay", mCuts[nCutIndex].fFadeTime, "oncomplete", "CallbackFadeDestroy", "oncompletetarget", CamGO ));
  }


  // Helpers  ------------------------------------------
  public static Transform[] GetPathFromParent( Transform inParentTransform ) 
  {
    // Returns null, which QueueCut ignores.
    if ( inParentTransform == null ) {
      return null;
    }

    int nChildren = inParentTransform.GetChildCount();
    List<Transform> tList = new List<Transform>(); 
    if ( nChildren > 0 )
    {
      for ( int ii = 0; ii < nChildren; ii++ ) 
      {
        tList.Add(inParentTransform.GetChild(ii));
      }
      Transform[] tArray = tList.ToArray();
      // Children are ordered by a culture-aware string comparison, not numerically: P1, P10 and P2
      // come out in that order, so P2 follows P10 unless names are padded, as in P02.
      Array.Sort(tArray, delegate(Transform a, Transform b) {
        return System.String.Compare(a.name, b.name);
      });
      return tArray;
    } else {
      // A parent without children becomes a one-point path, which UpdateCuts treats as a fixed
      // shot using its position and rotation.
      tList.Add(inParentTransform);
      return tList.ToArray();
    }
  }

  void OnDestroy () 
  {
    // Clears shared references so the next static call finds a camera and builds a new parent;
    // queued cuts and play flags persist.
    CamGO = null;
    Fader = null;
    mTransDictionary.Clear();
  }

  void CallbackDoCallback() 
  {
    if (cbFadeCallback != null) 
    {
      cbFadeCallback();
    }
  }
  void CallbackFadeDestroy() 
  {
    // The quad may already have been destroyed by an earlier completion, hence the check.
    if (Fader) 
    {
      Destroy(Fader);
      Fader = null;
    }
  }

  void CallbackClearCuts() 
  {
    Cam.ClearCuts();
  }

  private static GameObject GetCameraGO( CamType inType ) 
  {
    Camera cam = null;
    // Loop through cams, find correct one
    for( int ii = 0; ii < Camera.allCameras.Length; ii++ ) 
    {
      // Takes the first camera in Camera.allCameras that matches the type: perspective for World,
      // orthographic for UI.
      if ( inType == CamType.World && !Camera.allCameras[ii].isOrthoGraphic  ) // Perspective
      {
        cam = Camera.allCameras[ii];
        break;
      } else if ( inType == CamType.UI && Camera.allCameras[ii].isOrthoGraphic  ) { // Orthographic
        cam = Camera.allCameras[ii];
        break;
      }
    }

    // return gameobject
    if (cam) 
    {
      if ( inType == CamType.World) 
      {
        // Each World request builds another parent at the camera's pose, and callers cache it in
        // CamGO; reparenting keeps the camera's world pose, so its local position is zero, which
        // DoShakeStop restores.
        GameObject gO = new GameObject("CamParent");
        gO.AddComponent<Cam>();
        gO.transform.position = cam.transform.position;
        gO.transform.rotation = cam.transform.rotation;
        cam.transform.parent = gO.transform;
        return gO;
      } else {
        return cam.gameObject;
      }
    } else {
      // No camera of the requested type exists.
      return null;
    }
  }
}

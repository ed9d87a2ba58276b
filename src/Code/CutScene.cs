/*
 * Plays a cut scene made of camera cuts set up in the inspector. Play stops Cam's tweens, clears
 * its queued cuts, and queues one cut per CamCut. Each cut takes its positions from the "Path"
 * child of its CutRoot and its look targets from the "Look" child. Play then starts the cuts,
 * looping or not. When they finish, the completion callback sends MsgOnComplete to MsgReceiver.
 */
using System;
using UnityEngine;

[Serializable]
public class CamCut 
{
  public Transform CutRoot;
  public bool FadeAtEnd;
  public float Duration = 1.0f;
  public float FadeTime = 0.5f;
  public Color FadeColor = Color.black;
}
public class CutScene : MonoBehaviour 
{
  public bool PlayOnAwake;
  public CamCut[] CamCuts;
  public Transform MsgReceiver;
  public string MsgOnComplete;
  public string MsgOnSkip;

  void Awake () 
  {
    if ( PlayOnAwake ) 
    {
      Play(false);
    }
  }

  public void Play( bool inLoop ) 
  {
    // With an empty array nothing is stopped or played, and no completion message is sent.
    if ( CamCuts.Length > 0 ) 
    {
      Cam.StopTweens();
      Cam.ClearCuts();
      for ( int ii = 0; ii < CamCuts.Length; ii++) 
      {
        // Only cuts with FadeAtEnd pass FadeColor and FadeTime; other cuts ignore those fields.
        if ( CamCuts[ii].FadeAtEnd ) 
        {
          Cam.QueueCut( Cam.GetPathFromParent(CamCuts[ii].CutRoot.FindChild("Path")), Cam.GetPathFromParent(CamCuts[ii].CutRoot.FindChild("Look")), CamCuts[ii].Duration, CamCuts[ii].FadeColor, CamCuts[ii].FadeTime);
        } else {
          Cam.QueueCut( Cam.GetPathFromParent(CamCuts[ii].CutRoot.FindChild("Path")), Cam.GetPathFromParent(CamCuts[ii].CutRoot.FindChild("Look")), CamCuts[ii].Duration);
        }
      }
      Cam.PlayCuts(inLoop, new Cam.EmptyEvent(CallbackOnComplete));
    }
  }

  void CallbackOnComplete() 
  {
    // Nothing is sent when no receiver is set or the message name is empty.
    if ( MsgReceiver && MsgOnComplete.Length > 0 ) 
    {
      MsgReceiver.SendMessage(MsgOnComplete);
    }
  }
}

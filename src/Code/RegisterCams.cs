using UnityEngine;

/*
 * Add RegisterCams component to GameObject which contains multiple cameras.
 * This will register the transforms by name with Cam for use by
 * Cam.GetCam, Cam.GotoCam and Cam.PlayCam.
*/
public class RegisterCams : MonoBehaviour 
{
  public bool IncludeChildren = true;

  void Awake () 
  {
    if ( IncludeChildren ) 
    {
      // GetComponentsInChildren also returns this object's own transform. Awake registers before
      // other Start calls.
      Cam.RegisterCams(gameObject.GetComponentsInChildren<Transform>());
    } else {
      Cam.RegisterCam(transform);
    }
  }
}

/*
 * On Start, registers this transform for a shadow, with its size and local Y offset, when the game
 * and level manager exist.
 */
using UnityEngine;

public class ShadowTarget : MonoBehaviour {
  
  public float fLocalY = 0.0f;
  public float fSize = 2.0f;
  
  private void Start () 
  {
    if ((Game.Instance != null) && (Game.Instance.GetLevelManager != null))
    {
      Game.Instance.GetLevelManager.RegisterTransformForShadow(transform, fSize, fLocalY);
    }
  }

}

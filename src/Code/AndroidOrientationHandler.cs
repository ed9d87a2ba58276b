/*
 * Locks the screen to landscape-left during Awake, then lets it auto-rotate once Start runs.
 */
using UnityEngine;

public class AndroidOrientationHandler : MonoBehaviour
{
     private void Awake()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    // Use this for initialization
    void Start ()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}

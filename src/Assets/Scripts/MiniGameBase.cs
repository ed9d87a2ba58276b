using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All GojiMiniGames need to inherit from this class.  Provides main
/// vars that all Goji Minigames should be using.
/// </summary>
public abstract class MiniGameBase : MonoBehaviour 
{
    //Class Constants:
    //-----------------------------
    protected const int ACCEL_MEMORY_SIZE = 30;                 //How many sampled accel points to remember
    protected const float SPEED_CHECK_DELAY = 1.0f;             //Time inbetween speed checks
    protected const float ACCEL_SPEED_FAST = 0.66f;             //Number scored above this value will be considered FAST
    protected const float ACCEL_SPEED_NORM = 0.33f;             //Number scored above this value but below FAST will be considered NORMAL
    protected const float ACCEL_SPEED_SLOW = 0.05f;             //Number scored above this value but below NORMAL will be considered SLOW
    public const float POPUP_WINDOW = 1.5f;                     //How long to show the Goji Feedback popup win/lose/draw window for

    public enum eState
    {
        Intro,
        Normal,
        Outro,
        Done,
    };

    // variables used by all minigames inheriting
    //   from this class
    protected eState State;
    protected bool bPaused;
    protected float fSpeed;
    protected List<float> mAccelPts = new List<float>();
    protected float[] CheckStarPointsValueChecks;

    private bool[] bGotStars = new bool[3];

    public void UpdateDeviceInput()
    {
        if(DeviceManager.Instance.IsConnected())
        {
            // An intensity of 2 gives 0.667. While disconnected, fSpeed keeps its last value.
            fSpeed = DeviceManager.Instance.GetIntensity() / 3.0f;
        }
    }

    /// <summary>
    /// Awards at most one star per call, always the lowest one not yet earned. If fTotal passes all
    /// three thresholds at once, star 1 is awarded now and stars 2 and 3 on later calls, provided
    /// the total stays above them.
    /// </summary>
    public void UpdateStarCount(float fTotal)
    {
        //recieve the total speed from CheckStarPoints and then award stars depending
        //   on how many are reached
        if(CheckStarPointsValueChecks != null && CheckStarPointsValueChecks.Length >= 3)
        {
            if((fTotal > CheckStarPointsValueChecks[0] && bGotStars[0] == false) ||
                    (fTotal > CheckStarPointsValueChecks[1] && bGotStars[1] == false) ||
                    (fTotal > CheckStarPointsValueChecks[2] && bGotStars[2] == false))
            {
                GuiListener.Instance.GotStar();
                for(int nIndex = 0; nIndex < bGotStars.Length; ++nIndex)
                {
                    if(bGotStars[nIndex] == false)
                    {
                        bGotStars[nIndex] = true;
                        // Star numbers are 1-based, so child classes receive 1, 2 or 3.
                        GameAwardStar(nIndex+1);
                        // Forces the loop to end so only this one star is granted.
                        nIndex = bGotStars.Length;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Abstract method created so that child classes can react to 
    ///    earning stars and doing stuff such as updating animations
    /// </summary>
    /// <param name="nStarFillLevel">the specific star that we've earned</param>
    public abstract void GameAwardStar(int nStarFillLevel);

    /// <summary>
    /// Abstract method created so that child classes will start up
    /// </summary>
    public abstract void GameStart();
}

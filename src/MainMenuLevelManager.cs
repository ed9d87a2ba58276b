/*
 * Starts music on the music channel when built and holds a menu-punched flag; each fixed step only
 * polls input and skips the base update.
 */
using UnityEngine;

public class MainMenuLevelManager : LevelManager
{
    private bool bHasPunchedScreen;

    public bool GetMenuPunched { get { return bHasPunchedScreen; } set { bHasPunchedScreen = value; } }

    public MainMenuLevelManager(Game theGame) : base(theGame)
    {
        Sound.PlaySound(Sound.eSoundID.eMusic, true, Sound.eChannels.eMusic);
    }

    public override void FixedUpdate()
    {
        GojiInput.Instance.FixedUpdate();
    }
}

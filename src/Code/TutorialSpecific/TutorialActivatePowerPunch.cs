/*
 * Tutorial step that waits for a single punch trigger while dodges are disabled, then hands off to
 * TutorialPowerRetaliate.
 */
using UnityEngine;

public class TutorialActivatePowerPunch : TutorialBase
{
    Player thePlayer;

    public TutorialActivatePowerPunch(TutorialBase theBase): base()
    {
        theTutorialManager = theBase.TutorialManager;
        sTutorialMessage = "Hit any punch button to activate the power punch!";
        sCombineButtonText = "or";
        eButton1 = eDisplayButton.eX;
        eButton2 = eDisplayButton.eA;
        thePlayer = Game.Instance.GetBattleLevelManager.GetPlayer();
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.leftDodge | GojiInput.InputMask.rightDodge;
    }

    public override void SwitchState()
    {
        TutorialManager.CurrentState = new TutorialPowerRetaliate(this);
    }

    protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
        // Input is ignored while the player is in recovery.
        if ((thePlayer.BoxerControlState & BoxerState.InRecovery) == 0)
        {
            // The comparison is exact equality, so both triggers pressed together, or a trigger
            // combined with another input, does not count.
            if (theInput == GojiInput.InputMask.rightTrig || theInput == GojiInput.InputMask.leftTrig)
            {
                GuiListener.Instance.StartHidingTutorial(1.7f);
                // Dodges are re-enabled here before the next step sets its own disabled buttons.
                GojiInput.Instance.DisabledButtons = GojiInput.InputMask.none;
                bStatusCompleteTutorial = true;
                return true;
            }
        }
        return false;
    }
}

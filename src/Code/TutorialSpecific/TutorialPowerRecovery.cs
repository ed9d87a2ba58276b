/*
 * Tutorial step shown after a knockdown. It grants one recovery star and refreshes the HUD star
 * display. It completes once the player has recovered or presses a two-button recovery input, then
 * moves to TutorialLast.
 */
using UnityEngine;

public class TutorialPowerRecovery : TutorialBase
{
    public TutorialPowerRecovery(TutorialBase theBase): base()
    {
        theTutorialManager = theBase.TutorialManager;
        // The button wording depends on whether DeviceManager reports a connected device.
        if (!DeviceManager.Instance.IsConnected())
        {
            sTutorialMessage = "You've been knocked down\nHit both Punch buttons to use a purple star to recover!\nIf you don't have any purple stars, alternate punches!";
        }
        else
        {
            sTutorialMessage = "You've been knocked down\nHit AX to use a purple star to recover!\nIf you don't have any purple stars, alternate punches!";
        }
        sCombineButtonText = "+";
        eButton1 = eDisplayButton.eX;
        eButton2 = eDisplayButton.eA;
        Stats.Instance.SetLocalStarValue(eStar.Recovery, 1);
        (Game.Instance.GetGuiManager.GuiForm as GuiFormHUD).PutInStarValues(eStar.Recovery);
    }

    public override void SwitchState()
    {
        TutorialManager.CurrentState = new TutorialLast(this);
    }

    protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
        // Any one of three conditions completes the step: the player is no longer knocked out, or
        // exactly both dodges arrive as one input mask, or exactly both triggers do.
        if (!Game.Instance.GetBattleLevelManager.GetPlayer().GetStateActive(BoxerState.KnockedOut)
        || theInput == (GojiInput.InputMask.leftDodge | GojiInput.InputMask.rightDodge)
        || theInput == (GojiInput.InputMask.leftTrig | GojiInput.InputMask.rightTrig))
        {
            GuiListener.Instance.StartHidingTutorial(3);
            bStatusCompleteTutorial = true;
            return true;
        }
        return false;
    }
}

/*
 * Teaches the power punch setup: it grants one Punch star, refreshes the HUD's star display,
 * blocks dodges, and completes only when both punch triggers arrive together, after which
 * SwitchState creates the activation step.
 */
using UnityEngine;

public class TutorialPowerPunchPrep : TutorialBase
{
    public TutorialPowerPunchPrep(TutorialBase theBase): base()
    {
        theTutorialManager = theBase.TutorialManager;

        if (!DeviceManager.Instance.IsConnected())
        {
            sTutorialMessage = "Press both punch buttons to prepare your power punch!\nYou can perform a power punch\nwhen you have red star power.";
        }
        else
        {
            sTutorialMessage = "Press both punch buttons to prepare your power punch!\nYou can perform a power punch\nwhen you have red star power.";
        }
        sCombineButtonText = "+";
        eButton1 = eDisplayButton.eX;
        eButton2 = eDisplayButton.eA;
        // Setting the Punch star to 1 gives the red star power the message mentions, and
        // PutInStarValues shows it on the HUD.
        Stats.Instance.SetLocalStarValue(eStar.Punch, 1);
        (Game.Instance.GetGuiManager.GuiForm as GuiFormHUD).PutInStarValues(eStar.Punch);
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.leftDodge | GojiInput.InputMask.rightDodge;
    }

    public override void SwitchState()
    {
        theTutorialManager.CurrentState = new TutorialActivatePowerPunch(this);
    }

    protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
        // Needs both trigger bits in one mask; leftTrig alone or rightTrig alone returns false.
        if (theInput == (GojiInput.InputMask.leftTrig | GojiInput.InputMask.rightTrig))
        {
            GuiListener.Instance.StartHidingTutorial(.1f);
            GojiInput.Instance.DisabledButtons = GojiInput.InputMask.none;
            bStatusCompleteTutorial = true;
            return true;
        }
        return false;
    }
}

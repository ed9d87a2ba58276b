/*
 * First tutorial step: built straight from the TutorialManager, it shows the dodge prompt with Y
 * or B, blocks both punch triggers and zeroes the Punch, Recovery and Retaliate stars; a dodge
 * ends it and SwitchState hands over to the punch step.
 */
using UnityEngine;

public class TutorialDodge : TutorialBase
{
    public TutorialDodge(TutorialManager theManager) : base()
    {
        theTutorialManager = theManager;
        sTutorialMessage = "Dodge by pressing a dodge button.";
        sCombineButtonText = "or";
        eButton1 = eDisplayButton.eY;
        eButton2 = eDisplayButton.eB;
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.leftTrig | GojiInput.InputMask.rightTrig;
        Stats.Instance.SetLocalStarValue(eStar.Punch, 0);
        Stats.Instance.SetLocalStarValue(eStar.Recovery, 0);
        Stats.Instance.SetLocalStarValue(eStar.Retaliate, 0);
    }

    public override void SwitchState()
    {
        TutorialManager.CurrentState = new TutorialPunch(this);
    }

    protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
        // Only an exact single dodge mask matches; a mask with any other bit set is ignored.
        if (theInput == GojiInput.InputMask.rightDodge || theInput == GojiInput.InputMask.leftDodge)
        {
            GuiListener.Instance.StartHidingTutorial(.8f);
            GojiInput.Instance.DisabledButtons = GojiInput.InputMask.none;
            bStatusCompleteTutorial = true;
            return true;
        }
        return false;
    }
}

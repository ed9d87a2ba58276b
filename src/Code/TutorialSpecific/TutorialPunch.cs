/*
 * Teaches a basic punch with X or A while dodges are blocked; either single trigger completes it
 * and SwitchState moves to the health meter step.
 */
using UnityEngine;

public class TutorialPunch : TutorialBase
{
    public TutorialPunch(TutorialBase theBase) : base()
    {
        // Inherits the manager from the dodge step that created it.
        theTutorialManager = theBase.TutorialManager;
        sTutorialMessage = "Hit a punch button to punch.";
        sCombineButtonText = "or";
        eButton1 = eDisplayButton.eX;
        eButton2 = eDisplayButton.eA;
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.leftDodge | GojiInput.InputMask.rightDodge;
    }

    public override void SwitchState()
    {
        TutorialManager.CurrentState = new TutorialHealthBar(this);
    }

    protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
        // Exact comparison: both triggers pressed together produce a combined mask and do not
        // count here.
        if (theInput == GojiInput.InputMask.rightTrig || theInput == GojiInput.InputMask.leftTrig)
        {
            GuiListener.Instance.StartHidingTutorial(.7f);
            GojiInput.Instance.DisabledButtons = GojiInput.InputMask.none;
            bStatusCompleteTutorial = true;
            return true;
        }
        return false;
    }
}

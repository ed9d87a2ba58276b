/*
 * Shows the health meter explanation, copying the manager from the previous step, and waits for a
 * single punch trigger; SwitchState then moves on to the power meter step.
 */
using UnityEngine;

public class TutorialHealthBar : TutorialBase
{
    public TutorialHealthBar(TutorialBase theBase): base()
    {
        theTutorialManager = theBase.TutorialManager;
        sTutorialMessage = "This is your health meter.\nIt goes down when you are punched by an opponent.\nPunch to continue.";
        // Dodges are blocked so only a punch can advance this step; completion re-enables every
        // button.
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.leftDodge | GojiInput.InputMask.rightDodge;
    }

    public override void SwitchState()
    {
        TutorialManager.CurrentState = new TutorialStaminiaBar(this);
    }

    protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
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

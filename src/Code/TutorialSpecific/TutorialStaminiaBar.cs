/*
 * Explains the power meter, wording the hint around exercise when DeviceManager reports a
 * connection, and completes on a single punch trigger; SwitchState stops the new power bar
 * animation and then moves to the power punch preparation step.
 */
using UnityEngine;

public class TutorialStaminiaBar : TutorialBase
{
    public TutorialStaminiaBar(TutorialBase theBase): base()
    {
        theTutorialManager = theBase.TutorialManager;
        if (!DeviceManager.Instance.IsConnected())
        {
            sTutorialMessage = "This is your power meter.\nHigher power makes you hit harder.\nPunch to continue.";
        }
        else
        {
            sTutorialMessage = "This is your power meter.\nExercise faster to hit harder.\nPunch to continue.";
        }
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.leftDodge | GojiInput.InputMask.rightDodge;
    }

    public override void SwitchState()
    {
        // The power bar animation is stopped before the state is replaced, so it does not keep
        // running into the next step.
        ContainerStaminia.Instance.StopNewPowerBarAnimation();
        TutorialManager.CurrentState = new TutorialPowerPunchPrep(this);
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

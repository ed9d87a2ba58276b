/*
 * Tutorial step that gives one retaliate star, blocks the punch triggers and waits for both dodge
 * buttons together. On success the AI boxer throws a punch, and SwitchState hands the next step to
 * CoroutineMaster.
 */
using UnityEngine;

public class TutorialPowerRetaliate : TutorialBase
{
    public TutorialPowerRetaliate(TutorialBase theBase): base()
    {
        theTutorialManager = theBase.TutorialManager;
        sTutorialMessage = "You can retaliate from an attack with use of your green stars.\nPress both dodge buttons.";
        sCombineButtonText = "+";
        eButton1 = eDisplayButton.eY;
        eButton2 = eDisplayButton.eB;
        Stats.Instance.SetLocalStarValue(eStar.Retaliate, 1);
        (Game.Instance.GetGuiManager.GuiForm as GuiFormHUD).PutInStarValues(eStar.Retaliate);
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.leftTrig | GojiInput.InputMask.rightTrig;
    }

    public override void SwitchState()
    {
        CoroutineMaster.RegisterCoroutine(StartTiredTutorial, 2);
    }

    void StartTiredTutorial()
    {
        // Buttons are cleared first and the TutorialTired constructor then blocks the triggers
        // again, so this order must stay.
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.none;
        if (!DeviceManager.Instance.IsConnected())
        {
            theTutorialManager.CurrentState = new TutorialTired(this);
        }
        else
        {
            // With a device connected the tired message is skipped: the new TutorialTired still
            // readies the Shadow, and its SwitchState runs at once to start the special punch
            // sequence.
            new TutorialTired(this).SwitchState();
        }
    }

    protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
        if (theInput == (GojiInput.InputMask.leftDodge | GojiInput.InputMask.rightDodge))
        {
            GuiListener.Instance.StartHidingTutorial(2);
            bStatusCompleteTutorial = true;
            Game.Instance.GetBattleLevelManager.GetAIBoxer().Punch(Game.Instance.GetBattleLevelManager.GetAIBoxer().GetPunch());
            return true;
        }
        return false;
    }
}

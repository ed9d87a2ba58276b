/*
 * Tutorial step that makes the AI Shadow start punching and, without a connected device, tires the
 * player and tells them to dodge. It completes once the player is out of recovery and the Shadow
 * is in control. It then blocks all four buttons, has the Shadow throw its special punch, and
 * switches to TutorialPowerRecovery.
 */
using UnityEngine;

public class TutorialTired : TutorialBase
{
    Player thePlayer;
    Shadow theShadow;

    public TutorialTired(TutorialBase theBase): base()
    {
        theTutorialManager = theBase.TutorialManager;
        thePlayer = Game.Instance.GetBattleLevelManager.GetPlayer();
        theShadow = Game.Instance.GetBattleLevelManager.GetAIBoxer() as Shadow;
        theShadow.bShouldPunch = true;
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.leftTrig | GojiInput.InputMask.rightTrig;

        if (!DeviceManager.Instance.IsConnected())
        {
            sTutorialMessage = "When you are tired, dodge until you recover!";
            thePlayer.TutorialGotTired();
        }
    }

    public override void SwitchState()
    {
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.leftTrig | GojiInput.InputMask.rightTrig | GojiInput.InputMask.leftDodge | GojiInput.InputMask.rightDodge;
        CoroutineMaster.RegisterCoroutine(ThrowShadowSpecial, .7f);
    }

    void ThrowShadowSpecial()
    {
        theShadow.UseSpecialPunch();
        // The calls are chained, so the recovery step starts only after both scheduled waits, 0.7
        // and then 1.5.
        CoroutineMaster.RegisterCoroutine(StartPowerRecovery, 1.5f);
    }

    void StartPowerRecovery()
    {
        GuiListener.Instance.StartHidingTutorial(.1f);
        GojiInput.Instance.DisabledButtons = GojiInput.InputMask.none;
        TutorialManager.CurrentState = new TutorialPowerRecovery(this);
    }

    protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
        // The input itself is ignored; only the player's and the Shadow's state decide completion.
        if ((thePlayer.BoxerControlState & BoxerState.InRecovery) == 0 && theShadow.BoxerInControl)
        {
            bStatusCompleteTutorial = true;
            return true;
        }
        return false;
    }
}

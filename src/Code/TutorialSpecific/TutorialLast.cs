/*
 * Final step: greets the player by name, sets the AI boxer's damage modifier to 1.0, and never
 * completes, since no input is accepted and SwitchState does nothing.
 */
using UnityEngine;

public class TutorialLast : TutorialBase
{
    public TutorialLast(TutorialBase theBase): base()
    {
        theTutorialManager = theBase.TutorialManager;
        sTutorialMessage = "Knock me out, " + CharacterModel.Instance.GetNameOfPlayer();
        (Game.Instance.GetBattleLevelManager.GetAIBoxer() as Shadow).fDmgMod = 1.0f;
    }

    public override void SwitchState()
    {}

    protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
        return false;
    }
}

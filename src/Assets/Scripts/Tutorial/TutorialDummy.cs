using UnityEngine;

public class TutorialDummy : TutorialBase
{
    public TutorialDummy(TutorialManager theManager) : base()
    {
        theTutorialManager = theManager;
    }

    //No need to implement unless you are somehow calling it.
   public override void SwitchState()
    {
    }
   /// <summary>
   /// Always false, so this state never advances through CompleteCorrectTutorial.
   /// </summary>
   protected override bool CheckForTheTutorial(GojiInput.InputMask theInput)
    {
        return false;
    }
}

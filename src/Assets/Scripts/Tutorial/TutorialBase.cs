/*
 * Base for one step of a tutorial chain. Input goes to CompleteCorrectTutorial, and the subclass's
 * CheckForTheTutorial decides whether the step is done and sets bStatusCompleteTutorial.
 * NextTutorial then calls SwitchState, in which subclasses install the next step on the shared
 * TutorialManager.
 */
using UnityEngine;

public abstract class TutorialBase : IGovernObjects
{
 
    protected TutorialManager theTutorialManager;
    protected string sTutorialMessage = string.Empty;
    public string sCombineButtonText = string.Empty;
    public eDisplayButton eButton1 = eDisplayButton.eNone;
    public eDisplayButton eButton2 = eDisplayButton.eNone;

    protected bool bStatusCompleteTutorial;
    protected bool bShowedTutorialMessageOnce;
    bool bPaused;

    public TutorialManager TutorialManager
    {
        get { return theTutorialManager; }
        set { theTutorialManager = value; }
    }

    public void CompleteCorrectTutorial(GojiInput.InputMask theInput)
    {
        if (bShowedTutorialMessageOnce && !bPaused && CheckForTheTutorial(theInput))
        {
            NextTutorial();
        }
    }

    public abstract void SwitchState();

    /// <summary>
    /// Reading the message marks it shown, so a step cannot complete from input before its message
    /// has been fetched.
    /// </summary>
    public virtual string TutorialMessage{get{bShowedTutorialMessageOnce = true; return sTutorialMessage;}}

    public void NextTutorial()
    {
        if (bStatusCompleteTutorial)
        {
            SwitchState();
        }
    }

    public void Pause()
    {
        bPaused = true;
    }

    public void UnPause()
    {
        bPaused = false;
    }

    protected abstract bool CheckForTheTutorial(GojiInput.InputMask theInput);
}

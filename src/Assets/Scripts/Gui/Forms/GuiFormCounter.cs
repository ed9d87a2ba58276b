/*
 * Runs the count shown after a round ends. The constructor saves the calling form so play can
 * return to it. Setup then takes one of two paths. If either side has more than two knockdowns,
 * the match ends and the wrap-up form takes over. Otherwise a one-second coroutine sets bGoNow and
 * shows the counter. From then on, Update steps nCounterNumber through the nine atlas cells,
 * replaying the CounterDown animation for each, and opens the KO form after the last one. If the
 * revive event fires first, GotOutofCounter unpauses the game and restores the saved form.
 */
using UnityEngine;
using System.Collections;

public class GuiFormCounter : GuiFormController
{
	#region Static ReadOnly Variables
	private const string sFormName		    = "Form_Counter";
	private const string sCounter		    = "Counter";
	private const string sNumberAtlas	    = "NumberAtlas";
	#endregion
	
	#region Private Variables
    private UnityEngine.Animation theCounter;
    private UnityEngine.MeshRenderer theNumberAtlas;
    //each entry is the offset of a number in the atlas
    private Vector2[] theCountPosition = { new Vector2( 0.0f/3.0f, 2.0f/3.0f ),
                                           new Vector2( 1.0f/3.0f, 2.0f/3.0f ),
                                           new Vector2( 2.0f/3.0f, 2.0f/3.0f ),
                                           new Vector2( 0.0f/3.0f, 1.0f/3.0f ),
                                           new Vector2( 1.0f/3.0f, 1.0f/3.0f ),
                                           new Vector2( 2.0f/3.0f, 1.0f/3.0f ),
                                           new Vector2( 0.0f/3.0f, 0.0f/3.0f ),
                                           new Vector2( 1.0f/3.0f, 0.0f/3.0f ),
                                           new Vector2( 2.0f/3.0f, 0.0f/3.0f ) }; 
    /// <summary>
    /// Index of the next atlas cell to show. It runs 0 to 8 for the cells, becomes 9 after the last
    /// cell plays and 10 just before the KO form opens. The cells run row by row from the top-left
    /// of a 3x3 atlas, so index 4 is (1/3, 1/3).
    /// </summary>
    private int    nCounterNumber;
    /// <summary>
    /// Stays false until the delay coroutine sets it, so Update does nothing during the wait.
    /// </summary>
    private bool bGoNow;
	#endregion

    public GuiFormCounter( GuiManager theManager, GuiFormController theForm )
    {
        theGuiManager   = theManager;
        theFormContainer= theForm.AccessFormContainer;
        theCurrentForm  = theForm.AccessCurrentForm;

        //Save previous form incase we exit the form or game without
        //finishing the process, there is no return then and this is how 
        //we can get back to where we where 
        theGuiManager.LastGUIStateFromPause = theForm;
        Setup();
    }
   
    public override void Setup()
    {
        ShowFormLoad( sFormName, false );
        SetupEvents();
        // Stops any coroutine still running on the shared Game object, such as an earlier delay,
        // before this form starts its own there.
        Game.Instance.StopAllCoroutines();
        theCounter = GetGuiItem( sCounter ).GetComponent<UnityEngine.Animation>();
        theNumberAtlas  = GetGuiItem( sNumberAtlas ).GetComponent<UnityEngine.MeshRenderer>();
        // Primes the material with the current cell, which is cell 0 on a new form.
        theNumberAtlas.material.SetTextureOffset("_MainTex", theCountPosition[nCounterNumber]);
        // The counter stays hidden until the delay coroutine reactivates it.
        theCounter.gameObject.SetActiveRecursively(false);
        bGoNow = false;
        BattleLevelManager theManager = (BattleLevelManager)Game.Instance.GetLevelManager;
        // More than two knockdowns on either side ends the match here instead of counting.
        if (theManager != null && Stats.Instance.GetEndofRoundDataForPlayer().nKnockDown > 2
            || Stats.Instance.GetEndofRoundDataForAI().nKnockDown > 2) {
            theManager.MatchIsOver();
            theGuiManager.GuiForm = new GuiFormWrapUp(theGuiManager, this);
        } else {
            Game.Instance.StartCoroutine(IEWaitForThisLongBeforeCountdown(1.0f));
        }
    }

    protected override void SetupEvents()
    {
        base.SetupEvents();
        // Uses the same knockdown limit as Setup, so the revive handler is attached only when a
        // countdown will actually run.
        if ( Stats.Instance.GetEndofRoundDataForPlayer().nKnockDown <= 2
            
            && Stats.Instance.GetEndofRoundDataForAI().nKnockDown <= 2)
        {
            GuiListener.Instance.evnt_RevivedFromCountDown +=new GuiListener.GuiEventHandlerNoParameters(GotOutofCounter); 
        }
    }

    public override void ClearEvents()
    {
        // Removing a freshly built delegate works because C# delegate equality compares the target
        // object and the method.
        GuiListener.Instance.evnt_RevivedFromCountDown  -= new GuiListener.GuiEventHandlerNoParameters(GotOutofCounter);
    }
	
	#region Update Implementation
    public override void Update()
    {
        if (bGoNow)
        {
            // After cell 8 finishes, nCounterNumber is 9. This bumps it to 10, the first branch
            // below is skipped, and the else-if opens the KO form in the same frame.
            if (!theCounter.isPlaying && nCounterNumber == theCountPosition.Length)
            {
                //This will add one mor time to our counting so we add in 
                //the go for the counter
                ++nCounterNumber;
            }
            // Each time the animation stops, shows the next cell, plays the tick sound and
            // animation, and advances the index.
            if (!theCounter.isPlaying && nCounterNumber < theCountPosition.Length)
            {
                Sound.PlaySound(Sound.eSoundID.eCountDown);
                theNumberAtlas.material.SetTextureOffset("_MainTex", theCountPosition[nCounterNumber]);
                theCounter.Play("CounterDown");
                ++nCounterNumber;
            }
            else if (nCounterNumber > theCountPosition.Length)
            {
                Game.Instance.StopAllCoroutines();
                // Builds the KO form first, then removes this form's objects.
                theGuiManager.GuiForm = new GuiFormKO(theGuiManager, this);
                FindFormAndRemove(this.GetType());
            }


        }
    }

	#endregion

	#region GuiListener Implementation
    public override void ClickUp(GameObject theObject, int nIndex)
    {
        
    }

    public override void ClickDown(GameObject theObject, int nIndex)
    {
        
    }

    public override void ClickExit(GameObject theObject, int nIndex)
    {
        
    }

    public void GotOutofCounter()
    {
        // Unpauses first, then restores the form saved in the constructor and reruns its Setup.
        LevelManager.Event_UnPauseGame();
        //this to prevent from being an infined loop, cause we reset the last
        //gui to null after its called from this
        theGuiManager.BackFromLastForm();
        theGuiManager.GuiForm.Setup();
        
    }
	#endregion		
    public System.Collections.IEnumerator IEWaitForThisLongBeforeCountdown(float fTimeWait)
    {
        yield return new WaitForSeconds(fTimeWait);
        bGoNow = true;
        // Unity's object test skips activation if the counter was destroyed during the wait, for
        // example when the form was replaced.
        if (theCounter)
        {
            theCounter.gameObject.SetActiveRecursively(true);
        }
    }
}

/*
 * Shows credits one line at a time. Setup fills a fixed list of lines and starts a
 * TrackTimeForMode timer. Each frame, Update spawns an animated CreditItem prefab under the form
 * for the next line whenever the timer's value reaches a new multiple of 3, and stops once the
 * list is used up. Back, from the button or the right controller's bottom button, goes to the
 * settings form.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiFormCredits : GuiFormController
{
	#region Static ReadOnly Variables
	private const string sFormName		    = "Form_Credits";
	private const string sBtnBack		    = "Back";
	#endregion

    #region Private Variables
    List<string> theCredits = new List<string>();
    /// <summary>
    /// Timer value at the last spawn. It keeps several frames that share one multiple-of-3 value
    /// from each spawning a line.
    /// </summary>
    int nPreviousSecond     = 0;
    TrackTimeForMode theTime;
    /// <summary>
    /// Index of the next line to show, which also equals the number of lines already shown.
    /// </summary>
    int nCreditLineCount    = 0;
    #endregion
    public GuiFormCredits( GuiManager theManager, GuiFormController theForm )
    {
        theGuiManager   = theManager;
        theFormContainer= theForm.AccessFormContainer;
        theCurrentForm  = theForm.AccessCurrentForm;
        Setup();
    }
   
    public override void Setup()
    {
        ShowFormLoad( sFormName, true );
        SetupEvents();
        SetCreditNames();
        // Built after the list is filled, since Update reads both on every frame.
        theTime = new TrackTimeForMode(1000);
    }

    protected override void SetupEvents()
    {
        base.SetupEvents();
        // Both handlers hang on the same event, so the bottom button plays the click sound and
        // goes back. ClearEvents detaches the same pair.
        GuiListener.Instance.evnt_RightControllerButtonBottom += new GuiListener.GuiEventHandlerNoParameters(Back);
        GuiListener.Instance.evnt_RightControllerButtonBottom += new GuiListener.GuiEventHandlerNoParameters(Gui.PlayClickSound);
    }
	
	#region Update Implementation
    public override void Update()
    {
        theTime.UpdateTime();
        // Because nPreviousSecond starts at 0, a value of 0 spawns nothing. The first line appears
        // at 3, the next at 6, then 9, and so on until every entry is shown.
        if (theTime.CurrentTime % 3 == 0 && theTime.CurrentTime != nPreviousSecond && nCreditLineCount < theCredits.Count)
        {
            // The prefab is loaded as its Animation component so the cast and Play act on it
            // directly.
            Animation theCreditObject = (Animation)GameObject.Instantiate(Resources.Load("Prefabs/GuiItem/CreditItem", typeof(Animation)));
            theCreditObject.GetComponent<TextMesh>().text = theCredits[nCreditLineCount];
            // Parenting to the current form keeps each spawned line among this form's objects.
            theCreditObject.transform.parent = theCurrentForm;
            theCreditObject.Play();
            nPreviousSecond = theTime.CurrentTime;
            ++nCreditLineCount;
        }
    }

	#endregion
	
	#region GuiListener Implementation
    public override void ClearEvents()
    {
        GuiListener.Instance.evnt_RightControllerButtonBottom -= new GuiListener.GuiEventHandlerNoParameters(Back);
        GuiListener.Instance.evnt_RightControllerButtonBottom -= new GuiListener.GuiEventHandlerNoParameters(Gui.PlayClickSound);
    }

    public override void ClickUp(GameObject theObject, int nIndex)
    {
        // The sound plays for any click, not only for Back.
        Gui.PlayClickSound(); 
        switch (theObject.name)
        {
            case sBtnBack:
                Back();
                break;
        }
    }

    public override void ClickDown(GameObject theObject, int nIndex)
    {
    }

    public override void ClickExit(GameObject theObject, int nIndex)
    {
        
    }
	#endregion
    /// <summary>
    /// Lines wrapped in ** serve as section headings within the same list. The order of the Add
    /// calls is the display order.
    /// </summary>
    private void SetCreditNames()
    {
        theCredits.Add("Obderex Entertainment Development Team");
        theCredits.Add("**Programming**");
        theCredits.Add("Alex Rivera - Programmer");
        theCredits.Add("Jordan Ellis - Programmer");
        theCredits.Add("Morgan Hale - Sr. Programmer");
        theCredits.Add("**Art**");
        theCredits.Add("Riley Quinn - 2D Concept Artist");
        theCredits.Add("Casey Norwood - 2D & 3D Artist");
        theCredits.Add("Taylor Brooks - 2D UI Artist");
        theCredits.Add("Jamie Foster - Animator");
        theCredits.Add("Avery Lane - Animator");
        theCredits.Add("**Audio**");
        theCredits.Add("Parker Reed - Sound Designer/Composer");
        theCredits.Add("**Quality Assurance**");
        theCredits.Add("Drew Bennett - QA Lead");
        theCredits.Add("Quinn Harper - QA Intern");
        theCredits.Add("Reese Walker - QA Intern");
        theCredits.Add("**Management**");
        theCredits.Add("Cameron Price - CEO");
        theCredits.Add("Logan Hayes - President/CCO");
        theCredits.Add("Skyler Grant - Director of Operations");
        theCredits.Add("Rowan Pierce - Technical Director");
        theCredits.Add("Emerson Cole - Creative Director");
        theCredits.Add("**QuaveRex Team**");
        theCredits.Add("Hayden Marsh - Co-founder");
        theCredits.Add("Sidney Marsh - Co-founder");
        theCredits.Add("Peyton Ward - Co-founder");
        theCredits.Add("Finley Stone - Lead Producer");
        theCredits.Add("Kendall Moore - Producer");
        theCredits.Add("Devon Shaw - Hardware Producer");
        theCredits.Add("Blair Dawson - Lead Programmer");
        theCredits.Add("Elliot Frost - Server Programmer");
        theCredits.Add("Harley Dunn - Programmer");
        theCredits.Add("Sawyer Knox - Lead Artist");
        theCredits.Add("Marlowe Fisher - Lead Quality Assurance");
        theCredits.Add("**Special Thanks To**");
        theCredits.Add("All the family members whose");
        theCredits.Add("support made this game possible");
        theCredits.Add("and the entire Obderex family");
        theCredits.Add("Thanks for Playing!");
        theCredits.Add("Fisticuffs");
    }

    void Back()
    {
        theGuiManager.GuiForm = new GuiFormSettings(theGuiManager, this);
    }
}

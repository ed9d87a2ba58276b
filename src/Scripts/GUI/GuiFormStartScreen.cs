using UnityEngine;

/// <summary>
/// Entry form. It shows its own form, then at once swaps to the form that fits the current scene.
/// </summary>
public class GuiFormStartScreen : GuiFormController 
{
	private const string sFormName              = "Form_Start";
	
	//constructor
	public GuiFormStartScreen(Transform theFormContainer, GuiManager theManager)
	{
		theGuiManager 		= theManager;
       	this.theFormContainer 	= theFormContainer;
	    Setup();
	}//end of costructor overload
	
    //constructor overload
	public GuiFormStartScreen(GuiManager theManager, GuiFormController theForm)
    {
        theGuiManager       = theManager;
        theFormContainer    = theForm.AccessFormContainer;
        theCurrentForm      = theForm.AccessCurrentForm;
        Setup();
    }//end of constructor overload
	
	public override void Setup()
	{
        ShowFormLoad(sFormName, true);
		
		SetupEvents();
		
		// A scene not listed here leaves this start form as the active one.
		switch(Game.Instance.GetCurrentScene)
		{
		 case Game.eScene.Boxing:
		 {
		     theGuiManager.GuiForm  = new GuiFormCutScene(theGuiManager, this);
		 }//end of Boxing
		 break;
		 
		 case Game.eScene.Jogging:
		 {
		    theGuiManager.GuiForm   = new GuiFormCutScene(theGuiManager, this);
		 }//end of jogging
		 break;
		 
		 case Game.eScene.Punching:
		 {
		    theGuiManager.GuiForm   = new GuiFormCutScene(theGuiManager, this);
		 }//end of Punching
		 break;
		 
		 case Game.eScene.Jumping:
		 {
		    theGuiManager.GuiForm   = new GuiFormCutScene(theGuiManager, this);
		 }//end of jumping
		 break;
		 
		 case Game.eScene.MainMenu:
		 {
             // Same defaults the main menu sets: no mini-game-only mode and a 45-second jog.
             Settings.Instance.GetJustMiniGames         = false;
			
		 	 Settings.Instance.GetTimeDurationForJogging = 45;
             // Coming back from the store opens fight setup instead of the main menu.
             if (Game.Instance.GetLastScene != Game.eScene.Store)
             {
                 theGuiManager.GuiForm = new GuiFormMainMenu(theGuiManager, this);
             }
             else
             {
                 theGuiManager.GuiForm = new GuiFormFightSetup(theGuiManager, this);
             }


		 }//end of MainMenu
		 break;
		 
		 case Game.eScene.Store:
		 {
		   theGuiManager.GuiForm    = new GuiFormStoreMain(theGuiManager, this);
		 }//end of Store
		 break;
		 
		 case Game.eScene.Load:
		 {
            // A load heading to boxing shows the bout form. Any other load shows the generic load
            // screen.
            if (Game.Instance.GetSceneToGoTo == Game.eScene.Boxing)
            {
                theGuiManager.GuiForm = new GuiFormBout(theGuiManager, this);
            }
            else
            {
                theGuiManager.GuiForm = new GuiFormLoadScreen(theGuiManager, this);
            }

		 }//end of Load
		 break;
		 
		}//end of Switch
		
	}//end of Setup
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
	}//end of SetupEvents
	
	public override void Update()
	{

	}//end of Update
	
	public override void ClearEvents()
	{

	}//end of ClearEvents
	
	public override void ClickUp(GameObject theObject, int nIndex)
	{

	}//end of ClickUp
	
	public override void ClickDown(GameObject theObject, int nIndex)
	{

	}//end of ClickDown
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
	
	}//end of ClickExit
	
}//end of GuiFormStartScreen class

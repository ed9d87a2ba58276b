/*
 * Shows a "Player is idle" message that pauses the level until the GUI listener raises its
 * popup-hide event. The constructor stores the covered form as the one to return to. The event
 * handler then unpauses, goes back to that form and runs its Setup again. ClearEvents removes the
 * handler that SetupEvents added.
 */
using UnityEngine;

public class GuiFormPopup : GuiFormController
{
	private const string sFormName 		= "Form_Popup";
	private const string sDescription 	= "txtPopup";
	
	private GuiFormController 	theLastForm;
	private TextMesh 			theDescription;
	
	public GuiFormPopup( GuiManager theManager, GuiFormController theForm )
	{
		theGuiManager			= theManager;
		theFormContainer		= theForm.AccessFormContainer;
		theCurrentForm			= theForm.AccessCurrentForm;
		// Recorded before Setup pauses the game, so the hide handler has a form to go back to.
		theGuiManager.LastGUIStateFromPause = theForm;		
		Setup();
	}
	
	public override void Setup()
	{
		ShowFormLoad( sFormName, false );
		SetupEvents();
		theDescription				= GetGuiItem( sDescription ).GetComponent<TextMesh>();	
		theDescription.text = "Player is idle";
	
		LevelManager.Event_PauseGame();
	}
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
		GuiListener.Instance.evnt_PopupHide += ControllerAreMoving;
	}
	
	public override void Update()
	{
	}

	public override void ClearEvents()
	{
		GuiListener.Instance.evnt_PopupHide -= ControllerAreMoving;
	}

	public override void ClickUp( GameObject theObject, int nIndex ){		}
	public override void ClickDown( GameObject theObject, int nIndex ){}
	public override void ClickExit( GameObject theObject, int nIndex )	{}
	
	/// <summary>
	/// Unpauses first, then has the manager restore the earlier form, which is loaded again through
	/// its own Setup.
	/// </summary>
	private void ControllerAreMoving()
	{
		LevelManager.Event_UnPauseGame();		
		theGuiManager.BackFromLastForm();
		theGuiManager.GuiForm.Setup();
	}
}

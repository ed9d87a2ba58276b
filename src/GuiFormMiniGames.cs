/*
 * Runs the mini-game menu: the constructor inherits the previous form's container and calls Setup,
 * which loads the form, sets the jogging duration and flattens the Back button's depth. Clicks are
 * routed by object name to a scene load, the run setup form or the main menu.
 */
using UnityEngine;

public class GuiFormMiniGames : GuiFormController
{

	private const string sFormName = "Form_MiniGames";
	
	private const string sBtnRun = "Run";
	private const string sBtnEndless = "EndlessRun";
	private const string sBtnPunch = "PunchingBag";
	private const string sBtnJump = "JumpRope";
	private const string sBtnBack = "Back";
	
	public GuiFormMiniGames(GuiManager theManager, GuiFormController theForm) 
	{	
		theGuiManager = theManager;
		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm = theForm.AccessCurrentForm;
		Setup();
	}
	
	public override void Setup()
	{
		this.ShowFormLoad(sFormName, true);
		SetupEvents();
		
		// Runs on each setup, so the value 45 is reset whenever this menu opens.
		Settings.Instance.GetTimeDurationForJogging = 45;
		
		// Only z is zeroed, x and y kept; the item is used unchecked, so it must exist in the
		// loaded form.
		Transform theBtnBack = this.GetGuiItem(sBtnBack).GetComponent<Transform>();
		Vector3 vPosition = theBtnBack.localPosition;
		vPosition.z = 0;
		theBtnBack.localPosition = vPosition;
	}
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
	}
	
	public override void Update()
	{		
	}
	
	public override void ClearEvents()
	{
	}
	
	public override void ClickUp(GameObject theObject, int nIndex)
	{
		switch(theObject.name)
		{
		case sBtnBack:
			theGuiManager.GuiForm = new GuiFormMainMenu(theGuiManager, this);			
			break;
		case sBtnRun:
			Game.Instance.LoadLevel(Game.eScene.Jogging);
			break;	
		case sBtnJump:
			Game.Instance.LoadLevel(Game.eScene.Jumping);
			break;	
		case sBtnPunch:
			Game.Instance.LoadLevel(Game.eScene.Punching);
			break;	
		case sBtnEndless:
			theGuiManager.GuiForm = new GuiFormRunSetup(theGuiManager, this);
			break;
		}
	}
	
	public override void ClickDown(GameObject theObject, int nIndex)
	{
	}
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
	}
}

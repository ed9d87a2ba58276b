/*
 * Shows the pause menu over a running level or mini game, and tells LevelManager to pause once its
 * objects are set up. There are two modes. A normal pause shows resume, quit, Goji and
 * control-toggle buttons. An idle pause hides those and resumes when GuiListener raises
 * evnt_PopupHide. Resume unpauses the level, calls BackFromLastForm on GuiManager, whose
 * LastGUIStateFromPause holds the calling form, and then runs Setup on the manager's current form.
 * The other buttons go to the main menu, skip to the tower or wrap-up screen, open the Bluetooth
 * form, or flip whether on-screen controls are displayed.
 */
using UnityEngine.Internal;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GuiFormPause : GuiFormController
{
	private const string sFormName 		= "Form_Pause";
	private const string sBtnResume 	= "Btn_Resume";
	private const string sBtnQuit 		= "Btn_Quit";
	private const string sBtnSkip 		= "Btn_Skip";
	private const string sBtnGoji		= "Btn_Goji";
	private const string sBtnBT 		= "Btn_BTPrompt";
	private const string sDescription 	= "DescriptionPause";
	private const string sArrowLeft 	= "ArrowLeft";
	private const string sArrowRight 	= "ArrowRight";
	private const string sToggleControls= "OnOffPause";
	private const string sBtnContinue = "Btn_Resume";
	private const string sToggleBar = "ToggleBar";
	
	private GuiFormController 	theLastForm;
	
	private GameObject			LoginObj;
	
	private TextMesh 			theDescription;
	private MeshRenderer        theToggleControls;
	
	private Transform 			theContinueButton;
	private Transform 			theToggleBar;
	private Transform			theGojiButton;
	private Transform			theQuitButton;
	
	private bool 				bNormalPause 	= true;
	/// <summary>
	/// The calling form is recorded and the mode stored before Setup runs, because SetupEvents and
	/// Description both read bNormalPause.
	/// </summary>
	public GuiFormPause( GuiManager theManager, GuiFormController theForm, bool bNormalPause  )
	{
		theGuiManager			= theManager;
		theFormContainer		= theForm.AccessFormContainer;
		theCurrentForm			= theForm.AccessCurrentForm;
		theGuiManager.LastGUIStateFromPause = theForm;
		this.bNormalPause = bNormalPause;
		
		Setup();
	}
	
	public override void Setup()
	{
		ShowFormLoad( sFormName, false );
		SetupEvents();
		theDescription				= GetGuiItem( sDescription ).GetComponent<TextMesh>();
		theToggleControls			= GetGuiItem( sToggleControls ).GetChild(0).GetComponent<MeshRenderer>();
		theContinueButton			= GetGuiItem( sBtnContinue );
		theToggleBar				= GetGuiItem( sToggleBar );
		theGojiButton				= GetGuiItem( sBtnGoji );
		theQuitButton				= GetGuiItem( sBtnQuit );
		Description( theDescription );
		SetControls();
		
		// Skip is hidden during battle levels and in the mini-games-only mode.
		if(Game.Instance.GetBattleLevelManager != null || Settings. Instance.GetJustMiniGames)
		{
			GetGuiItem( sBtnSkip ).gameObject.SetActiveRecursively( false );
		}
		
		if(!bNormalPause)
		{
			theContinueButton.gameObject.SetActiveRecursively( false );
			theToggleBar.gameObject.SetActiveRecursively( false );
			theGojiButton.gameObject.SetActiveRecursively( false );
			theQuitButton.gameObject.SetActiveRecursively( false );
		}
		// Called last, after every item has been fetched and hidden as needed.
		LevelManager.Event_PauseGame();
	}
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
		if(!bNormalPause)
		{
			GuiListener.Instance.evnt_PopupHide += Resume;
		}
	}
	
	public override void Update()
	{
	}

	public override void ClearEvents()
	{
		// Mirrors SetupEvents: only the idle pause subscribed Resume.
		if(!bNormalPause)
		{
			GuiListener.Instance.evnt_PopupHide -= Resume;
		}
	}

	public override void ClickUp( GameObject theObject, int nIndex )
	{
		Gui.PlayClickSound(); 
		switch( theObject.name )
		{
		case sBtnResume: 	  	Resume();
								break;
		// Loads the main menu first, then resets the collected stats.
		case sBtnQuit:			Game.Instance.LoadLevel( Game.eScene.MainMenu );
								Stats.Instance.ResetData();
								break;
		case sBtnBT:			theGuiManager.GuiForm = new GuiFormBlueTooth( theGuiManager, this, 0 );
								break;								
		// Mini-games-only mode goes back to the main menu, and a championship battle goes to the
		// tower. Every other case ends on the wrap-up screen.
		case sBtnSkip:			if( Settings.Instance.GetJustMiniGames )
								{
									Game.Instance.LoadLevel( Game.eScene.MainMenu );
								}
								else if( Settings.Instance.GetChampionshipModeStatus && Game.Instance.GetBattleLevelManager != null )
								{
									theGuiManager.GuiForm = new GuiFormTower( theGuiManager, this );
								}
								else
								{
									theGuiManager.GuiForm = new GuiFormWrapUp( theGuiManager, this );
								}								
								break;
								
		case sArrowLeft:
		case sArrowRight:		ToggleButton( theObject.transform, true );
								break;
		case sBtnGoji:			BGUser.ShowOverlay();
								break;
		}
	}

	public override void ClickDown( GameObject theObject, int nIndex ){}
	public override void ClickExit( GameObject theObject, int nIndex )	{}
	
	private void Resume()
	{
		LevelManager.Event_UnPauseGame();
		theGuiManager.BackFromLastForm();
		theGuiManager.GuiForm.Setup();
	}
	
	private void Description( TextMesh theDescription )
	{
		// The idle text takes priority over the scene checks. Any scene other than these four
		// keeps the text the form was loaded with.
		if(!bNormalPause)
		{
			theDescription.text = "Player is idle.\nMove to get the power\nmeter up.\n\nThis window will close\nwhen we detect movement.";
		}
		else if( Game.Instance.GetCurrentScene == Game.eScene.Punching ||
			     Game.Instance.GetCurrentScene == Game.eScene.Jogging  ||
			     Game.Instance.GetCurrentScene == Game.eScene.Jumping )
		{
			theDescription.text = "Mini Game\nPaused";
		}
		else if( Game.Instance.GetCurrentScene == Game.eScene.Boxing )
		{
			// Boxing reads the round number from the battle level manager, so that manager must
			// exist in this scene.
			theDescription.text = "Round " + Game.Instance.GetBattleLevelManager.nRoundNumber + " paused.\n Would you like to continue?";
		}
	}

	public void ToggleButton( Transform theObject, bool bButtonClick = false )
	{
		switch( theObject.name )
		{
		case sArrowRight:
		case sArrowLeft  :	if( bButtonClick )
							{
								// Only a real arrow click flips the flag; a call with false just
								// redraws.
								Settings.Instance.GetDisplayControls = ( !Settings.Instance.GetDisplayControls )? true : false;
							}
							SetControls();
							break;
		}
	}

	private void SetControls()
	{
		// Index 0 is picked when controls are displayed and 1 when they are not. For example, with
		// display on, material 0 gets alpha 1 and material 1 gets alpha 0, so only one state
		// shows.
		int nOnOff = ( Settings.Instance.GetDisplayControls )? 0 : 1;
		theToggleControls.materials[ nOnOff ].SetColor( "_Color", new Color( 1.0f, 1.0f, 1.0f, 1.0f ) );
		
		if( nOnOff == 0 )
		{
			nOnOff = 1;
		}
		else
		{
			nOnOff = 0;
		}
		theToggleControls.materials[ nOnOff ].SetColor( "_Color", new Color( 1.0f, 1.0f, 1.0f, 0.0f ) );
	}
	
	private void UpdateBGbtn(){
		// Does nothing before BGUser is initialized or while LoginObj is null. Otherwise LoginObj
		// is hidden when logged in and shown when logged out or expired.
		if(!BGUser.initialized){
			return;
		}
		if(LoginObj != null){
			switch(BGUser.loginState){
			case("logged-in"):
			case("logged-in-unconfirmed"):
				LoginObj.active = false;
				break;
			case("logged-out"):
			case("logged-in-expired"):
				LoginObj.active = true;
				break;
			}
		}
	}
}

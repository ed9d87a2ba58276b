/*
 * Runs the settings screen: it loads the form's objects, wires the right controller's bottom
 * button to go back to the main menu, and reacts to clicks on its named buttons. The music and
 * sound buttons flip flags in Settings, mute or unmute sound category 0 or 1 to match, and redraw
 * their On/Off children through ToggleButton. The clear button opens a confirmation prompt. Yes
 * wipes saved preferences and the Stats and CharacterModel instances, then turns both sound
 * options back on. No only closes the prompt.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class GuiFormSettings : GuiFormController
{
	private const string sFormName 		= "Form_Settings";
	private const string sCrossTrainBtn	= "CrossTrain";
	private const string sMusicBtn		= "MusicBtn";
	private const string sSoundBtn		= "SoundBtn";
	private const string sClearBtn		= "ClearBtn";
	private const string sCreditsBtn    = "CreditsBtn";
	private const string sNoBtn			= "NoBtn";
	private const string sYesBtn		= "YesBtn";
	private const string sPrompt		= "AreSurePrompt";
	
	
	private Transform 	theCrossTrainBtn;
	private Transform 	theMusicBtn;
	private Transform 	theSoundBtn;
	private Transform	thePrompt;
	
	/// <summary>
	/// Takes the container and current form from the form being left, then builds the screen
	/// straight away.
	/// </summary>
	public GuiFormSettings( GuiManager theManager, GuiFormController theForm )
	{
		theGuiManager			= theManager;
		theFormContainer		= theForm.AccessFormContainer;
		theCurrentForm			= theForm.AccessCurrentForm;
		
		Setup();
	}
	
	public override void Setup()
	{
		ShowFormLoad( sFormName, true );
		SetupEvents();
		theMusicBtn 		= GetGuiItem( sMusicBtn );	
		theSoundBtn 		= GetGuiItem( sSoundBtn );
		thePrompt 			= GetGuiItem( sPrompt ); 
		
		// The confirmation prompt starts hidden and appears only after the clear button is
		// clicked.
		thePrompt.gameObject.SetActiveRecursively( false );
		// Brings both buttons in line with the flags Settings already holds, before any click.
		ToggleButton( theMusicBtn );
		ToggleButton( theSoundBtn );
	}
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
		// Both handlers are added here and removed in ClearEvents, so one press plays the click
		// and goes back to the main menu.
		GuiListener.Instance.evnt_RightControllerButtonBottom	+= Back;
		GuiListener.Instance.evnt_RightControllerButtonBottom	+= Gui.PlayClickSound;
	}
	
	public override void Update()
	{
	}

	public override void ClearEvents()
	{
		GuiListener.Instance.evnt_RightControllerButtonBottom	-= Back;
		GuiListener.Instance.evnt_RightControllerButtonBottom	-= Gui.PlayClickSound;
	}
	
	public override void ClickUp( GameObject theObject, int nIndex )
	{
		Gui.PlayClickSound();
		switch( theObject.name )
		{
			case sClearBtn		:	thePrompt.gameObject.SetActiveRecursively( true );
									BttnController.CollectBttnObjectsInGameObject( thePrompt.gameObject );
									break;
			// Flips the music flag, and category 0 is muted whenever music is now off.
			case sMusicBtn		:	Settings.Instance.GetMusic = ( Settings.Instance.GetMusic )? false : true;
									Sound.SetCategoryMute( 0, ( !Settings.Instance.GetMusic ) );
									ToggleButton( theObject.transform );
									break;
			
			case sSoundBtn		:	Settings.Instance.GetFX = ( Settings.Instance.GetFX )? false : true;
									// Ambient sound has no button of its own and always follows
									// the effects flag.
									Settings.Instance.GetAmbient = Settings.Instance.GetFX;
									Sound.SetCategoryMute( 1, ( !Settings.Instance.GetFX ) );
									ToggleButton( theObject.transform );
									break;
									
			case "BackBtn"		:	Back();
									break;
			case sCreditsBtn	:	theGuiManager.GuiForm = new GuiFormCredits( theGuiManager, this );
									break;
			// Deletes every PlayerPrefs key, not only this screen's, and drops the Stats and
			// CharacterModel instances. Once the prompt is hidden, KickOffButtonCollection runs
			// just as in the No branch.
			case sYesBtn		:	PlayerPrefs.DeleteAll();
									Stats.Instance							= null;
									CharacterModel.Instance					= null;
									thePrompt.gameObject.SetActiveRecursively( false );
									SetSoundSettingsButtonsToDefault();
									BttnController.Instance.KickOffButtonCollection();
									break;
			case sNoBtn			:	thePrompt.gameObject.SetActiveRecursively( false );
									BttnController.Instance.KickOffButtonCollection();
									break; 
		}
	}

	public override void ClickDown( GameObject theObject, int nIndex ){}
	public override void ClickExit( GameObject theObject, int nIndex ){}
	
	/// <summary>
	/// Of the children that have a MeshRenderer, only the one whose name matches the flag is
	/// activated and the rest are hidden. For example, with music on, the child named Off is shown
	/// and On is hidden. Any other button name leaves sShownChild empty, so every such child is
	/// hidden.
	/// </summary>
	public void ToggleButton( Transform theObject )
	{ 
		for( int i = 0; i < theObject.childCount; ++i )
		{
			if( null != theObject.GetChild( i ).GetComponent<MeshRenderer>() )
			{
				MeshRenderer theChild	= theObject.GetChild( i ).GetComponent<MeshRenderer>();
				string sShownChild 				= string.Empty;
				
				switch( theObject.name )
				{
					case sMusicBtn	: 	sShownChild = ( Settings.Instance.GetMusic )? "Off" : "On";
										break;
					
					case sSoundBtn	: 	sShownChild = ( Settings.Instance.GetFX )? "Off" : "On";
										break;
				}
				
				if( theChild.name == sShownChild )
				{
					theChild.gameObject.SetActiveRecursively( true );
				}
				else
				{
					theChild.gameObject.SetActiveRecursively( false );
				}
			}
		}
	}
	
	/// <summary>
	/// Used after the reset: turns music and effects back on, unmutes both categories and redraws
	/// both buttons.
	/// </summary>
	private void SetSoundSettingsButtonsToDefault()
	{
		Settings.Instance.GetMusic = true;
		Sound.SetCategoryMute( 0, ( !Settings.Instance.GetMusic ) );
		ToggleButton( theMusicBtn );
		
		Settings.Instance.GetFX = true;
		Settings.Instance.GetAmbient = Settings.Instance.GetFX;
		Sound.SetCategoryMute( 1, ( !Settings.Instance.GetFX ) );
		ToggleButton( theSoundBtn );
	}
	
	private void Back()
	{
		theGuiManager.GuiForm = new GuiFormMainMenu( theGuiManager, this );
	}
}

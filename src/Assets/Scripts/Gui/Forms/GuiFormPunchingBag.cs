/*
 * Drives the punching bag mini game HUD. GuiListener events feed it the time and punch count text,
 * star awards and control visibility, and the end-of-game event moves on to the wrap-up screen. A
 * pause can come from the pause button, from a popup-show event, or from Update seeing the BGUser
 * overlay opened, and each opens GuiFormPause over this form. Earned stars are kept in
 * theStatusOfStars, so a later Setup on this instance shows the stars already won.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
public class GuiFormPunchingBag : GuiFormController
{
	private const string sFormName 			= "Form_PunchingBag";
	private const string sTimeCount 		= "TimeCount";	
	private const string sPunchCount 		= "PunchCount";	
	private const string sPause				= "Pause";
	private const string sStarContainer 	= "StarContainer";
	private const string sControls			= "MiniGameButtonControls";
	
	private const string sBtnSkip			= "Btn_SkipHUD";

	private TextMesh			theTimeDisplay;
	private TextMesh			thePunchDisplay;
	private Transform 			thePauseBG;
	private Transform			theStarHolder; 
	private List<Transform> 	theStars;
	private Transform 			theControls;
	
	/// <summary>
	/// One flag per star, indexed like the star container's children; GotStar sets them and Setup
	/// reads them.
	/// </summary>
	private bool[] 				theStatusOfStars	= new bool[3];	

	public GuiFormPunchingBag( GuiManager theManager, GuiFormController theForm )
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
		theStars					= new List<Transform>();
		theTimeDisplay				= GetGuiItem( sTimeCount ).GetComponent<TextMesh>();
		thePunchDisplay 			= GetGuiItem( sPunchCount ).GetComponent<TextMesh>();
		theStarHolder				= GetGuiItem( sStarContainer );
		// The star list is rebuilt from the container's children on each Setup, each star tinted
		// red and shown only if already earned.
		for( int i = 0; i < theStarHolder.childCount; ++i )
		{
			theStars.Add( theStarHolder.GetChild( i ) );
			theStars[i].renderer.material.color = Color.red;
			theStars[i].gameObject.SetActiveRecursively( theStatusOfStars[ i ] );
		}
		thePauseBG					= GetGuiItem( sPause );
		// The HUD pause button is shown here and hidden again whenever the pause form opens.
		thePauseBG.gameObject.SetActiveRecursively( true );
		
		theControls					= GetGuiItem( sControls );
		
		// Deactivates the whole controls hierarchy, then reactivates only its root, so the buttons
		// stay hidden while the root object itself remains active.
		if( !Settings.Instance.GetDisplayControls )
		{
			theControls.gameObject.SetActiveRecursively( false );
			theControls.gameObject.active = true;
		}		
	}
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
		GuiListener.Instance.evnt_TimeChange			+= TimeChange;
		GuiListener.Instance.evnt_PunchCountChange		+= PunchChange;
		GuiListener.Instance.evnt_GoToWrapUpScreen		+= ToWrapUpScreen;
		GuiListener.Instance.evnt_GotStar				+= GotStar;
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons+= ToggleOnScreenFightButtons;
		
		GuiListener.Instance.evnt_PopupShow				+= PauseGame;
		PunchingBag.RegisterEvents();
	}
	
	public override void Update()
	{
		// Opens a normal pause when the BGUser overlay is open. The check for an existing pause
		// form stops a new one from opening every frame.
		if( BGUser.overlayStatus == "opened" && !IsThisFormAlreadyBeingUsed( typeof( GuiFormPause ) ) )
		{
			PauseGame( true );
		}
	}

	public override void ClearEvents()
	{
		GuiListener.Instance.evnt_TimeChange			-= TimeChange;
		GuiListener.Instance.evnt_PunchCountChange		-= PunchChange;
		GuiListener.Instance.evnt_GoToWrapUpScreen		-= ToWrapUpScreen;
		GuiListener.Instance.evnt_GotStar				-= GotStar;
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons-= ToggleOnScreenFightButtons;
		GuiListener.Instance.evnt_PopupShow				-= PauseGame;
	}
	
	private void PauseGame( bool bNormalPause )
	{
		if( ( !IsThisFormAlreadyBeingUsed( typeof( GuiFormPause ) ) ) &&
			( theCurrentForm.GetComponent<GuiItemContainer>().CanClick() ) )// Prevent From Clicking/Opening the pause menu while in tutorial
		{
			// Hides the HUD pause button before the pause menu replaces this form.
			thePauseBG.gameObject.SetActiveRecursively( false );
			theGuiManager.GuiForm = new GuiFormPause( theGuiManager, this, bNormalPause );
		}	
	}

	public override void ClickUp( GameObject theObject, int nIndex )
	{
		switch( theObject.name )
		{
			// The pause button skips the existing-pause and CanClick checks that PauseGame makes.
			case sPause		: 	thePauseBG.gameObject.SetActiveRecursively( false );
								theGuiManager.GuiForm = new GuiFormPause( theGuiManager, this, true );
								break;
			
			// Same three-way choice as the pause menu's skip button.
			case sBtnSkip	:	if( Settings.Instance.GetJustMiniGames )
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
		}
	}
	
	public override void ClickDown( GameObject theObject, int nIndex ){}
	public override void ClickExit( GameObject theObject, int nIndex ){}
		
	public void TimeChange( string sTime )
	{		
		theTimeDisplay.text = sTime;
	}

	public void PunchChange( string sPunches )
	{
		thePunchDisplay.text = sPunches;
	}

	public void ToWrapUpScreen()
	{
		theGuiManager.GuiForm = new GuiFormWrapUp( theGuiManager, this );		
	}
	
	public void GotStar()
	{
		// Lights the first hidden star, plays the animations on its first two children and records
		// it. Setting i past Count ends the loop, so one call awards at most one star, and with
		// every star already shown nothing happens.
		for( int i = 0; i < theStars.Count; ++i )
		{
			if( theStars[ i ].gameObject.active == false )
			{
				theStars[ i ].gameObject.SetActiveRecursively( true );
				theStars[ i ].GetChild( 0 ).GetComponent<Animation>().Play();
				theStars[ i ].GetChild( 1 ).GetComponent<Animation>().Play();
				theStatusOfStars[ i ] = true;
				i = theStars.Count + 10;
			}
		}
	}
	
	public void ToggleOnScreenFightButtons( bool bToggle )
	{
		// When bToggle is false the root is still reactivated, as in Setup, so only the children
		// end up hidden.
		theControls.gameObject.SetActiveRecursively( bToggle );
		theControls.gameObject.active = true;
	}
}

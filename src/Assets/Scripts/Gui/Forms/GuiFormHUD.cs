/*
 * Drives the in-fight heads-up display: health, stamina and power readouts, knockdown dots, timer,
 * round label, star-power icons, on-screen fight buttons and tutorial prompts. The constructor
 * builds default stats for both boxers and calls Setup, which looks up every GUI item by name,
 * subscribes to GuiListener events, and draws the initial state with bFromPause set so bars snap
 * instead of animating. Later event handlers store new values in the two BoxerCurrentStats objects
 * and redraw through BarChange, which starts the IEAnimateHurt coroutine on Game.Instance. The HUD
 * hands control to other forms (pause, counter, corners, wrap-up, popup) by assigning
 * theGuiManager.GuiForm.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GuiFormHUD : GuiFormController 
{
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	#region Constants
	private const string	sFormName				= "Form_HUD";
	private const string	sPlayerHealthBarName	= "PlayerHealthBar";
	private const string	sEnemyHealthBarName		= "EnemyHealthBar";
	private const string	sPlayerStaminaBarName	= "PlayerStaminaBar";
	private const string	sPause					= "Pause";
	private const string	sKnockDownPlayer		= "KnockDownPlayer";
	private const string	sKnockDownEnemy			= "KnockDownEnemy";
	private const string	sTime					= "TimeCount";
	private const string	sPlayerPowerBar			= "PlayerPowerBar";
	private const string	sRound					= "Round";
	private const string	sEnemyName				= "EnemyNameTitle";
	private const string	sPlayerName				= "PlayerNameTitle";
	
	private const string	sStarPunch				=	"StarPunch";
	private const string	sStarRecovery			=	"StarRecovery";
	private const string	sStarRetaliate			=	"StarRetaliate";

	private const string	sTutorialMessage		= "TutorialMessage";
	
	//fightButtons
	private const string	sLeftHighPunch			= "LeftHighPunch";
	private const string	sLeftLowPunch			= "LeftLowPunch";
	private const string	sLeftDodge				= "LeftDodge";
	private const string	sRightHighPunch			= "RightHighPunch";
	private const string	sRightLowPunch			= "RightLowPunch";
	private const string	sRightDodge				= "RightDodge";
	private const string	sControls				= "Controls";
	
	private const string	sTutButton1				= "Button1";
	private const string	sTutButton2				= "Button2";
	private const string	sTutText				= "txtButton";
	
	private const string	sPopup					= "Popup";
	
	private const string	sStaminaSlider			= "StaminaSlider";
	
	private const string	sPunchIcon				= "StarPunchIcon";
	private const string	sRecoveryIcon			= "StarRecoveryIcon";
	private const string	sRetaliateIcon			= "StarRetaliateIcon";
	
	#endregion
	
		
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	//	Other
	
	#region Other
	
	Vector2[] theIconAtlas	= new Vector2[]{new Vector2(1.0f,1.0f),new Vector2(0.33333334f,1.0f),new Vector2(0.6666667f,1.0f)};
	/// <summary>
	/// Star sprite offsets indexed [x,y]: x is the column for the star type (0 punch, 1 recovery, 2
	/// retaliate) and y the row for remaining stars minus one, each step a third of the texture.
	/// Only counts 1 to 3 have a cell.
	/// </summary>
	Vector2[,] theStarAtlas	= new Vector2[,]{{new Vector2(0.0f,0.0f),new Vector2(0.0f,0.33333334f),new Vector2(0.0f,0.6666667f)},
											 {new Vector2(0.33333334f,0.0f),new Vector2(0.33333334f,0.33333334f),new Vector2(0.33333334f,0.6666667f)},
											 {new Vector2(0.6666667f,0.0f),new Vector2(0.6666667f,0.33333334f),new Vector2(0.6666667f,0.6666667f)}};

	//bars
	//	a bit cheesy but the white bar over the health area is a side effect 
	//	of the adjustment of the texScale to contract
	private MeshRenderer		thePlayerHealthBar;
	private MeshRenderer		thePlayerHealthBarWhite;
	private MeshRenderer		theEnemyHealthBar;
	private MeshRenderer		theEnemyHealthBarWhite;
	private MeshRenderer		thePlayerStaminaBar;
	
	private TextMesh			theKnockdownTextPlayer;
	private TextMesh			theKnockdownTextEnemy;
	
	private TextMesh			theTimeDisplay;
	
	private Transform			thePauseBG;
	
	private TextMesh			theRoundText;
	
	private TextMesh			theEnemyNameText;
	private TextMesh			thePlayerNameText;
	
	
	private MeshRenderer		theStarPunch;
	private MeshRenderer		theStarRecovery;
	private MeshRenderer		theStarRetaliate;
	
	/// <summary>
	/// Bars above two thirds of their maximum are drawn green; BarChange compares the remaining
	/// fraction against this.
	/// </summary>
	private const float 		GREEN_BAR_CUTOFF = 2.0f/3.0f; //how much damage till its yellow
	private const float			YELLOW_BAR_CUTOFF = 1.0f/3.0f; //how much damage till its red
	
	private TextMesh			theTutorialMessage;
	
	private MeshRenderer		theTutButton1;
	private MeshRenderer		theTutButton2;
	private TextMesh			theTxtButton;
	
	//fightButtons
	public Transform	theLeftHighPunch		= null;
	public Transform	theLeftLowPunch 		= null;
	public Transform	theLeftDodge			= null;
	public Transform	theRightHighPunch		= null;
	public Transform	theRightLowPunch		= null;
	public Transform	theRightDodge			= null;
	
	private MeshRenderer	thePunchIcon;
	private MeshRenderer	theRecoveryIcon;
	private MeshRenderer	theRetaliateIcon;
	
	public ContainerStaminia theStaminiaSlider;
	
	private Transform	theControls;
	private Transform	thePopup;
	
	/// <summary>
	/// While true, BarChange sets bar offsets at once instead of starting the animation coroutine;
	/// Setup raises it around the initial draw.
	/// </summary>
	private bool		bFromPause;
	
	#endregion
		
		
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	//
	// Inner Classes/Enums
	//
	#region Inner Classes / Enums
	
	public class BoxerCurrentStats
	{
		public int		nCurrentHealth;
		public int		nMaxHealth;
		
		public int		nCurrentStamina;
		public int		nMaxStamina;
		
		public float	fCurrentPower;
		public float	fMaxPower;

		public BoxerCurrentStats()
		{
			nCurrentHealth	= 100;
			nMaxHealth		= 100;
			
			nCurrentStamina	= 100;
			nMaxStamina		= 100;
			
			fCurrentPower	= 0;
			fMaxPower		= 100;
		}
	}
	
	#endregion
	
	//
	// PRIVATE data members
	//
	#region Private Data Members

	private BoxerCurrentStats	thePlayer = null;
	private BoxerCurrentStats	theAI = null;
	
	private bool bCurrentlyControllingHealthBars = false;

	/// <summary>
	/// Colour of the player health bar saved before a tutorial animation plays, so ShowTutorial can
	/// restore it; valid only while bPlayerHealthColorCached is true.
	/// </summary>
	private Color cPlayerHealthCachedColor;
	private bool bPlayerHealthColorCached = false;
	
	private Color cStaminaCachedColor;
	private bool bStaminaColorCached = false;
	
	#endregion


	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	
	#region Class Constructors and Destructors
	public GuiFormHUD( GuiManager theManager, GuiFormController theForm )
	{
		// Takes over the container and form of the calling controller, then creates fresh stats so
		// Setup can draw full bars before any event arrives.
		theGuiManager			= theManager;
		theFormContainer		= theForm.AccessFormContainer;
		theCurrentForm			= theForm.AccessCurrentForm;
		thePlayer = new BoxerCurrentStats();
		theAI = new BoxerCurrentStats();
		Setup( );
	}
	#endregion
	
	
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	
	#region Public functions
	public override void Setup( )
	{
		// Loads the form before any GetGuiItem lookup, since every lookup below depends on its
		// items.
		ShowFormLoad( sFormName, true );
		SetupEvents();
		
		//
		// Get all the objects needed
		//
		
		//
		// Health bars - 
		// a bit cheesy but the white bar over the health area is a side effect 
		// of the adjustment of the texScale to contract
		//
		thePlayerHealthBar			= GetGuiItem(sPlayerHealthBarName).GetComponent<MeshRenderer>();
		// The white overlay must be the first child of the bar object; GetChild(0) is its only
		// lookup.
		thePlayerHealthBarWhite		= thePlayerHealthBar.transform.GetChild( 0 ).GetComponent<MeshRenderer>();
		
		theEnemyHealthBar			= GetGuiItem(sEnemyHealthBarName).GetComponent<MeshRenderer>();
		theEnemyHealthBarWhite		= theEnemyHealthBar.transform.GetChild( 0 ).GetComponent<MeshRenderer>();
		
		//
		// Stamina bars
		//
		thePlayerStaminaBar			= GetGuiItem(sPlayerStaminaBarName).GetComponent<MeshRenderer>();
		
		theKnockdownTextPlayer		= GetGuiItem(sKnockDownPlayer).GetComponent<TextMesh>();
		theKnockdownTextEnemy		= GetGuiItem(sKnockDownEnemy).GetComponent<TextMesh>();
		
		theTimeDisplay				= GetGuiItem(sTime).GetComponent<TextMesh>();
		
		theRoundText				= GetGuiItem(sRound).GetComponent<TextMesh>();
		
		theEnemyNameText			= GetGuiItem(sEnemyName).GetComponent<TextMesh>();		
		thePlayerNameText			= GetGuiItem(sPlayerName).GetComponent<TextMesh>();
		
		theStarPunch				= GetGuiItem(sStarPunch).GetComponent<MeshRenderer>();
		theStarRecovery				= GetGuiItem(sStarRecovery).GetComponent<MeshRenderer>();
		theStarRetaliate			= GetGuiItem(sStarRetaliate).GetComponent<MeshRenderer>();
		
		theTutorialMessage			= GetGuiItem(sTutorialMessage).GetComponent<TextMesh>();
		theTutButton1				= GetGuiItem( sTutButton1 ).GetComponent< MeshRenderer >();
		theTutButton2				= GetGuiItem( sTutButton2 ).GetComponent< MeshRenderer >();
		theTxtButton				= GetGuiItem( sTutText ).GetComponent< TextMesh >();
		
		theStaminiaSlider			= GetGuiItem( sStaminaSlider ).GetComponent< ContainerStaminia >();
		
		thePunchIcon				= GetGuiItem(sPunchIcon).GetComponent<MeshRenderer>();
		theRecoveryIcon				= GetGuiItem(sRecoveryIcon).GetComponent<MeshRenderer>();
		theRetaliateIcon			= GetGuiItem(sRetaliateIcon).GetComponent<MeshRenderer>();

		theControls					= GetGuiItem(sControls);
		// When the settings hide on-screen controls, the whole controls tree is deactivated;
		// ToggleOnScreenFightButtons can turn it back on later.
		if ( !Settings.Instance.GetDisplayControls )
		{
			theControls.gameObject.SetActiveRecursively( false );
		}
		
		// Draws each star icon from the stored count without spending any, unlike UseStarPower.
		PutInStarValues( eStar.Punch );
		PutInStarValues( eStar.Retaliate );
		PutInStarValues( eStar.Recovery );
		
		theRoundText.text = "Round " + ((BattleLevelManager)Game.Instance.GetLevelManager).nRoundNumber.ToString( );
		
		//
		// Setup stuff that needs to happen initially
		//
		
		bFromPause = true;	// Hack because init uses the animate hurt functions
							// just setup the UI initially, with no animating
		
		HealthChange( thePlayer.nCurrentHealth, thePlayer.nMaxHealth, typeof( Player ) );
		StaminaChange( thePlayer.nCurrentStamina, thePlayer.nMaxStamina, typeof( Player ) );
		
		HealthChange( theAI.nCurrentHealth, theAI.nMaxHealth, typeof( AIBoxer ) );
		StaminaChange( theAI.nCurrentStamina, theAI.nMaxStamina, typeof( AIBoxer ) );
		
		PowerChange( thePlayer.fCurrentPower, thePlayer.fMaxPower, typeof( Player ) );
		
		// Knockdown dots are drawn from the end-of-round stats, so a HUD rebuilt mid-fight shows
		// the knockdowns already scored.
		KnockDownChange( Stats.Instance.GetEndofRoundDataForPlayer( ).nKnockDown, Stats.Instance.GetEndofRoundDataForAI( ).nKnockDown );
		theEnemyNameText.text = Stats.Instance.GetOpponentName( );
		thePlayerNameText.text = CharacterModel.Instance.GetNameOfPlayer();
		
		bFromPause = false;	// reset the flag
		
		thePauseBG = GetGuiItem( sPause );
		thePauseBG.gameObject.SetActiveRecursively( true );
		
		// Starts with the tutorial panel hidden and drops any HideTutorial subscription to this
		// method; ShowTutorial adds it again when a tutorial opens.
		theTutorialMessage.transform.parent.gameObject.SetActiveRecursively( false );
		GojiInput.Instance.Pause();
		GuiListener.Instance.evnt_HideTutorial		-= new GuiListener.GuiEventHandlerOneFloat ( HideTutorialAtAfterThisTime );
		theTutorialMessage.transform.parent.gameObject.SetActiveRecursively( false );
		GojiInput.Instance.UnPause();
		
		// The six button transforms are looked up after the tutorial block; GetButtonTransform
		// returns these fields, so HandleClicks and GetButtonBounds need Setup to have run.
		theLeftHighPunch = GetGuiItem( sLeftHighPunch );
		theLeftLowPunch = GetGuiItem( sLeftLowPunch );
		theLeftDodge = GetGuiItem( sLeftDodge );
		theRightHighPunch = GetGuiItem( sRightHighPunch );
		theRightLowPunch = GetGuiItem( sRightLowPunch );
		theRightDodge = GetGuiItem( sRightDodge );
		
		thePunchIcon.material.SetTextureOffset( "_MainTex" , theIconAtlas[ 0 ]);
		theRecoveryIcon.material.SetTextureOffset( "_MainTex" , theIconAtlas[ 1 ]);
		theRetaliateIcon.material.SetTextureOffset( "_MainTex" , theIconAtlas[ 2 ]);
		
		// Registers this HUD with the input singleton, which can then call HandleClicks and
		// GetButtonBounds.
		GojiInput.Instance.theHud = this;
	}
	
	
	//
	// Event overrides
	//
	protected override void			SetupEvents()
	{
		// Every subscription here is mirrored in ClearEvents; a handler added here but not removed
		// there stays attached to the listener singleton.
		base.SetupEvents();
		GuiListener.Instance.evnt_HealthChange			+= new GuiListener.GuiEventHandlerTwoIntOneType	( HealthChange			);
		GuiListener.Instance.evnt_StaminaChnge			+= new GuiListener.GuiEventHandlerTwoIntOneType	( StaminaChange			);
		GuiListener.Instance.evnt_KnockDownChange		+= new GuiListener.GuiEventHandlerOneType		( UpdateKnockDownCounters );
		GuiListener.Instance.evnt_TimeChange			+= new GuiListener.GuiEventHandlerOneString		( TimeChange			);
		
		GuiListener.Instance.evnt_StartCountDown		+= new GuiListener.GuiEventHandlerNoParameters	( StartCounter			);
		
		GuiListener.Instance.evnt_PowerChange			+= new GuiListener.GuiEventHandlerTwoFloatOneType( PowerChange			);
		GuiListener.Instance.evnt_RoundOver				+= new GuiListener.GuiEventHandlerOneIntParameter( RoundChange			);
		GuiListener.Instance.evnt_UpdateStar			+= new GuiListener.GuiEventHandlerStarType(			UseStarPower		);
		
		//TEMP
		GuiListener.Instance.evnt_GoToWrapUpScreen		+= new GuiListener.GuiEventHandlerNoParameters ( DEBUGToWrapUpScreenWin );
		// One toggle event drives two handlers: the fight-button tree and the tutorial button
		// icons, which are shown in the opposite state.
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons		+= new GuiListener.GuiEventHandlerOneBoolParameter ( ToggleOnScreenFightButtons );
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons		+= new GuiListener.GuiEventHandlerOneBoolParameter ( ToggleOnScreenButtons );
		GuiListener.Instance.evnt_PopupShow				+= new GuiListener.GuiEventHandlerOneBoolParameter ( PauseGame );
		GuiListener.Instance.evnt_ShowTutorialMessage	+= new GuiListener.GuiEventHandlerNoParameters( ShowTutorial );
	}
	
	public override void Update()
	{
		// Check for pause button
		if ( "opened" == BGUser.overlayStatus && ( !IsThisFormAlreadyBeingUsed( typeof( GuiFormPause ) ) )  ) 
		{
			PauseGame(true);
		}
	}
	
	public override void ClearEvents()
	{
		GuiListener.Instance.evnt_HealthChange				-= new GuiListener.GuiEventHandlerTwoIntOneType		( HealthChange			);
		GuiListener.Instance.evnt_StaminaChnge				-= new GuiListener.GuiEventHandlerTwoIntOneType		( StaminaChange			);
		GuiListener.Instance.evnt_KnockDownChange			-= new GuiListener.GuiEventHandlerOneType			( UpdateKnockDownCounters );
		GuiListener.Instance.evnt_TimeChange				-= new GuiListener.GuiEventHandlerOneString			( TimeChange			);
		GuiListener.Instance.evnt_StartCountDown			-= new GuiListener.GuiEventHandlerNoParameters		( StartCounter			);
		GuiListener.Instance.evnt_PowerChange				-= new GuiListener.GuiEventHandlerTwoFloatOneType	( PowerChange			);
		GuiListener.Instance.evnt_RoundOver					-= new GuiListener.GuiEventHandlerOneIntParameter	( RoundChange			);
		GuiListener.Instance.evnt_UpdateStar				-= new GuiListener.GuiEventHandlerStarType(			UseStarPower		);
		
		//TEMP
		GuiListener.Instance.evnt_GoToWrapUpScreen			-= new GuiListener.GuiEventHandlerNoParameters		( DEBUGToWrapUpScreenWin );
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons		-= new GuiListener.GuiEventHandlerOneBoolParameter ( ToggleOnScreenFightButtons );
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons		-= new GuiListener.GuiEventHandlerOneBoolParameter ( ToggleOnScreenButtons );
		GuiListener.Instance.evnt_PopupShow					-= new GuiListener.GuiEventHandlerOneBoolParameter ( PauseGame );
		GuiListener.Instance.evnt_ShowTutorialMessage		-= new GuiListener.GuiEventHandlerNoParameters		( ShowTutorial );
		
	}

		
	//click up
	public override void ClickUp( GameObject theObject, int nIndex )
	{
		// Matches on the clicked object's name, so GUI item names must equal these constants. The
		// six fight buttons only log their name here.
		switch( theObject.name )
		{
		case sPause:
			PauseGame( true );
			break;

		case sLeftHighPunch:
		case sLeftLowPunch:
		case sLeftDodge:
		case sRightHighPunch:
		case sRightLowPunch:
		case sRightDodge:
			Debug.LogWarning( theObject.name );
			break;
		}
	}
	
	private void PauseGame( bool bNormalPause )
	{
		// Shouldn't be able to pause when knocked out..
		if (	!IsThisFormAlreadyBeingUsed( typeof( GuiFormCounter	) )	
			&&	!IsThisFormAlreadyBeingUsed( typeof( GuiFormKO		) )	
			&&	!IsThisFormAlreadyBeingUsed( typeof( GuiFormPause	) )	
			&&  theCurrentForm.GetComponent<GuiItemContainer>().CanClick()
			)
		{
			Debug.Log( "FDFDFD: " + bNormalPause );
			// Hides the pause button so it cannot be pressed again while the pause form is up.
			thePauseBG.gameObject.SetActiveRecursively( false );
			
			//stop damn coroutines
			Game.Instance.StopAllCoroutines();
			theGuiManager.GuiForm = new GuiFormPause( theGuiManager, this, bNormalPause );			
		}
	}
	
	/// <summary>
	/// (FightButtons) are pressed when theMask matches.
	/// </summary>
	/// <param name="theMask">
	/// A <see cref="GojiInput.InputMask"/> mask of the button(s) currently being pressed on the controller.
	/// </param>
	public void HandleClicks( GojiInput.InputMask theMask )
	{
		GojiInput.InputMask curMask;
		Array allMasks = Enum.GetValues( typeof( GojiInput.InputMask ) );
		Transform button;
		for( int i = allMasks.Length - 1; i > 0; --i )
		{
			curMask = (GojiInput.InputMask) allMasks.GetValue( i );
			button = GetButtonTransform( curMask );
			if( button == null ) 
			{
				continue;
			}
			if( ( theMask & curMask ) > 0 )
			{
				button.GetComponent< ObderexUIButton >().SetState( ObderexUIButton.eState.Pressed );
			}
			else
			{
				button.GetComponent< ObderexUIButton >().SetState( ObderexUIButton.eState.Normal );
			}
		}
	}

	/// <summary>
	/// Caches per button the last screen rect and the world position it was computed at;
	/// GetButtonBounds recomputes only when the button has moved.
	/// </summary>
	private Dictionary< GojiInput.InputMask, Rect > RenderBounds = new Dictionary<GojiInput.InputMask, Rect>();
	private Dictionary< GojiInput.InputMask, Vector3 > ButtonPosition = new Dictionary<GojiInput.InputMask, Vector3>();
	/// <summary>
	/// Returns the screen-space rect of a button's first child renderer, with y measured from the
	/// top of the screen. Unmapped masks give an all-zero rect. If the button's position equals the
	/// cached one, the cached rect is returned without touching the camera.
	/// </summary>
	public Rect GetButtonBounds( GojiInput.InputMask thebutton )
	{
		Rect rBounds;
		Transform button = GetButtonTransform( thebutton );
		if( button == null )
		{
			return new Rect( 0, 0, 0, 0 );
		}
		Vector3 vOldPosition;
		ButtonPosition.TryGetValue( thebutton, out vOldPosition );
		if( vOldPosition == button.position )
		{
			RenderBounds.TryGetValue( thebutton, out rBounds );
			return rBounds;
		}
		Vector3 bounds_center = button.GetChild( 0 ).renderer.bounds.center;
        Vector3 extent = button.GetChild( 0 ).renderer.bounds.extents;
        // Z extent is dropped so min and max lie on the bounds' centre plane before projection.
        Vector3 extents = new Vector3( extent.x, extent.y, 0 );
        Vector3 min = bounds_center - extents;
        Vector3 max = bounds_center + extents;
		
		Camera camera = Game.Instance.GetGuiManager.GetGUICamera;
        min = camera.WorldToScreenPoint( min );
        max = camera.WorldToScreenPoint( max );
        // Screen points start at the bottom left, so the top edge is Screen.height minus max.y.
        // With a 600-pixel screen, min.y 400 and max.y 500, the rect has y 100 and height 100.
        rBounds = new Rect( min.x, Screen.height - max.y, max.x - min.x, max.y - min.y );
		ButtonPosition[ thebutton ] = button.position;
		RenderBounds[ thebutton ] = rBounds;
		return rBounds;
	}
	
	/// <summary>
	/// Maps each input mask to the on-screen button it lights; any other value, including combined
	/// masks, gives null.
	/// </summary>
	private Transform GetButtonTransform( GojiInput.InputMask theButton )
	{
		switch( theButton )
		{
		case GojiInput.InputMask.leftTrig: return theLeftHighPunch;
		case GojiInput.InputMask.leftBut: return theLeftLowPunch;
		case GojiInput.InputMask.leftDodge: return theLeftDodge;
		case GojiInput.InputMask.rightTrig: return theRightHighPunch;
		case GojiInput.InputMask.rightBut: return theRightLowPunch;
		case GojiInput.InputMask.rightDodge: return theRightDodge;
		}
		return null;
	}
	
	//click down
	public override void ClickDown( GameObject theObject, int nIndex )
	{
	}

	//clicking off
	public override void ClickExit( GameObject theObject, int nIndex )
	{
	}


	//
	// Events
	//
	
	// Events that were registered based on delegate types

	//Health events
	public void HealthChange( int nCurrentHealth, int nMaxHealth, Type theCharacterType )
	{
		MeshRenderer theBar	= null;
		
		if ( theCharacterType == typeof( Player ) )
		{
			thePlayer.nCurrentHealth	= nCurrentHealth;
			thePlayer.nMaxHealth		= nMaxHealth;
			theBar						= thePlayerHealthBar;
		}
		else if ( theCharacterType.BaseType == typeof( AIBoxer ) || theCharacterType == typeof( AIBoxer ) )
		{
			theAI.nCurrentHealth		= nCurrentHealth;
			theAI.nMaxHealth			= nMaxHealth;
			theBar						= theEnemyHealthBar;
		}
		
		BarChange( nCurrentHealth, nMaxHealth, theBar ); 
	}
	
	//Stamina events
	public void StaminaChange( int nCurrentStamina, int nMaxStamina, Type theCharacterType )
	{
		MeshRenderer theBar	= null; 
		
		if ( theCharacterType == typeof( Player ) )
		{
			// Outside the stamina tutorial, a connected device replaces the reported stamina. A
			// non-zero intensity gives a third of the maximum per level: intensity 2 with maximum
			// 100 gives 66, and intensity 3 gives 99 after truncation. Intensity 0 gives 0.
			if(TutorialManager.Instance.CurrentState.GetType() != typeof(TutorialStaminiaBar) && DeviceManager.Instance.IsConnected())
			{
				int intensity = DeviceManager.Instance.GetIntensity();
				if(intensity != 0)
				{
					nCurrentStamina = (int)(intensity * 0.33333f * nMaxStamina);
					Debug.Log("Stam: "+nCurrentStamina);
				}
				else
				{
					nCurrentStamina = intensity;
				}
			}
			
			thePlayer.nCurrentStamina	= nCurrentStamina;
			thePlayer.nMaxStamina		= nMaxStamina;
			theBar						= thePlayerStaminaBar;
		}
		else if ( theCharacterType.BaseType == typeof( AIBoxer ) || theCharacterType == typeof( AIBoxer ) )
		{
			theAI.nCurrentStamina		= nCurrentStamina;
			theAI.nMaxStamina			= nMaxStamina;
		}
		
		// Integer stamina is cast to float first so the fraction is not truncated; 50 of 100 gives
		// 0.5.
		theStaminiaSlider.SetSlider((float)nCurrentStamina / nMaxStamina, DeviceManager.Instance.IsConnected());
	}
	
	//power
	public void PowerChange( float fCurrentPower, float fMaxPower, Type theCharacterType )
	{
		MeshRenderer theBar	= null; 
		
		if ( theCharacterType == typeof( Player ) )
		{
			thePlayer.fCurrentPower		=  fCurrentPower;
			thePlayer.fMaxPower			=  fMaxPower;
		}
		
		BarChange( fCurrentPower, fMaxPower, theBar );
	}
	
	//Bar Changing
	//	Adjust healthbars - takes current stat and total stat max and places the proper value on the respsective bar
	private void BarChange ( float fCurrentStat, float fMaxStat, MeshRenderer theBar )
	{
		if ( null != theBar )
		{
		
			//
			// Make bars act like bars bar health bar, not a stupid rate bar 
			// i.e. if you go from 100% health to 80% health the texScaling should go from 1.0 to 0.8 
			//
			float	fRate			= fCurrentStat / fMaxStat;
			Vector2	TexScale		= theBar.material.GetTextureOffset ( "_MainTex" );
			Vector2 vPreviousScale	= TexScale;
			
			// 80 of 100 gives fRate 0.8 and offset x -0.2; 100 of 100 gives 0, a full bar.
			TexScale.x				= -( 1.0f - fRate );
			
			//for pause setup, set them first, no animation time
			if( bFromPause ) 
			{
				UpdateBars( vPreviousScale, TexScale, theBar );
			}
			else //spawn the attractive little animation
			{
				Game.Instance.StartCoroutine( IEAnimateHurt( vPreviousScale, TexScale, theBar ) );
			}
			
			//
			// Adjust the color of the bars depending on current percentage.
			//
			if( !theBar.name.Contains( "Stamina" ) )
			{
				if ( fRate > GREEN_BAR_CUTOFF )
				{
					theBar.material.color = Color.green;
				}
				else if ( fRate > YELLOW_BAR_CUTOFF )
				{
					theBar.material.color = Color.yellow;
				}
				else
				{
					theBar.material.color = Color.red;
				}
			}
			else
			{
				theBar.material.color = new Color( 73 / 255f, 152 / 255f, 132 / 255f );
			}
		}
		
	}

	//animate a healthbar so it looks done'ed up
	private IEnumerator IEAnimateHurt( Vector2 thePastTexScale, Vector2 vNextTexScale, MeshRenderer theBar )
	{
		if( theBar == null ) //avoid exceptions if the whole thing is over and changed already
		{
			yield break;
		}
		
		bCurrentlyControllingHealthBars = true;
		// fDelta is the sign of the change times 0.01. Going from -0.2 to -0.4 gives -0.01 per
		// step, about 20 steps.
		float fMag = vNextTexScale.x - thePastTexScale.x;
		float fDelta = ( fMag / Mathf.Abs( fMag ) ) * .01f;
		// Runs only while the current offset is above the target, that is, when the bar shrinks. A
		// growing bar skips the loop and jumps straight to the target below.
		while( theBar.material.mainTextureOffset.x > vNextTexScale.x )
		{
			yield return new WaitForSeconds( 0.001f );
			while( theGuiManager.GuiForm.GetType() == typeof( GuiFormPause ) )
			{
				yield return new WaitForEndOfFrame();
			}
			thePastTexScale.x += fDelta;
			// Destroyed Unity objects compare equal to null, so this ends the coroutine if the HUD
			// was torn down during a wait.
			if( theBar == null ) //avoid exceptions if the whole thing is over and changed already
			{
				yield break;
			}
			theBar.material.SetTextureOffset ( "_MainTex" , thePastTexScale );
		}
		// Snaps to the exact target, since the 0.01 steps can overshoot it.
		theBar.material.SetTextureOffset ( "_MainTex" , vNextTexScale );
		
		//wait a bit so player can absorb the corrrrnnnuufcopiaaaa
		yield return new WaitForSeconds( .3f );
		while( theGuiManager.GuiForm.GetType() == typeof( GuiFormPause ) )
		{
			yield return new WaitForEndOfFrame();
		}
		if( theBar == null ) //avoid exceptions if the whole thing is over and changed already
		{
			yield break;
		}
		if ( theBar == theEnemyHealthBar )
		{
			theEnemyHealthBarWhite.material.SetTextureOffset ( "_MainTex" , vNextTexScale );
		}
		else if ( theBar == thePlayerHealthBar )
		{
			thePlayerHealthBarWhite.material.SetTextureOffset( "_MainTex" , vNextTexScale );
		}
		bCurrentlyControllingHealthBars = false;
	}
	
	//instantly update these bars cus something went crazy
	private void UpdateBars( Vector2 thePastTexScale, Vector2 vNextTexScale, MeshRenderer theBar )
	{
		//set values
		theBar.material.SetTextureOffset ( "_MainTex" , vNextTexScale );
		Debug.Log("setting here");
		if ( theBar == theEnemyHealthBar )
		{
			theEnemyHealthBarWhite.material.SetTextureOffset ( "_MainTex" , vNextTexScale );
		}
		else if ( theBar == thePlayerHealthBar )
		{
			thePlayerHealthBarWhite.material.SetTextureOffset( "_MainTex" , vNextTexScale );
		}
	}
	
	//Knock ass down
	private void UpdateKnockDownCounters( Type theCharacterType )
	{
		KnockDownChange( Stats.Instance.GetEndofRoundDataForPlayer( ).nKnockDown, Stats.Instance.GetEndofRoundDataForAI( ).nKnockDown );
	}

	//KD's
	public void KnockDownChange( int nPlayerKD, int nEnemyKD )
	{
		theKnockdownTextEnemy.text = string.Empty;
		theKnockdownTextPlayer.text = string.Empty;
		
		for ( int i = 0; i < nPlayerKD; ++i )
		{
			theKnockdownTextPlayer.text += ". ";
		}
		for ( int i = 0; i < nEnemyKD; ++i )
		{
			theKnockdownTextEnemy.text += ". ";
		}
	}
	
	//Time
	public void TimeChange( string sTime )
	{
		theTimeDisplay.text = sTime;
	}

	//StartCounter
	public void StartCounter()
	{
		//HACK: (FIX): counter shouldn't start when player and AI's heath is 0, this shouldn't happen
		if( Game.Instance.GetBattleLevelManager.GetAIBoxer().Health <= 0 )
		{
			Debug.Log("disable");
			theTutorialMessage.transform.parent.gameObject.SetActiveRecursively( false );
		}
		
		
		// A Shadow opponent with health of zero or more gets no counter form; any other opponent
		// opens GuiFormCounter.
		if ( ( Game.Instance.GetBattleLevelManager.GetAIBoxer().Health >= 0)
			&& ( Game.Instance.GetBattleLevelManager.GetAIBoxer().GetType() == typeof( Shadow ) ) ) 
		{
			//no counter and don't show counter
		}
		else
		{
			theGuiManager.GuiForm = new GuiFormCounter( theGuiManager, this );				
		}
	}
	
	
	//Round End
	public void RoundChange( int nRoundNumnber )
	{
		//increment the shitters
		theRoundText.text		= sRound + " " + nRoundNumnber.ToString();
		
		if ( nRoundNumnber < 4 )
		{
			theGuiManager.GuiForm	= new GuiFormCorners( theGuiManager, this );
		}
		else
		{
			theGuiManager.GuiForm	= new GuiFormWrapUp( theGuiManager, this );
		}
	}
	
	
	//Star Power
	private void UseStarPower( eStar theStarType )
	{
		
		int x = 0, y = -1;
		switch( theStarType )
		{
		case eStar.Punch:
			Stats.Instance.DecrementStarValue( eStar.Punch);
			x = 0;
			y =  Stats.Instance.GetStarValue(eStar.Punch)-1;
			UpdateStar(theStarPunch,x,y);
			break;
		case eStar.Recovery:
			Stats.Instance.DecrementStarValue( eStar.Recovery );
			x = 1;
			y =  Stats.Instance.GetStarValue(eStar.Recovery)-1;
			UpdateStar(theStarRecovery,x,y);
			break;
		case eStar.Retaliate:
			Stats.Instance.DecrementStarValue( eStar.Retaliate );
			x = 2;
			y =  Stats.Instance.GetStarValue(eStar.Retaliate)-1;
			UpdateStar(theStarRetaliate,x,y);
			break;
		}
	
	}
	
	//Update HUD
	public void PutInStarValues( eStar theStarType )
	{
		
		int x = 0, y = -1;
		switch( theStarType )
		{
		case eStar.Punch:
			x = 0;
			y =  Stats.Instance.GetStarValue(eStar.Punch)-1;
			UpdateStar(theStarPunch,x,y);
			break;
		case eStar.Recovery:
			x = 1;
			y =  Stats.Instance.GetStarValue(eStar.Recovery)-1;
			UpdateStar(theStarRecovery,x,y);
			break;
		case eStar.Retaliate:
			x = 2;
			y =  Stats.Instance.GetStarValue(eStar.Retaliate)-1;
			UpdateStar(theStarRetaliate,x,y);
			break;
		}
		
	}
	
	//Update Star
	private void UpdateStar( MeshRenderer theStar, int x, int y)
	{
		theStar.gameObject.SetActiveRecursively( true );
		
		if( 0 > y) //negative stars remaining cells the unavailability of the star
		{
			theStar.gameObject.SetActiveRecursively( false );
		}
		else
		{
			theStar.material.SetTextureOffset( "_MainTex" , theStarAtlas[x,y] );
		}
	}
	
	//TEMP. Win, wrap up
	private void DEBUGToWrapUpScreenWin()
	{
		Stats.Instance.GetEndofRoundDataForAI( ).GotKnockedOut();
		theGuiManager.GuiForm = new GuiFormWrapUp( theGuiManager, this );
	}
	
	/// <summary>
	/// Currently this is called when the tutorial state opened.
	/// </summary>
	private void ShowTutorial()
	{
		Debug.Log("firing tutorial.. : "+TutorialManager.Instance.CurrentState.GetType());
		
		//to overwrite the existing animations
		thePlayerHealthBar.GetComponent<Animation>().Stop();
		Color newColor = bPlayerHealthColorCached ? cPlayerHealthCachedColor : thePlayerHealthBar.material.color;
		newColor.a = 1f;
		thePlayerHealthBar.material.color = newColor;
		
		thePlayerStaminaBar.GetComponent<Animation>().Stop();
		newColor = bStaminaColorCached ? cStaminaCachedColor : thePlayerStaminaBar.material.color;
		newColor.a = 1f;
		thePlayerStaminaBar.material.color = newColor;
		ContainerStaminia.Instance.StopNewPowerBarAnimation();
		
		//HACK (HUD): start pause setups
		
		Game.Instance.GetBattleLevelManager.theTimeTracker.Pause();
		GuiListener.Instance.evnt_HideTutorial		+= new GuiListener.GuiEventHandlerOneFloat ( HideTutorialAtAfterThisTime );
		GuiListener.Instance.evnt_ShowTutorialMessage	-= new GuiListener.GuiEventHandlerNoParameters( ShowTutorial );
		theTutorialMessage.transform.parent.gameObject.SetActiveRecursively( true );
		TutorialBase theCurrent = TutorialManager.Instance.CurrentState;
		
		// For the health-bar step the colour is cached before the animation plays so the next
		// ShowTutorial can restore it; other steps clear the flag.
		if( theCurrent.GetType() == typeof( TutorialHealthBar ) )
		{
			cPlayerHealthCachedColor = thePlayerHealthBar.material.color;
			bPlayerHealthColorCached = true;
			thePlayerHealthBar.GetComponent<Animation>().Play();
		}
		else
		{
			bPlayerHealthColorCached = false;
		}
		if( theCurrent.GetType() == typeof( TutorialStaminiaBar ) )
		{
			cStaminaCachedColor = thePlayerStaminaBar.material.color;
			bStaminaColorCached = true;
			thePlayerStaminaBar.GetComponent<Animation>().Play();
			ContainerStaminia.Instance.AnimateNewPowerBar(thePlayer.nCurrentStamina, thePlayer.nMaxStamina);
		}
		else
		{
			bStaminaColorCached = false;
		}
		
		//if different lets change it
		if( theTutorialMessage.text != theCurrent.TutorialMessage )
		{
			theTutorialMessage.text = theCurrent.TutorialMessage;
		}
		// Without on-screen controls the tutorial draws its own button icons; with them,
		// ToggleOnScreenButtons(true) hides those icons.
		if( !Settings.Instance.GetDisplayControls )
		{
			ChangeButton();
		}
		else
		{
			ToggleOnScreenButtons( true );
		}
	}
	
	/// <summary>
	/// Shows the current tutorial's button icons and button text.
	/// </summary>
	public void ChangeButton()
	{
		//set the button
		TutorialBase theCurrent = TutorialManager.Instance.CurrentState;
			for( int i = 0; i < theTutButton1.materials.Length; ++i ) //fade them out, not show/hide
			{
				theTutButton1.materials[ i ].color = new Color( 1, 1, 1, 0 );
				if( i == ( int )theCurrent.eButton1 )
				{
					theTutButton1.materials[ i ].color = new Color( 1, 1, 1, 1 );
				}
			}
			for( int i = 0; i < theTutButton2.materials.Length; ++i )
			{
				theTutButton2.materials[ i ].color = new Color( 1, 1, 1, 0 );
				if( i == ( int ) theCurrent.eButton2 )
				{
					theTutButton2.materials[ i ].color = new Color( 1, 1, 1, 1 );
				}
			}
			theTxtButton.text = theCurrent.sCombineButtonText;
	}
	
	
	/// <summary>
	/// Sets theTutorialMessage's text to inString, activating it first if needed.
	/// </summary>
	/// <param name="inString">
	/// A <see cref="System.String"/>
	/// </param>
	public void SetStringTo( string inString ) 
	{
		// Activates only the message object itself; the parent panel's state is left as is.
		if( !theTutorialMessage.gameObject.active )
			theTutorialMessage.gameObject.active = true;
		theTutorialMessage.text = inString;
	}
	
	/// <summary>
	/// Hides the tutorial at after this time. Fades out with animationTime.
	/// </summary>
	/// <param name="fAnimFadeTime">
	/// A <see cref="System.Single"/>
	/// </param>
	public void HideTutorialAtAfterThisTime( float fAnimFadeTime )
	{
		Game.Instance.StartCoroutine( IEEndTutorialAfterGivenTime( fAnimFadeTime ) );
	}
	
	/// <summary>
	/// Waits for the specified amount of time then allows tutorial to restart.
	/// Also completes the current tutorial state.
	/// </summary>
	/// <param name="fTime">
	/// A <see cref="System.Single"/>
	/// </param>
	private IEnumerator IEEndTutorialAfterGivenTime( float fTime )
	{
		GojiInput.Instance.Pause(); //one frame before listening to the next ShowTutorial event
		GuiListener.Instance.evnt_HideTutorial				-= new GuiListener.GuiEventHandlerOneFloat ( HideTutorialAtAfterThisTime );
		GuiListener.Instance.evnt_ShowTutorialMessage		-= new GuiListener.GuiEventHandlerNoParameters( ShowTutorial );
		Debug.Log ( "start delay.." );
		yield return new WaitForSeconds( fTime );
		Debug.Log ( "end delay" );
		GuiListener.Instance.evnt_ShowTutorialMessage		+= new GuiListener.GuiEventHandlerNoParameters( ShowTutorial );
		theTutorialMessage.transform.parent.gameObject.SetActiveRecursively( false );
		Game.Instance.GetBattleLevelManager.theTimeTracker.UnPause();
		GojiInput.Instance.UnPause();
		TutorialManager.Instance.CurrentState.CompleteCorrectTutorial( GojiInput.InputMask.none );
		thePlayerHealthBar.GetComponent<Animation>().Stop();
		Color theColor = thePlayerHealthBar.material.color;
		theColor.a = 1f;
		thePlayerHealthBar.material.color = theColor;
		
		thePlayerStaminaBar.GetComponent<Animation>().Stop();
		theColor = thePlayerStaminaBar.material.color;
		theColor.a = 1f;
		thePlayerStaminaBar.material.color = theColor;
	}
	
	/// <summary>
	/// Toggles the on screen buttons.
	/// </summary>
	/// <param name="bToggle">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void ToggleOnScreenButtons( bool bToggle )
	{
		//Test if already being used since button texture will be used 
		if(theTutorialMessage.transform.parent.gameObject.active)
		{
			theTutButton1.gameObject.SetActiveRecursively( !bToggle );
			theTutButton2.gameObject.SetActiveRecursively( !bToggle );
			theTxtButton.gameObject.SetActiveRecursively( !bToggle );
			ChangeButton();
		}
	}
	
	/// <summary>
	/// Toggles the on screen fight buttons.
	/// </summary>
	/// <param name="bToggle">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void ToggleOnScreenFightButtons( bool bToggle )
	{
		// Children follow bToggle, but the root is then set active again, so the controls object
		// itself stays active whichever way the toggle goes.
		theControls.gameObject.SetActiveRecursively( bToggle );
		theControls.gameObject.active = true;
	}
	
	/// <summary>
	/// Shows the popup form.
	/// </summary>
	public void ShowPopup( )
	{
		//Hack: (Forms) for forms waiting for animation
		if (	!IsThisFormAlreadyBeingUsed( typeof( GuiFormCounter	) )	
			&&	!IsThisFormAlreadyBeingUsed( typeof( GuiFormKO		) )	
			&&	!IsThisFormAlreadyBeingUsed( typeof( GuiFormPopup	) )	
			)
		{
			thePauseBG.gameObject.SetActiveRecursively( false );
			
			//stop damn coroutines
			Game.Instance.StopAllCoroutines();
			theGuiManager.GuiForm = new GuiFormPopup( theGuiManager, this );
		}
	}
	
	#endregion
}

/*
 * A single event hub, created on first access: game code calls the raiser methods, and each one
 * raises its matching event only if something subscribed. Raising with no subscribers does
 * nothing, so callers never check for handlers. Events cover buttons, fight HUD changes, mini-game
 * counters, popups and the four controller buttons. The instance outlives the objects that
 * subscribe, so BaseCleanup is how old handlers are dropped.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GuiListener
{
	#region Delegates
	public delegate void GuiEventHandlerNoParameters();
	public delegate void GuiEventHandlerOneBoolParameter( bool bValue );
	public delegate void GuiEventHandlerOneIntParameter( int nValue );
	public delegate void GuiEventHandlerOneFloat( float fValue );
	public delegate void GuiEventHandlerOneString( string sValue );
	public delegate void GuiEventHandlerOneType( Type theType );
	public delegate void GuiEventHandlerStarType( eStar theStarType );
	public delegate void GuiEventHandlerTwoIntOneType( int nCurrent, int nMax, Type theType );
	public delegate void GuiEventHandlerTwoFloatOneType( float fCurrent, float fMax, Type theType );
	public delegate void GuiEventHandlerButton( GameObject theObject, int nIndex );
	/// <summary>
	/// With several subscribers, a call to this delegate returns only the last handler's list.
	/// </summary>
	public delegate List<ObderexUIListButton> GuiEventHandlerReturnListButtons();
	#endregion

	#region Events
	/// <summary>
	/// Button events pass the button's object and an index.
	/// </summary>
	public event GuiEventHandlerButton				evnt_ButtonUp;
	public event GuiEventHandlerButton				evnt_ButtonDown;
	public event GuiEventHandlerButton				evnt_ButtonExit;
	public event GuiEventHandlerOneIntParameter		evnt_ShowBlueToothPrompt;

	public event GuiEventHandlerTwoIntOneType		evnt_HealthChange;
	/// <summary>
	/// Raised by StaminaChange despite the spelling of the event name.
	/// </summary>
	public event GuiEventHandlerTwoIntOneType		evnt_StaminaChnge;
	public event GuiEventHandlerTwoFloatOneType		evnt_PowerChange;
	public event GuiEventHandlerOneType				evnt_KnockDownChange;
	public event GuiEventHandlerNoParameters		evnt_StartCountDown;
	public event GuiEventHandlerNoParameters		evnt_RevivedFromCountDown;
	public event GuiEventHandlerOneIntParameter		evnt_RoundOver;
	public event GuiEventHandlerStarType			evnt_UpdateStar;
	public event GuiEventHandlerNoParameters		evnt_BackToHUD;
	public event GuiEventHandlerNoParameters		evnt_FromCutScene;
	public event GuiEventHandlerNoParameters		evnt_ShowTutorialMessage;
	public event GuiEventHandlerOneFloat			evnt_HideTutorial;

	public event GuiEventHandlerOneString			evnt_TimeChange;
	public event GuiEventHandlerOneString			evnt_DistanceChange;
	public event GuiEventHandlerOneString			evnt_JumpChange;
	public event GuiEventHandlerOneString			evnt_PunchCountChange;
	public event GuiEventHandlerNoParameters		evnt_GotStar;
	public event GuiEventHandlerNoParameters		evnt_GoToWrapUpScreen;

	public event GuiEventHandlerOneBoolParameter	evnt_ToggleOnScreenFightButtons;
	public event GuiEventHandlerOneBoolParameter	evnt_PopupShow;
	public event GuiEventHandlerNoParameters		evnt_PopupHide;

	public event GuiEventHandlerNoParameters		evnt_LeftControllerButtonTop;
	public event GuiEventHandlerNoParameters		evnt_LeftControllerButtonBottom;
	public event GuiEventHandlerNoParameters		evnt_RightControllerButtonTop;
	public event GuiEventHandlerNoParameters		evnt_RightControllerButtonBottom;
	public event GuiEventHandlerNoParameters		evnt_AnyButtonPressed;

	/// <summary>
	/// Asked for a list of list buttons rather than notified; see GetListButtons.
	/// </summary>
	public event GuiEventHandlerReturnListButtons	evnt_ReturnListButtons;
	#endregion

	#region Singleton
	private static GuiListener theInstance = null;

	public static GuiListener Instance
	{
		get
		{
			if ( null == theInstance )
			{
				theInstance = new GuiListener();
			}
			return theInstance;
		}
	}
	#endregion

	/// <summary>
	/// Drops every subscriber of every event at once. Handlers must subscribe again afterwards, or
	/// the raisers below will find no one listening.
	/// </summary>
	public void BaseCleanup()
	{
		evnt_ButtonUp = null;
		evnt_ButtonDown = null;
		evnt_ButtonExit = null;
		evnt_ShowBlueToothPrompt = null;
		evnt_HealthChange = null;
		evnt_StaminaChnge = null;
		evnt_PowerChange = null;
		evnt_KnockDownChange = null;
		evnt_StartCountDown = null;
		evnt_RevivedFromCountDown = null;
		evnt_RoundOver = null;
		evnt_UpdateStar = null;
		evnt_BackToHUD = null;
		evnt_FromCutScene = null;
		evnt_ShowTutorialMessage = null;
		evnt_HideTutorial = null;
		evnt_TimeChange = null;
		evnt_DistanceChange = null;
		evnt_JumpChange = null;
		evnt_PunchCountChange = null;
		evnt_GotStar = null;
		evnt_GoToWrapUpScreen = null;
		evnt_ToggleOnScreenFightButtons = null;
		evnt_PopupShow = null;
		evnt_PopupHide = null;
		evnt_LeftControllerButtonTop = null;
		evnt_LeftControllerButtonBottom = null;
		evnt_RightControllerButtonTop = null;
		evnt_RightControllerButtonBottom = null;
		evnt_AnyButtonPressed = null;
		evnt_ReturnListButtons = null;
	}

	#region Buttons
	/// <summary>
	/// Each raiser copies nothing and just checks the event for null before invoking it with its
	/// arguments unchanged.
	/// </summary>
	public void ButtonUp( GameObject theObject, int nIndex )		{ if ( null != evnt_ButtonUp ) evnt_ButtonUp( theObject, nIndex ); }
	public void ButtonDown( GameObject theObject, int nIndex )		{ if ( null != evnt_ButtonDown ) evnt_ButtonDown( theObject, nIndex ); }
	public void ButtonExit( GameObject theObject, int nIndex )		{ if ( null != evnt_ButtonExit ) evnt_ButtonExit( theObject, nIndex ); }
	/// <summary>
	/// Passes on the count of devices found, as DeviceManager reports it on connection.
	/// </summary>
	public void ShowBlueToothPrompt( int nDevicesFound )			{ if ( null != evnt_ShowBlueToothPrompt ) evnt_ShowBlueToothPrompt( nDevicesFound ); }

	public List<ObderexUIListButton> GetListButtons()
	{
		// Gives a new empty list when no provider is subscribed, so callers never get null from
		// here.
		return ( null != evnt_ReturnListButtons ) ? evnt_ReturnListButtons() : new List<ObderexUIListButton>();
	}
	#endregion

	#region Fight
	/// <summary>
	/// Health and stamina pass current and maximum as ints, power as floats, each with a Type that
	/// is passed through unchanged.
	/// </summary>
	public void HealthChange( int nCurrent, int nMax, Type theType )		{ if ( null != evnt_HealthChange ) evnt_HealthChange( nCurrent, nMax, theType ); }
	public void StaminaChange( int nCurrent, int nMax, Type theType )		{ if ( null != evnt_StaminaChnge ) evnt_StaminaChnge( nCurrent, nMax, theType ); }
	public void PowerChange( float fCurrent, float fMax, Type theType )		{ if ( null != evnt_PowerChange ) evnt_PowerChange( fCurrent, fMax, theType ); }
	public void KnockDownChange( Type theType )								{ if ( null != evnt_KnockDownChange ) evnt_KnockDownChange( theType ); }
	public void StartCountDown()											{ if ( null != evnt_StartCountDown ) evnt_StartCountDown(); }
	public void RevivedFromCountdown()										{ if ( null != evnt_RevivedFromCountDown ) evnt_RevivedFromCountDown(); }
	public void RoundOver( int nRound )										{ if ( null != evnt_RoundOver ) evnt_RoundOver( nRound ); }
	public void UpdateStar( eStar theStarType )								{ if ( null != evnt_UpdateStar ) evnt_UpdateStar( theStarType ); }
	public void BackToHUD()													{ if ( null != evnt_BackToHUD ) evnt_BackToHUD(); }
	/// <summary>
	/// Raises evnt_FromCutScene, whose name differs from this method's.
	/// </summary>
	public void EndCutSceneGUI()											{ if ( null != evnt_FromCutScene ) evnt_FromCutScene(); }
	public void ShowTutorialMessage()										{ if ( null != evnt_ShowTutorialMessage ) evnt_ShowTutorialMessage(); }
	/// <summary>
	/// The time value goes to the tutorial-hiding handlers as given.
	/// </summary>
	public void StartHidingTutorial( float fTime )							{ if ( null != evnt_HideTutorial ) evnt_HideTutorial( fTime ); }
	#endregion

	#region Mini Games
	/// <summary>
	/// Mini-game values arrive already formatted as strings, so handlers only display them.
	/// </summary>
	public void TimeChange( string sTime )				{ if ( null != evnt_TimeChange ) evnt_TimeChange( sTime ); }
	public void SpeedChange( string sSpeed )			{ }
	public void DistanceChange( string sDistance )		{ if ( null != evnt_DistanceChange ) evnt_DistanceChange( sDistance ); }
	public void JumpChange( string sJumps )				{ if ( null != evnt_JumpChange ) evnt_JumpChange( sJumps ); }
	public void PunchChange( string sPunches )			{ if ( null != evnt_PunchCountChange ) evnt_PunchCountChange( sPunches ); }
	public void GotStar()								{ if ( null != evnt_GotStar ) evnt_GotStar(); }
	public void ToWrapUpScreen()						{ if ( null != evnt_GoToWrapUpScreen ) evnt_GoToWrapUpScreen(); }
	#endregion

	#region Device
	public void ToggleOnScreenControls( bool bShow )	{ if ( null != evnt_ToggleOnScreenFightButtons ) evnt_ToggleOnScreenFightButtons( bShow ); }
	/// <summary>
	/// Raises evnt_PopupShow with false in every case.
	/// </summary>
	public void PopupShow()								{ if ( null != evnt_PopupShow ) evnt_PopupShow( false ); }
	public void PopupHide()								{ if ( null != evnt_PopupHide ) evnt_PopupHide(); }

	/// <summary>
	/// Each controller button raises its own event and then evnt_AnyButtonPressed.
	/// </summary>
	public void GojiLeftControllerButtonTopPressed()		{ ControllerButton( evnt_LeftControllerButtonTop ); }
	public void GojiLeftControllerButtonBottomPressed()		{ ControllerButton( evnt_LeftControllerButtonBottom ); }
	public void GojiRightControllerButtonTopPressed()		{ ControllerButton( evnt_RightControllerButtonTop ); }
	public void GojiRightControllerButtonBottomPressed()	{ ControllerButton( evnt_RightControllerButtonBottom ); }

	private void ControllerButton( GuiEventHandlerNoParameters theButtonEvent )
	{
		// Read into a local before the specific handler runs, so if that handler clears or changes
		// evnt_AnyButtonPressed, the subscribers present at entry are still called.
		GuiEventHandlerNoParameters theAnyButtonEvent = evnt_AnyButtonPressed;
		if ( null != theButtonEvent ) theButtonEvent();
		if ( null != theAnyButtonEvent ) theAnyButtonEvent();
	}
	#endregion
}

/*
 * Lets the player pick how long the jogging run lasts before starting it. The duration kept in
 * Settings is shown as minutes and seconds and changed in 30-second steps, held between 30 and
 * 1200. Setup draws the current value and hides any arrow already at its limit. ClickUp then
 * handles Start, Back and the two arrows, and each arrow press shows the other arrow again.
 */
using UnityEngine;

public class GuiFormRunSetup : GuiFormController
{
	private const string sFormName 		= "Form_RunSetup";
	private const string sBtnStart 		= "Start";
	private const string sBtnBack 		= "Back";
	private const string sTxtTimeChange	= "txtTimeChange";
	private const string sBtnLeft		= "TimeLeft";
	private const string sBtnRight		= "TimeRight";
	
	private TextMesh	theTxtTimeChange;
	private Transform	theBtnRight;
	private Transform	theBtnLeft;
	
	/// <summary>
	/// Takes the manager, plus the form container and current form of the form being replaced, then
	/// builds this form at once.
	/// </summary>
	public GuiFormRunSetup( GuiManager theManager, GuiFormController theForm )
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
		theBtnLeft = GetGuiItem( sBtnLeft );
		theBtnRight = GetGuiItem( sBtnRight );
		theTxtTimeChange = GetGuiItem( sTxtTimeChange ).GetComponent<TextMesh>();
		// Minutes are the quotient by 60 and seconds the remainder, padded to two digits, so for a
		// whole-second duration 90 shows as "1:30" and 65 as "1:05".
		string sTime = string.Format( "{0}:{1:00}", Settings.Instance.GetTimeDurationForJogging / 60, Settings.Instance.GetTimeDurationForJogging % 60 );
		theTxtTimeChange.text = "Time    " + sTime;
		// At or below 30 there is no shorter step, so the left arrow is hidden; likewise the right
		// arrow at or above 1200.
		if( Settings.Instance.GetTimeDurationForJogging <= 30 )
		{
			theBtnLeft.gameObject.SetActiveRecursively( false );
		}
		if( Settings.Instance.GetTimeDurationForJogging >= 1200 )
		{
			theBtnRight.gameObject.SetActiveRecursively( false );
		}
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
	
	public override void ClickUp( GameObject theObject, int nIndex )
	{
		switch( theObject.name )
		{
			case sBtnStart		:	Game.Instance.LoadLevel( Game.eScene.Jogging );
									break;
			// Swaps the manager's form for the mini-games form, passing this form so the new one
			// reuses its container.
			case sBtnBack 		:	theGuiManager.GuiForm = new GuiFormMiniGames( theGuiManager, this );
									break;
			// Shortens only while above 30, so the value never drops below 30: from 60 a press
			// gives 30, shows "0:30" and hides the left arrow, while the right arrow reappears
			// because the value is now under the upper limit.
			case sBtnLeft		:	if( Settings.Instance.GetTimeDurationForJogging > 30 )
									{
										Settings.Instance.GetTimeDurationForJogging -= 30;
										string sTime = string.Format( "{0}:{1:00}", Settings.Instance.GetTimeDurationForJogging / 60, Settings.Instance.GetTimeDurationForJogging % 60 );
										theTxtTimeChange.text = "Time    " + sTime;
										theBtnRight.gameObject.SetActiveRecursively( true );
										if( Settings.Instance.GetTimeDurationForJogging <= 30 )
										{
											theBtnLeft.gameObject.SetActiveRecursively( false );
										}
									}
									break;
			// Mirror of the left arrow: lengthens only while below 1200, so from 1170 a press
			// gives 1200, shows "20:00" and hides the right arrow.
			case sBtnRight		:	if( Settings.Instance.GetTimeDurationForJogging < 1200 )
									{
										Settings.Instance.GetTimeDurationForJogging += 30;
										string sTime = string.Format( "{0}:{1:00}", Settings.Instance.GetTimeDurationForJogging / 60, Settings.Instance.GetTimeDurationForJogging % 60 );
										theTxtTimeChange.text = "Time    " + sTime;
										theBtnLeft.gameObject.SetActiveRecursively( true );
										if( Settings.Instance.GetTimeDurationForJogging >= 1200 )
										{
											theBtnRight.gameObject.SetActiveRecursively( false );
										}
									}
									break;
		}
	}

	public override void ClickDown( GameObject theObject, int nIndex ){}
	public override void ClickExit( GameObject theObject, int nIndex ){}
}

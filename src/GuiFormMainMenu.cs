/*
 * Drives the main menu. Setup resets the mode flags in Settings, hides trophies the player has not
 * reached, fills in the win counters, finds the login buttons and resets input. Clicks and the two
 * top controller buttons each swap theGuiManager.GuiForm for another form, and Update keeps the
 * login and logged-in buttons in line with BGUser's state every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiFormMainMenu : GuiFormController
{
	
	
	private const string sFormName = "Form_MainMenu";
	
	private const string sBtnStart = "Start";
	private const string sBtnRun = "Run";
	private const string sBtnOptions = "Options";
	private const string sBtnStats = "Stats";
	private const string sBtnLogin = "Login";
	
	private const string sBtnCreate = "Create";
	
	private const string sAnimTitle = "AnimTitle";
	
	private const string sTrophyCollection = "TrophyList";
	private const string sWinsLocal = "WinsLocal";
	private const string sWinsRegional = "WinsRegional";
	private const string sWinsNational = "WinsNational";
	
	private List<Transform> theListofTrophies = new List<Transform>();
	private Transform theTrophyCollection = null;
	private TextMesh theLocalWin;
	private TextMesh theRegionalWin;
	private TextMesh theNationalWin;
	
	GameObject LoginObj;
	GameObject LoggedInObj;
		
	public GuiFormMainMenu(GuiManager theManager, GuiFormController theForm) 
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
		
		// Returning here resets the play mode: full game rather than mini-game-only, a 45-unit
		// jogging duration and championship mode on.
		Settings.Instance.GetJustMiniGames = false;
		Settings.Instance.GetTimeDurationForJogging = 45;
		
		theTrophyCollection = this.GetGuiItem(sTrophyCollection);
		
		Settings.Instance.GetChampionshipModeStatus = true;
		for (int a = 0; a < theTrophyCollection.childCount; ++a)
		{
			theListofTrophies.Add(theTrophyCollection.GetChild(a));
		}
		
		// A trophy stays visible only when its rank is below Stats.Instance.CareerRank. A rank
		// equal to or above the career rank is hidden.
		foreach(Transform aTransform in theListofTrophies)
		{
			eRank theRank = aTransform.GetComponent<TrophyObject>().theRankForTrophy;
			if (theRank >= Stats.Instance.CareerRank)
			{
				aTransform.gameObject.SetActiveRecursively(false);
			}			
		}
		
		theLocalWin = this.GetGuiItem(sWinsLocal).GetComponent<TextMesh>();
		theRegionalWin = this.GetGuiItem(sWinsRegional).GetComponent<TextMesh>();
		theNationalWin = this.GetGuiItem(sWinsNational).GetComponent<TextMesh>();
		
		theLocalWin.text = Stats.Instance.LocalCount.ToString();
		UpdateTextMax(theLocalWin);
		theRegionalWin.text = Stats.Instance.RegionalCount.ToString();
		UpdateTextMax(theRegionalWin);
		theNationalWin.text = Stats.Instance.NationalCount.ToString();
		UpdateTextMax(theNationalWin);

		// Both objects are looked up by name across the scene, and UpdateBGbtn does nothing with
		// them while either is null.
		LoginObj = GameObject.Find("LogIn");
		LoggedInObj = GameObject.Find("LoggedIn");
		
		GojiInput.Instance.Start(null);
		
		// Hack:  Sometimes characters called in transition to this scene have punch button depressed.
		GojiInput.Instance.DisabledButtons = GojiInput.InputMask.none;
	}
	
	/// <summary>
	/// Counts longer than three characters show as "MAX": 999 stays "999", while 1000 becomes
	/// "MAX".
	/// </summary>
	void UpdateTextMax(TextMesh thetext){
		if(thetext.text.Length>3){
			thetext.text = "MAX";
		}
	}
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
		
		// Each top controller button both opens its form and plays the click sound, so both
		// delegates must be removed in ClearEvents.
		GuiListener.Instance.evnt_LeftControllerButtonTop += this.Options;		
		GuiListener.Instance.evnt_LeftControllerButtonTop += Gui.PlayClickSound;
		GuiListener.Instance.evnt_RightControllerButtonTop += this.Start;		
		GuiListener.Instance.evnt_RightControllerButtonTop += Gui.PlayClickSound;

	}
	
	public override void Update()
	{
		UpdateBGbtn();
	}
	
	public override void ClearEvents()
	{
		GuiListener.Instance.evnt_LeftControllerButtonTop -= this.Options;		
		GuiListener.Instance.evnt_LeftControllerButtonTop -= Gui.PlayClickSound;
		GuiListener.Instance.evnt_RightControllerButtonTop -= this.Start;	
		GuiListener.Instance.evnt_RightControllerButtonTop -= Gui.PlayClickSound;
	}
	
	public override void ClickUp(GameObject theObject, int nIndex)
	{
		// The click sound and the punched flag are set for any clicked object, including names
		// that match no case.
		Gui.PlayClickSound();
		Game.Instance.GetMainMenuLevelManager.GetMenuPunched = true;
		switch(theObject.name)
		{
		case sBtnStart:
			Start();
			break;
		case sBtnRun:
			// Sets the mini-game-only flag before the mini-games form opens; the mini-game HUDs
			// read this flag.
			Settings.Instance.GetJustMiniGames = true;
			theGuiManager.GuiForm = new GuiFormMiniGames(theGuiManager, this);			
			break;
		case sBtnOptions:
			Options();			
			break;
		case sBtnStats:
			theGuiManager.GuiForm = new GuiFormStats(theGuiManager, this);			
			break;
		case sBtnCreate:
			theGuiManager.GuiForm = new GuiFormCreate(theGuiManager, this);
			break;
			
		case sBtnLogin:
			BGUser.ShowOverlay();
			break;
		}
	}
	
	public override void ClickDown(GameObject theObject, int nIndex)
	{
	}
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
	}
	
	void UpdateBGbtn(){
		// Before BGUser is initialized, the login button is shown only when
		// MainMenuAnim.ShowLoginButtons allows it, and login state is not consulted.
		if(!BGUser.initialized){
			if((null != LoginObj) && (null != LoggedInObj) && MainMenuAnim.ShowLoginButtons){
				LoginObj.active = true;
				LoggedInObj.active = false;
			}
			return;
		}

		if((LoginObj != null) && (LoggedInObj != null)){

			// Logged-in states show the logged-in object, and logged-out or expired states show
			// the login button. Any other state leaves both objects as they were.
			switch(BGUser.loginState){
				case "logged-in":
				case "logged-in-unconfirmed":
					LoginObj.active = false;
					LoggedInObj.active = true;
					break;
				case "logged-out":
				case "logged-in-expired":
					LoginObj.active = true;
					LoggedInObj.active = false;
					break;
			}
		}
    }
	
	private void Start()
	{
		theGuiManager.GuiForm = new GuiFormCharacterSelect(theGuiManager, this);		
	}
	
	private void Options()
	{
		theGuiManager.GuiForm = new GuiFormSettings(theGuiManager, this);
	}
}

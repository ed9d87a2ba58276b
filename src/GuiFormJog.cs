/*
 * Runs the heads-up display for the jogging mini-game. The constructor takes the container and
 * current form from the previous controller and calls Setup. Setup loads the layout, subscribes
 * handlers to GuiListener and caches the text meshes, star slots, pause button and control
 * buttons. Listener events update the distance and time text, reveal stars, toggle the controls or
 * open the wrap-up screen. Button clicks and pause requests swap theGuiManager.GuiForm for a
 * pause, tower or wrap-up form. ClearEvents removes the handlers that SetupEvents added.
 */
using UnityEngine;

public class GuiFormJog : GuiFormController
{
	
	private const string sFormName = "Form_Jog";
	
	private const string sDistanceCount = "DistanceCount";
	private const string sTimeCount = "TimeCount";
	private const string sPause = "Pause";
	private const string sStarContainer = "StarContainer";
	private const string sControls = "MiniGameButtonControls";
	private const string sBtnSkip = "Btn_SkipHUD";
	
	public GuiFormJog(GuiManager theManager, GuiFormController theForm) 
	{	
		theGuiManager = theManager;
		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm = theForm.AccessCurrentForm;
		Setup();
	}	
	
	private TextMesh theDistanceDisplay = null;
	private TextMesh theTimeDisplay = null;
	private Transform thePauseBG = null;
	
	private Transform theStarHolder = null;
	private System.Collections.Generic.List<Transform> theStars = null;
	private Transform theControls = null;
	/// <summary>
	/// One flag per star slot, all false on a new form. Setup reads the flags by child index and
	/// GotStar sets them, so the array records which stars were earned while this form exists.
	/// </summary>
	private bool[] theStatusOfStars = new bool[3];
	
	public override void Setup()
	{
		this.ShowFormLoad(sFormName, true);
		SetupEvents();
		
		theStars = new System.Collections.Generic.List<Transform>();
		
		theDistanceDisplay = this.GetGuiItem(sDistanceCount).GetComponent<TextMesh>();
		theTimeDisplay = this.GetGuiItem(sTimeCount).GetComponent<TextMesh>();
		
		theStarHolder = this.GetGuiItem(sStarContainer);
		
		// Each child of the star container becomes one star slot, in child order. Its visibility
		// comes from the matching entry of theStatusOfStars, so on a fresh form every star starts
		// hidden.
		for (int a = 0; a < theStarHolder.childCount; ++a)
		{
			theStars.Add(theStarHolder.GetChild(a));
			theStars[a].gameObject.SetActiveRecursively(theStatusOfStars[a]);
			theStars[a].renderer.material.color = Color.blue;
		}
		
		thePauseBG = this.GetGuiItem(sPause);
		thePauseBG.gameObject.SetActiveRecursively(true);
		
		// In mini-game-only mode the whole star row is hidden, and GotStar returns early to match.
		if (Settings.Instance.GetJustMiniGames == true)
			theStarHolder.gameObject.SetActiveRecursively(false);
		
		theControls = this.GetGuiItem(sControls);
		
		// SetActiveRecursively(false) hides the control object and all its children. Setting
		// active back to true re-enables only the root, so the object stays active while its
		// buttons stay hidden.
		if (Settings.Instance.GetDisplayControls == false)
		{
			theControls.gameObject.SetActiveRecursively(false);
			theControls.gameObject.active = true;
		}
	}
		
	protected override void SetupEvents()
	{
		base.SetupEvents();
		
		GuiListener.Instance.evnt_DistanceChange += this.DistanceChange;
		GuiListener.Instance.evnt_TimeChange += this.TimeChange;	
		GuiListener.Instance.evnt_GoToWrapUpScreen += this.ToWrapUpScreen;
		GuiListener.Instance.evnt_GotStar += this.GotStar;
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons += this.ToggleOnScreenFightButtons;
		GuiListener.Instance.evnt_PopupShow += this.PauseGame;
		
		// Jogging registers its own events after this form's handlers are attached.
		Jogging.RegisterEvents();
	}
	
	public override void Update()
	{
		// Polled every frame while the overlay reports "opened". The GuiFormPause check stops a
		// new pause form from being built on every frame the overlay stays open.
		if (BGUser.overlayStatus == "opened" && this.IsThisFormAlreadyBeingUsed(typeof(GuiFormPause)) == false)
		{
			PauseGame(true);
		}
	}
	
	public override void ClearEvents()
	{
		// Must mirror SetupEvents: a handler added there but not removed here keeps being called
		// by GuiListener.
		GuiListener.Instance.evnt_DistanceChange -= this.DistanceChange;
		GuiListener.Instance.evnt_TimeChange -= this.TimeChange;		
		GuiListener.Instance.evnt_GoToWrapUpScreen -= this.ToWrapUpScreen;
		GuiListener.Instance.evnt_GotStar -= this.GotStar;
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons -= this.ToggleOnScreenFightButtons;
		GuiListener.Instance.evnt_PopupShow -= this.PauseGame;
	}
	
	public override void ClickUp(GameObject theObject, int nIndex)
	{
		switch(theObject.name)
		{
		case sPause:
			// The pause button is hidden before the pause form takes over.
			thePauseBG.gameObject.SetActiveRecursively(false);
			theGuiManager.GuiForm = new GuiFormPause(theGuiManager, this, true);
			break;
		case sBtnSkip:
			// In mini-game-only mode, skip returns to the main menu. Otherwise it opens the tower
			// form when championship mode is on and a battle level manager exists, and the wrap-up
			// form in every other case.
			if (Settings.Instance.GetJustMiniGames == true)
			{
				Game.Instance.LoadLevel(Game.eScene.MainMenu);			
			}
			else
			{
				if (Settings.Instance.GetChampionshipModeStatus == true && Game.Instance.GetBattleLevelManager != null)
				{
					theGuiManager.GuiForm = new GuiFormTower(theGuiManager, this);
				}
				else
				{
					theGuiManager.GuiForm = new GuiFormWrapUp(theGuiManager, this);
				}
			}
			break;
		}		
	}
	
	void PauseGame(bool bNormalPause)
	{
		// Opens a pause form only when none is open and the current form's item container accepts
		// clicks. Popup events and Update both end up here, and bNormalPause is passed on
		// unchanged.
		if (this.IsThisFormAlreadyBeingUsed(typeof(GuiFormPause)) == false && theCurrentForm.GetComponent<GuiItemContainer>().CanClick() == true)
		{
			thePauseBG.gameObject.SetActiveRecursively(false);
			theGuiManager.GuiForm = new GuiFormPause(theGuiManager, this, bNormalPause);
		}
	}
	
	public override void ClickDown(GameObject theObject, int nIndex)
	{
	}
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
	}
	
	
	public void DistanceChange(string sDistance)
	{
		theDistanceDisplay.text = sDistance;
	}
	
	public void TimeChange(string sTime)
	{
		theTimeDisplay.text = sTime;
	}
	
	public void ToWrapUpScreen()
	{
		theGuiManager.GuiForm = new GuiFormWrapUp(theGuiManager, this);
	}
	
	
	public void GotStar()
	{
		if (Settings.Instance.GetJustMiniGames == true)
			return;	
		
		// Reveals only the first hidden star. For example, with slots 0 and 1 shown and slot 2
		// hidden, slot 2 is activated, its first two children's animations play and its flag is
		// set. Setting a past Count then ends the loop. If every star is already shown, nothing
		// changes.
		for (int a = 0; a < theStars.Count; ++a)
		{
			if (theStars[a].gameObject.active == false)
			{
				theStars[a].gameObject.SetActiveRecursively(true);
				theStars[a].GetChild(0).GetComponent<Animation>().Play();
				theStars[a].GetChild(1).GetComponent<Animation>().Play();
				theStatusOfStars[a] = true;
				a = theStars.Count+10;
			}
		}
	}
	
	public void ToggleOnScreenFightButtons(bool bToggle)
	{
		// Shows or hides the buttons with their children, then re-enables the root, so the root
		// stays active even when bToggle is false.
		theControls.gameObject.SetActiveRecursively(bToggle);
		theControls.gameObject.active = true;
	}
}

/*
 * Shows the corner screen between rounds. Setup stops Game's coroutines, shows the round number
 * from the battle level manager, plays the round-transition sound, blanks both name labels and
 * resets Stats round data. It returns to GuiFormHUD when evnt_BackToHUD fires or the Skip button
 * is released, and the Skip path also advances the round.
 */
using UnityEngine;

public class GuiFormCorners : GuiFormController
{

	private const string sFormName = "Form_Corners";
	
	private const string sPlayerName = "PlayerName";
	private const string sAIName = "AIName";
	
	private const string sBtnSkip = "SkipButton";

	private const string sRoundNum = "Number";
	
	private TextMesh 		theAIName;
	private TextMesh 		thePlayerName;

	private TextMesh 		theRoundNumber;

	public GuiFormCorners(GuiManager theManager, GuiFormController theForm)
	{
		theGuiManager 	= theManager;

		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm 	= theForm.AccessCurrentForm;
		
		Setup();
	}
	
	public override void Setup()
	{
		ShowFormLoad(sFormName, true);
		
		SetupEvents();

		// Stops every coroutine started on the Game instance while this screen shows.
		Game.Instance.StopAllCoroutines();
		
		theAIName				= GetGuiItem(sAIName).GetComponent<TextMesh>();
		thePlayerName		= GetGuiItem(sPlayerName).GetComponent<TextMesh>();

		theRoundNumber		= GetGuiItem(sRoundNum).GetComponent<TextMesh>();

		theRoundNumber.text	= Game.Instance.GetBattleLevelManager.nRoundNumber.ToString();

		// Both round records are read before ResetRoundData runs at the end of Setup.
		Stats.RoundStats theStatPlayer	= Stats.Instance.GetEndofRoundDataForPlayer();
		Stats.RoundStats theStatAI		= Stats.Instance.GetEndofRoundDataForAI();


		Sound.PlaySound(Sound.eSoundID.eRoundTransition, Sound.eChannels.eOneShot);

			theAIName.text = string.Empty;
			
			thePlayerName.text = string.Empty;
		
		//Reset player stats
		Stats.Instance.ResetRoundData();
	}
	

	protected override void SetupEvents()
	{
		base.SetupEvents();
		
		GuiListener.Instance.evnt_BackToHUD += BackToHUD;
	}

	public override void Update()
	{
	}
	
	public override void ClearEvents()
	{
		GuiListener.Instance.evnt_BackToHUD -= BackToHUD;
	}

	public override void ClickUp(GameObject theObject, int nIndex)
	{
		switch(theObject.name)
		{
			case sBtnSkip:
				BackToHUD();
				// BackToHUD runs first, so the HUD form is in place before GameNextRound is
				// called.
				Game.Instance.GetBattleLevelManager.GameNextRound();
				break;
		}
	}

	public override void ClickDown(GameObject theObject, int nIndex)
	{
		
	}
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
		
	}
	
	public void BackToHUD()
	{
		theGuiManager.GuiForm = new GuiFormHUD(theGuiManager, this);
	}
}

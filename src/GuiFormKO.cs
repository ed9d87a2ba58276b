/*
 * Shows the knockout banner, plays a bell, ends the match and records which side was knocked out,
 * then moves to the wrap-up form once the banner's animation stops.
 */
using UnityEngine;

public class GuiFormKO : GuiFormController
{
	
	private const string sFormName = "Form_KO";
	
	private const string sKO = "KO";
	
	private Animation theKO = null;
	
	public GuiFormKO(GuiManager theManager, GuiFormController theForm)
	{
		theGuiManager = theManager;
		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm = theForm.AccessCurrentForm;
		Setup();
	}
	
	public override void Setup()
	{
		this.ShowFormLoad(sFormName, false);
		SetupEvents();
		
		Sound.PlaySound(Sound.eSoundID.eBell, Sound.eChannels.eOneShot);
		// After the immediate bell, CoroutineMaster is given BattleLevelManager.PlayBellSound with
		// the arguments 2 and 0.25.
		CoroutineMaster.RegisterCoroutine(new CoroutineMaster.OneParam(BattleLevelManager.PlayBellSound), 2, 0.25f);
		
		BattleLevelManager theLevel = Game.Instance.GetBattleLevelManager;
		
		if (theLevel != null)
		{
			theLevel.MatchIsOver();
			
			// Exact equality with the combined KnockedOut and InRecovery flags. Any other player
			// state, including other flag combinations, records the knockout against the AI
			// instead.
			if (theLevel.GetPlayer().BoxerControlState == (BoxerState.KnockedOut|BoxerState.InRecovery))
			{
				Stats.Instance.GetEndofRoundDataForPlayer().GotKnockedOut();	
				Stats.Instance.GetEndofMatchDataForPlayer().GotKnockedOut();
			}
			else
			{
				Stats.Instance.GetEndofRoundDataForAI().GotKnockedOut();	
				Stats.Instance.GetEndofMatchDataForAI().GotKnockedOut();
			}
		}
		
		// Fetched last in Setup, but Update reads it, so Setup must have finished before Update
		// runs.
		theKO = this.GetGuiItem(sKO).GetComponent<Animation>();		
	}
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
	}
	
	public override void Update()
	{
		// Checked each frame; as soon as the KO animation is not playing, the wrap-up form
		// replaces this one.
		if (theKO.isPlaying == false)
		{
			theGuiManager.GuiForm = new GuiFormWrapUp(theGuiManager, this);
		}
	}
	
	public override void ClearEvents()
	{
	}
	
	public override void ClickUp(GameObject theObject, int nIndex)
	{
	}
	
	public override void ClickDown(GameObject theObject, int nIndex)
	{
	}
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
	}		
}

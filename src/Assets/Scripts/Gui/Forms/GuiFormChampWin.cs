/*
 * Shows the championship-won screen for the rank given to the constructor. It sets that rank's
 * icon texture and a message, plays a rank-specific title sound, and moves to GuiFormTower on any
 * button press or a click on Continue. SetupEvents subscribes ToNextScreen and the click sound to
 * evnt_AnyButtonPressed, and ClearEvents removes the same two handlers, so both lists must change
 * together.
 */
using UnityEngine;

public class GuiFormChampWin : GuiFormController
{
	private const string 				sFormName = "Form_ChampWin";
	private const string				sChampIcon = "ChampIcon";
	private const string 				sChampText = "ChampText";
	private const string				sContinue = "Continue";
	
	private Animation 					theChampAnim;
	private MeshRenderer 				theChampIcon;
	private TextMesh 					theChampText;
	private ParticleSystem 				theParticles;
	
	private eRank						theWonRankLevel;

	public GuiFormChampWin(GuiManager theManager, GuiFormController theForm, eRank eWonRank)
	{
		theGuiManager 	= theManager;

		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm 	= theForm.AccessCurrentForm;

		theWonRankLevel = eWonRank;
		
		Setup();
	}

	public override void Setup()
	{
		ShowFormLoad(sFormName, true);
		
		SetupEvents();
		
		// The icon renderer is the first child of the first child of ChampIcon.
		theChampIcon 	= GetGuiItem(sChampIcon).GetChild(0).GetChild(0).GetComponent<MeshRenderer>();
		theChampAnim	= GetGuiItem(sChampIcon).GetComponent<Animation>();
		theChampText	= GetGuiItem(sChampText).GetComponent<TextMesh>();
		
		theChampIcon.material.mainTexture = Stats.Instance.LoadChampionshipIcon(theWonRankLevel);
		theChampText.text = "Won\n" + theWonRankLevel.ToString() + "\nchampionship\n\nLet's do it all over, champ!";
		
		// The particle system is on the object named after the form plus the inherited sCloned
		// suffix.
		theParticles = GetGuiItem(sFormName + sCloned).GetComponent<ParticleSystem>();
		
		PlayWinningSound();
		
	}
	
	private void PlayWinningSound()
	{
		// Ranks other than Local, Regional and National play no sound.
		switch(theWonRankLevel)
		{
			case eRank.Local: Sound.PlayOneShot(Sound.eSoundID.eLocalTitle);
				break;
			case eRank.Regional: Sound.PlayOneShot(Sound.eSoundID.eRegionalTitle);
				break;
			case eRank.National: Sound.PlayOneShot(Sound.eSoundID.eNationalTitle);
				break;
		}
	}

	protected override void SetupEvents()
	{
		base.SetupEvents();
		GuiListener.Instance.evnt_AnyButtonPressed += ToNextScreen;
		GuiListener.Instance.evnt_AnyButtonPressed += Gui.PlayClickSound;
		

	}

	public override void Update()
	{

	}
	
	public override void ClearEvents()
	{
		GuiListener.Instance.evnt_AnyButtonPressed -= ToNextScreen;
		GuiListener.Instance.evnt_AnyButtonPressed -= Gui.PlayClickSound;
	}

	public override void ClickUp(GameObject theObject, int nIndex)
	{
		switch(theObject.name)
		{
			case sContinue:
				ToNextScreen();
				break;
		}
	}

	public override void ClickDown(GameObject theObject, int nIndex)
	{
		
	}
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
		
	}

	private void ToNextScreen()
	{
		// Replaces the manager's current form with a tower form built from this form's container.
		theGuiManager.GuiForm = new GuiFormTower(theGuiManager, this);
	}
	
}

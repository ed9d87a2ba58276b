/*
 * Lets the player pick male or female before entering the tower. Each choice dims the other
 * portrait to half alpha, stores and saves the gender on CharacterModel, and shows that gender's
 * win and loss totals from Stats. Input arrives two ways: controller events wired in SetupEvents,
 * and clicks on named scene objects in ClickUp. Continue first turns on one training mini-game at
 * random in Settings and then opens GuiFormTower, while Back opens GuiFormMainMenu.
 */
using UnityEngine;

public class GuiFormCharacterSelect : GuiFormController
{
	private const string 				sFormName = "Form_CharacterSelect";
	
	private const string 				sBtnStart = "Start";
	private const string 				sBtnBack = "Back";
	private const string 				sBtnMalePlayer = "MalePlayer";
	private const string 				sBtnFemalePlayer = "FemalePlayer";
	
	private const string 				sTxtWins = "WinsText";
	private const string 				sTxtLosses = "LossesText";

	private MeshRenderer 				theFemaleCharacter;
	private MeshRenderer 				theMaleCharacter;

	private TextMesh					winsText;
	private TextMesh					lossesText;

	private CharacterModel.eGender		theSelectGender;

	public GuiFormCharacterSelect(GuiManager theManager, GuiFormController theForm)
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
		
		// Each portrait renderer is the child named PlayerPic under its button object.
		theFemaleCharacter	= GetGuiItem(sBtnFemalePlayer).FindChild("PlayerPic").GetComponent<MeshRenderer>();
		theMaleCharacter	= GetGuiItem(sBtnMalePlayer).FindChild("PlayerPic").GetComponent<MeshRenderer>();

		winsText = GetGuiItem(sTxtWins).GetComponent<TextMesh>();
		lossesText = GetGuiItem(sTxtLosses).GetComponent<TextMesh>();
		
		// Re-applies the stored gender, which also saves the settings again and fills the win and
		// loss text.
		ToggleGenderSelect(CharacterModel.Instance.GetGender());
	}

	protected override void SetupEvents()
	{
		base.SetupEvents();

		// Right top continues, right bottom goes back, left top picks male and left bottom picks
		// female. Every += here has a matching -= in ClearEvents.
		GuiListener.Instance.evnt_RightControllerButtonTop		+= Continue;
		GuiListener.Instance.evnt_RightControllerButtonBottom	+= Back;
		GuiListener.Instance.evnt_LeftControllerButtonTop		+= MaleSelect;
		GuiListener.Instance.evnt_LeftControllerButtonBottom 	+= FemaleSelect;

		// Controller presses get the click sound through these separate subscriptions. Mouse
		// clicks get it at the start of ClickUp.
		GuiListener.Instance.evnt_LeftControllerButtonTop 		+= Gui.PlayClickSound;
		GuiListener.Instance.evnt_LeftControllerButtonBottom 	+= Gui.PlayClickSound;
		GuiListener.Instance.evnt_RightControllerButtonTop 		+= Gui.PlayClickSound;
		GuiListener.Instance.evnt_RightControllerButtonBottom 	+= Gui.PlayClickSound;
	}

	public override void Update()
	{
	}
	
	public override void ClearEvents()
	{
		GuiListener.Instance.evnt_RightControllerButtonTop		-= Continue;
		GuiListener.Instance.evnt_RightControllerButtonBottom	-= Back;
		GuiListener.Instance.evnt_LeftControllerButtonTop		-= MaleSelect;
		GuiListener.Instance.evnt_LeftControllerButtonBottom	-= FemaleSelect;

		GuiListener.Instance.evnt_LeftControllerButtonTop 		-= Gui.PlayClickSound;
		GuiListener.Instance.evnt_LeftControllerButtonBottom 	-= Gui.PlayClickSound;
		GuiListener.Instance.evnt_RightControllerButtonTop 		-= Gui.PlayClickSound;
		GuiListener.Instance.evnt_RightControllerButtonBottom 	-= Gui.PlayClickSound;
	}

	public override void ClickUp(GameObject theObject, int nIndex)
	{
		// The sound plays for any released object, even one whose name matches no case.
		Gui.PlayClickSound();
		
		switch(theObject.name)
		{
			case sBtnMalePlayer:
				MaleSelect();
				break;
			case sBtnFemalePlayer:
				FemaleSelect();
				break;
			case sBtnStart:
				Continue();
				
				
				break;
			case sBtnBack:
				Back();
				break;
		}
	}

	public override void ClickDown(GameObject theObject, int nIndex)
	{
		
	}
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
		
	}

	private void ToggleGenderSelect(CharacterModel.eGender theSelectGender)
	{
		// Any value other than Male takes the female branch.
		if(theSelectGender == CharacterModel.eGender.Male)
		{
			theMaleCharacter.material.color		= new Color(1,1,1,1.0f);
			theFemaleCharacter.material.color	= new Color(1,1,1,0.5f);
			
			CharacterModel.Instance.SetGender(CharacterModel.eGender.Male);
			CharacterModel.Instance.SaveCharacterModelSettings();

			// The stat values are converted with Convert.ToInt32 before display, and the keys are
			// chosen by gender.
			winsText.text	= "WINS: " + System.Convert.ToInt32(Stats.Instance.theStats["TotalMaleWins"]);
			lossesText.text	= "LOSSES: " + System.Convert.ToInt32(Stats.Instance.theStats["TotalMaleLosses"]);
		}
		else
		{
			CharacterModel.Instance.GetGender();
			
			theMaleCharacter.material.color		= new Color(1,1,1,0.5f);
			theFemaleCharacter.material.color	= new Color(1,1,1,1.0f);
			
			

			CharacterModel.Instance.SetGender(CharacterModel.eGender.Female);
			CharacterModel.Instance.SaveCharacterModelSettings();

			winsText.text	= "WINS: " + System.Convert.ToInt32(Stats.Instance.theStats["TotalFemaleWins"]);
			lossesText.text	= "LOSSES: " + System.Convert.ToInt32(Stats.Instance.theStats["TotalFemaleLosses"]);

		}
	}


	private void RandomSelectionMiniGames()
	{
		// The int overload of Random.Range excludes the maximum, so the result is 1 to 9. Each
		// training type owns three values, giving each a one-in-three chance. For example, 5 turns
		// on jump training only.
		int nRandom = UnityEngine.Random.Range(1, 10);

		switch(nRandom)
		{
			case 1:
			case 4:
			case 7:
				Settings.Instance.GetJogTrainingOnOff		= true;
				Settings.Instance.GetJumpTrainingOnOff		= false;
				Settings.Instance.GetPunchTrainingOnOff	= false;
				break;
			
			case 2:
			case 5:
			case 8:
				Settings.Instance.GetJogTrainingOnOff		= false;
				Settings.Instance.GetJumpTrainingOnOff		= true;
				Settings.Instance.GetPunchTrainingOnOff	= false;
				break;
			
			case 3:
			case 6:
			case 9:
				Settings.Instance.GetJogTrainingOnOff		= false;
				Settings.Instance.GetJumpTrainingOnOff		= false;
				Settings.Instance.GetPunchTrainingOnOff	= true;
				break;
				
		}

	}

	private void MaleSelect()
	{
		ToggleGenderSelect(CharacterModel.eGender.Male);
	}

	private void FemaleSelect()
	{
		ToggleGenderSelect(CharacterModel.eGender.Female);
	}

	private void Back()
	{
		theGuiManager.GuiForm = new GuiFormMainMenu(theGuiManager, this);
	}

	private void Continue()
	{
		// The training flags are set before the tower form is created.
		RandomSelectionMiniGames();
		theGuiManager.GuiForm = new GuiFormTower(theGuiManager, this);
	}
	
}

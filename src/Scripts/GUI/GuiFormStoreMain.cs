/*
 * Main character-customization menu. Each part button opens GuiFormStoreSub for one
 * StoreHandler.eStoreItem, the gender button switches the model between male and female, and the
 * back button loads the main menu scene. The constructor moves the GUI camera's viewport before
 * Setup runs. Setup calls DressUp.Evnt_ToOriginalPos, loads the form, saves the current character
 * settings and sets the gender switch to match the model. The switch's two materials and the
 * mustache button's visibility are kept in step with the gender on setup and on every toggle.
 */
using UnityEngine;

public class GuiFormStoreMain : GuiFormController 
{
	private const string sFormName 					= "Form_StoreMain";
    private const string sBodyBtn                   = "BodyBtn";
    private const string sFaceBtn                   = "FaceBtn";
    private const string sHairBtn                   = "HairBtn";
    private const string sMustacheLeftBtn           = "MustacheLeftBtn";
    private const string sTeethLowerBtn             = "TeethLowerBtn";
    private const string sTeethUpperBtn             = "TeethUpperBtn";
    private const string sGenderBtn                 = "Gender";
    private const string sBackBtn                   = "BackBtn";
	
	//constructor overload
	public GuiFormStoreMain(GuiManager theManager, GuiFormController theForm)
    {
        theGuiManager       = theManager;
        theFormContainer    = theForm.AccessFormContainer;
        theCurrentForm      = theForm.AccessCurrentForm;
        
        // The viewport starts at the horizontal middle of the screen, so the GUI camera draws on
        // the right half.
        theGuiManager.GetGUICamera.rect = new Rect(0.5f,0f,1f,1f);
		Setup();
    }//end of constructor overload
	
	
	TextMesh theGenderSwitchTxt;
    /// <summary>
    /// Mustache button, hidden for female models by ShowTheseButtons.
    /// </summary>
    Transform theBtnMustacheLeft;
    Transform theGenderBtn;
	
	public override void Setup()
	{
        DressUp.Evnt_ToOriginalPos();
		
        ShowFormLoad(sFormName, true);
		
		SetupEvents();

        theBtnMustacheLeft = GetGuiItem(sMustacheLeftBtn);

        // The current character settings are saved each time this menu opens.
        CharacterModel.Instance.SaveCharacterModelSettings();

        theGenderBtn = GetGuiItem(sGenderBtn);

        // The gender button's "Normal" child has two materials: alpha 1 on material 0 and alpha 0
        // on material 1 marks male, and the reverse marks female. The mustache button is shown
        // only for male.
        if (CharacterModel.Instance.GetGender() == CharacterModel.eGender.Male)
        {
            MeshRenderer theGenderSwitch = theGenderBtn.FindChild("Normal").GetComponent<MeshRenderer>();
            theGenderSwitch.materials[0].SetColor("_Color", new Color(1f, 1f, 1f, 1f));
            theGenderSwitch.materials[1].SetColor("_Color", new Color(1f, 1f, 1f, 0f));

            ShowTheseButtons(true);

        }
        else
        {
            MeshRenderer theGenderSwitch = theGenderBtn.FindChild("Normal").GetComponent<MeshRenderer>();
            theGenderSwitch.materials[0].SetColor("_Color", new Color(1f, 1f, 1f, 0f));
            theGenderSwitch.materials[1].SetColor("_Color", new Color(1f, 1f, 1f, 1f));

            ShowTheseButtons(false);

        }

	}//end of Setup
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
	}//end of SetupEvents
	
	public override void Update()
	{

	}//end of Update
	
	public override void ClearEvents()
	{

	}//end of ClearEvents
	
	public override void ClickUp(GameObject theObject, int nIndex)
	{
        Gui.PlayClickSound();

        switch (theObject.name)
        {
            case sBodyBtn:
                {
                    theGuiManager.GuiForm = new GuiFormStoreSub(theGuiManager, this, StoreHandler.eStoreItem.Body);
                }//end of sBodyBtn
                break;
            case sFaceBtn:
                {
                    theGuiManager.GuiForm = new GuiFormStoreSub(theGuiManager, this, StoreHandler.eStoreItem.Face);
                }//end of sFaceBtn
                break;
            case sHairBtn:
                {
                    theGuiManager.GuiForm = new GuiFormStoreSub(theGuiManager, this, StoreHandler.eStoreItem.Hair);
                }//end of sHairBtn
                break;
            case sMustacheLeftBtn:
                {
                    theGuiManager.GuiForm = new GuiFormStoreSub(theGuiManager, this, StoreHandler.eStoreItem.MustacheLeft);
                }//end of sMustacheLeftBtn
                break;
            case sTeethLowerBtn:
                {
                    theGuiManager.GuiForm = new GuiFormStoreSub(theGuiManager, this, StoreHandler.eStoreItem.TeethLower);
                }//end of sTeethLowerBtn
                break;
            case sTeethUpperBtn:
                {
                    theGuiManager.GuiForm = new GuiFormStoreSub(theGuiManager, this, StoreHandler.eStoreItem.TeethUpper);
                }//end of sTeethUpperBtn
                break;
            case sGenderBtn:
                {

                    // Switches the gender, then updates the switch and the mustache button the
                    // same way Setup does.
                    if (CharacterModel.Instance.GetGender() == CharacterModel.eGender.Male)
                    {
                        CharacterModel.Instance.SetGender(CharacterModel.eGender.Female);

                        MeshRenderer theGenderSwitch = theGenderBtn.FindChild("Normal").GetComponent<MeshRenderer>();
                        theGenderSwitch.materials[0].SetColor("_Color", new Color(1f, 1f, 1f, 0f));
                        theGenderSwitch.materials[1].SetColor("_Color", new Color(1f, 1f, 1f, 1f));

                        ShowTheseButtons(false);

                    }
                    else
                    {
                        CharacterModel.Instance.SetGender(CharacterModel.eGender.Male);

                        MeshRenderer theGenderSwitch = theGenderBtn.FindChild("Normal").GetComponent<MeshRenderer>();
                        theGenderSwitch.materials[0].SetColor("_Color", new Color(1f, 1f, 1f, 1f));
                        theGenderSwitch.materials[1].SetColor("_Color", new Color(1f, 1f, 1f, 0f));

                        ShowTheseButtons(true);

                    }
                    // Buttons are collected again because the mustache button was just shown or
                    // hidden; the player prefab is then reloaded for the new gender and the
                    // settings saved.
                    BttnController.Instance.RecollectAllBttnObjectsWithCache();
                    CharacterModel.Instance.LoadPlayerPrefab(false, true);
                    CharacterModel.Instance.SaveCharacterModelSettings();

                }//end of sGenderBtn
                break;
            case sBackBtn:
                {
                    // Loads the scene rather than switching forms. When the scene is MainMenu and
                    // the last scene was Store, GuiFormStartScreen opens GuiFormFightSetup.
                    Game.Instance.LoadLevel(Game.eScene.MainMenu);
                }//end of sBackBtn
                break;
        }//end of switch
	}//end of ClickUp
	
	public override void ClickDown(GameObject theObject, int nIndex)
	{

	}//end of ClickDown
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
	
	}//end of ClickExit

    /// <summary>
    /// Shows or hides the mustache button together with its children; it is active only for male.
    /// </summary>
    void ShowTheseButtons(bool OnOff)
    {
        theBtnMustacheLeft.gameObject.SetActiveRecursively(OnOff);
    }
	
}//end of GuiFormStoreMain

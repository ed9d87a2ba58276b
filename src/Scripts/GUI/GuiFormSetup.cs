/*
 * Shows the fight setup screen: the player picks a rank with left and right arrows, picks an
 * opponent from a horizontal list for that rank, and starts the match. SwitchRank clamps the rank
 * and calls UpdateChampLevel, which updates the rank label and icon, then clears and rebuilds the
 * enemy slots from GetOpponentBasedOnRank. Clicking a slot stores that opponent in Stats and
 * highlights it. Start loads the first enabled training scene, or boxing if none is enabled. The
 * text from YouWillLoseYourStars warns which training modes are on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GuiFormSetup : GuiFormController 
{
	private const string sFormName              = "Form_Setup";
    private const string sBtnStart              = "Start";
    private const string sBtnBack               = "Back";
    private const string sScrollListEnemy       = "ScrollListEnemy";
    /// <summary>
    /// Name of the enemy list button prefab; ClickUp matches the buttons made from it by this name
    /// plus sCloned.
    /// </summary>
    private const string sBtnEnemy              = "BtnEnemy";
    private const string sScrollListLevel       = "ScrollListLevel";
    private const string sBtnLevel              = "BtnLevel";
    private const string sDisplayEnemy          = "CurrentEnemy";
    private const string sDisplayLevel          = "CurrentLevel";
    private const string sTxtLevelChange        = "txtLevelChange";
    private const string sLeft                  = "LevelLeft";
    private const string sRight                 = "LevelRight";
    private const string sLevelPic              = "LevelPic";
    private const string sCheck                 = "Check";
	
	private TextMesh theCurrentEnemy;
	private TextMesh theCurrentLevel;
    private TextMesh theLevelChange;
    private Transform theLevelLeft;
    private Transform theLevelRight;
    private MeshRenderer theLevelPic;
    private TextMesh theCheckText;
	
	private UISlideContainer theSlideContainerObjectEnemy;
	private UISlideContainer theSlideContainerObjectLevel;

    /// <summary>
    /// Enemies shown in the scroll list, in slot order; ClickUp's nIndex indexes straight into it,
    /// so it must be rebuilt together with the slots.
    /// </summary>
    List<Championship.AIBoxer> theListOfEnemies;
    List<LevelInfo.Level> theListofLevels;

    /// <summary>
    /// Rank whose opponents are listed; SwitchRank steps it, clamping at Local going left and at
    /// National going right.
    /// </summary>
    eRank theSelectedRank;

    /// <summary>
    /// Light blue tint for the clicked enemy's background; theBasColor, plain white, resets every
    /// other slot.
    /// </summary>
    Color theSeletionColor  = new Color(109f/255f, 196f/255f, 1f, 1f);
    Color theBasColor       = new Color(1f, 1f, 1f, 1f);

    private enum eDirection
    {
        Left,
        Right
    }
	
			
    //constructor overload
	public GuiFormSetup(GuiManager theManager, GuiFormController theForm)
    {
        // Reuses the previous form's container and current form object, then builds this form at
        // once.
        theGuiManager       = theManager;
        theFormContainer    = theForm.AccessFormContainer;
        theCurrentForm      = theForm.AccessCurrentForm;
        Setup();
    }//end of constructor overload
	
	public override void Setup()
	{
        // The form must be shown first, because every GetGuiItem lookup below searches its items.
        ShowFormLoad(sFormName, true);
		
		SetupEvents();

        theCurrentEnemy     = GetGuiItem(sDisplayEnemy).GetComponent<TextMesh>();
        theCurrentLevel     = GetGuiItem(sDisplayLevel).GetComponent<TextMesh>();
        theLevelChange      = GetGuiItem(sTxtLevelChange).GetComponent<TextMesh>();
        theLevelLeft        = GetGuiItem(sLeft);
        theLevelRight       = GetGuiItem(sRight);
        theLevelPic         = GetGuiItem(sLevelPic).GetComponent<MeshRenderer>();
        theCheckText        = GetGuiItem(sCheck).GetComponent<TextMesh>();

        ClearScrolList();

        // Picks the starting rank through the same path as the left arrow, which also fills the
        // label, the icon and the enemy list.
        SwitchRank(eDirection.Left);

        // Empty when no training mode is on, so the warning text appears only if a training scene
        // will load.
        theCheckText.text = YouWillLoseYourStars();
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
            case sBtnStart:
                {
                    // Only the first enabled mode is loaded, checked in the order jogging, jump
                    // rope, punching; with none enabled the boxing scene loads.
                    if (Settings.Instance.GetJogTrainingOnOff)
                    {
                        Game.Instance.LoadLevel(Game.eScene.Jogging);

                    }
                    else if (Settings.Instance.GetJumpTrainingOnOff)
                    {
                        Game.Instance.LoadLevel(Game.eScene.Jumping);

                    }
                    else if (Settings.Instance.GetPunchTrainingOnOff)
                    {
                        Game.Instance.LoadLevel(Game.eScene.Punching);

                    }
                    else
                    {
                        Game.Instance.LoadLevel(Game.eScene.Boxing);

                    }


                }//end of sBtnStart
                break;

            case sBtnBack:
                {
                    theGuiManager.GuiForm = new GuiFormFightSetup(theGuiManager, this);
                }//end of sBtnBack
                break;

            // List buttons are created from the prefab, so their names carry the sCloned suffix;
            // nIndex is the slot position.
            case sBtnEnemy + sCloned:
                {
                    SetupClickedSlotItemEnemy(nIndex);
                }//end of sBtnEnemy
                break;

            case sLeft:
                {
                    SwitchRank( eDirection.Left);
                }//end of sLeft
                break;

            case sRight:
                {
                    SwitchRank(eDirection.Right);
                }//end of sRight
                break;



        }//end of switch
	}//end of ClickUp
	
	public override void ClickDown(GameObject theObject, int nIndex)
	{

	}//end of ClickDown
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
	
	}//end of ClickExit
	
	void SetUpStoreSlideItemsEnemy(eRank theRank)
	{
        // The list is replaced before the slots are built so that slot indexes match list indexes.
        theListOfEnemies = GetOpponentBasedOnRank(theRank);
		
		Transform theParentContainer = GetGuiItem(sScrollListEnemy);
		
		if(null != theParentContainer && null != theListOfEnemies)
		{
			// One slot per opponent; the opponent list and slot setup are handed to
			// UISlideEnemyList together.
			SlideItems slideItems = SetupSlideItems(theParentContainer, theListOfEnemies.Count, sBtnEnemy); 
			theSlideContainerObjectEnemy = new UISlideEnemyList(theListOfEnemies, slideItems);
																				
		  BoxCollider theBoxCollider = theSlideContainerObjectEnemy.GetController.GetComponent<BoxCollider>();
		  theBoxCollider.size = new Vector3(theBoxCollider.size.x, theBoxCollider.size.y, theBoxCollider.size.z);

		}//end of if
	}//end of SetUpStoreSlideItemsEnemy

    void ClearScrolList()
    {
        Transform theParentContainer = GetGuiItem(sScrollListEnemy);

        if (null != theParentContainer)
        {
            // Unity's Destroy takes effect at the end of the frame, so childCount and the child
            // indexes stay the same through the loop and every child is removed.
            for (int i = 0; i < theParentContainer.childCount; i++)
            {
                GameObject.Destroy(theParentContainer.GetChild(i).gameObject);
            }//end of for

        }//end of null
    }//end of ClearScrolList
	
	SlideItems SetupSlideItems(Transform theScrollContainer, int nNumberofElements, string sBtn)
	{
		// Loads the button prefab by name, for example sBtnEnemy, from the form-elements folder
		// through ResourceCache.
		ObderexUIListButton prefabButton = (ObderexUIListButton)ResourceCache.Load(sRootDirectortFormElements + sBtn, typeof(ObderexUIListButton));
		
		SlideItems slideItems 	 			= new SlideItems();
        slideItems.theSlideBar 	  			= theScrollContainer;
        slideItems.thePrefabButton 			= prefabButton;
		slideItems.theForm 					= theCurrentForm.GetComponent<GuiItemContainer>();
        slideItems.nNumElements    			= nNumberofElements;
        // The enemies are laid out horizontally with no extra spacing.
        slideItems.eDirection               = SlideItems.eSlideDirection.Horizontal;
        slideItems.fDistance       			= 0f;
		
		return slideItems;
	}//end of SetupSlideItems
	
	void SetupClickedSlotItemEnemy(int nIndex)
	{//sets the level
        // Stores the chosen opponent in Stats as the exhibition opponent.
        Stats.Instance.SetExhibitionOpponent = theListOfEnemies[nIndex];

		// The level shown is looked up from the opponent's own rank, not from theSelectedRank.
		LevelInfo.Level lev = LevelInfo.Instance.FindLevel(theListOfEnemies[nIndex].eRank);

        // Every slot goes back to the base color so only the clicked one stays highlighted; each
        // button needs a "BG" child whose first child has a MeshRenderer.
        foreach (ObderexUIListButton item in theSlideContainerObjectEnemy.GetSlideItems)
        {
            MeshRenderer theColor = item.transform.FindChild("BG").GetChild(0).GetComponent<MeshRenderer>();
            theColor.material.SetColor("_Color", theBasColor);
        }

        MeshRenderer theClickedColor = theSlideContainerObjectEnemy.GetSlideItems[nIndex].transform.FindChild("BG").GetChild(0).GetComponent<MeshRenderer>();
        theClickedColor.material.SetColor("_Color", theSeletionColor);

        theCurrentEnemy.text = theListOfEnemies[nIndex].sName;
        theCurrentLevel.text = lev.sName;
	}//end of SetupClickedSlotItemEnemy

    /// <summary>
    /// Re-enables both arrows, moves one rank and clamps. For example, Left from one above Local
    /// gives Local and hides the left arrow, and Right at National stays at National and hides the
    /// right arrow.
    /// </summary>
    void SwitchRank(eDirection theDirection)
    {
        int nRank = 0;

        theLevelLeft.gameObject.SetActiveRecursively(true);
        theLevelRight.gameObject.SetActiveRecursively(true);

        if (theDirection == eDirection.Left)
        {
            nRank = (int)theSelectedRank;

            nRank--;

            if (nRank <= (int)eRank.Local)
            {
                nRank = (int)eRank.Local;
                theLevelLeft.gameObject.SetActiveRecursively(false);
            }
        }
        else if (theDirection == eDirection.Right)
        {
            nRank = (int)theSelectedRank;

            nRank++;
            Debug.Log(nRank);

            if (nRank >= (int)eRank.National)
            {
                nRank = (int)eRank.National;
                theLevelRight.gameObject.SetActiveRecursively(false);
            }

        }

        // The rank must be set before UpdateChampLevel reads it.
        theSelectedRank = (eRank)nRank;
        Debug.Log(theSelectedRank);

        UpdateChampLevel();
        // Buttons are collected again because the arrows' active state and the enemy slots have
        // just changed.
        BttnController.Instance.RecollectAllBttnObjectsWithCache();
    }//end of SwitchRank

    /// <summary>
    /// Shows the rank name and icon, sets the icon material to opaque white, then clears and
    /// rebuilds the enemy list for that rank.
    /// </summary>
    void UpdateChampLevel()
    {
        theLevelChange.text = theSelectedRank.ToString();
        theLevelPic.material.mainTexture = Stats.Instance.LoadChampionshipIcon(theSelectedRank);
        theLevelPic.material.color = new Color(1f, 1f, 1f, 1f);
        ClearScrolList();
        SetUpStoreSlideItemsEnemy(theSelectedRank);
    }//end of UpdateChampLevel

    List<Championship.AIBoxer> GetOpponentBasedOnRank(eRank theRank)
    {
        // The local list is the default for any rank not matched below, Local included.
        List<Championship.AIBoxer> theCharacters = Championship.Instance.GetLocalAICharacters();

        switch (theRank)
        {
            // Win shares the country list with National.
            case eRank.Win:
            case eRank.National:
                {
                    theCharacters = Championship.Instance.GetCountryAICharacters();
                }
                break;

            case eRank.Regional:
                {
                    theCharacters = Championship.Instance.GetRegionalAICharacters();
                }
                break;
        }//end of switch

        return theCharacters;
    }//end of GetOpponentBasedOnRank
	
	/// <summary>
	/// Static and reads only Settings. For example, jogging and punching on give "Jogging\nPunching
	/// Bag\nYou will lose…", and with none on it returns an empty string.
	/// </summary>
	public static string YouWillLoseYourStars()
	{
		string message 				= string.Empty;
		string jog 					= Settings.Instance.GetJogTrainingOnOff ? "Jogging\n" : string.Empty;
        string jump                 = Settings.Instance.GetJumpTrainingOnOff ? "Jump Rope\n" : string.Empty;
        string punch                = Settings.Instance.GetPunchTrainingOnOff ? "Punching Bag\n" : string.Empty;       
		
		if(jog != string.Empty || jump != string.Empty || punch != string.Empty)
		{
					
			message = jog + jump + punch + "You will lose your current\nstars earned from these modes";
		}
		
		return message;
		
	}//end of YouWillLoseYourStars

}//end of GuiFormSetup class

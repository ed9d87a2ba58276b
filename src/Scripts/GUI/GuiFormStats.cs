/*
 * Shows the player's stat summary as a vertical scrolling list, with a back button to the main
 * menu. Setup loads the form, takes the strings from Stats.Instance.StatSummary(), reverses them,
 * removes old slot objects and builds one slot per string through UISlideStatList. ClickUp handles
 * only the back button.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GuiFormStats : GuiFormController 
{
	private const string sFormName              = "Form_Stats";
    private const string sScrollListStats       = "StatContainer";
    private const string sBtnStats              = "BtnStat";

    TextMesh theSummary;
    List<string> theListofStats;

    private UISlideContainer theSlideContainerObjectStats;
	
			
    //constructor overload
	public GuiFormStats(GuiManager theManager, GuiFormController theForm)
    {
        // Takes the container and form object from the previous form, then builds this form at
        // once.
        theGuiManager       = theManager;
        theFormContainer    = theForm.AccessFormContainer;
        theCurrentForm      = theForm.AccessCurrentForm;
        Setup();
    }//end of constructor overload
	
	public override void Setup()
	{
        ShowFormLoad(sFormName, true);
		
		SetupEvents();

        theListofStats = new List<string>();
        theListofStats = Stats.Instance.StatSummary();
        // Reversed in place, so the list shows the summary's last entry first.
        theListofStats.Reverse();

        // Old slots are removed before new ones are built, so slots and theListofStats stay one to
        // one.
        ClearScrolList();

        SetUpStoreSlideItemsStats();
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
            
            // Only the back button is handled; clicks on stat slots do nothing here.
            case "BackBtn":
                {
                    theGuiManager.GuiForm = new GuiFormMainMenu(theGuiManager, this);
                }//end of BackBtn
                break;

        }//end of switch
	}//end of ClickUp
	
	public override void ClickDown(GameObject theObject, int nIndex)
	{

	}//end of ClickDown
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
	
	}//end of ClickExit
	
	void SetUpStoreSlideItemsStats()
	{
		Transform theParentContainer = GetGuiItem(sScrollListStats);
		
		if(null != theParentContainer && null != theListofStats)
		{
			SlideItems slideItems = SetupSlideItems(theParentContainer, theListofStats.Count, sBtnStats); 
			theSlideContainerObjectStats = new UISlideStatList(theListofStats, slideItems);
																				
		  BoxCollider theBoxCollider = theSlideContainerObjectStats.GetController.GetComponent<BoxCollider>();
		  theBoxCollider.size = new Vector3(theBoxCollider.size.x, theBoxCollider.size.y, theBoxCollider.size.z);

		}//end of if
	}//end of SetUpStoreSlideItemsStats

    void ClearScrolList()
    {
        Transform theParentContainer = GetGuiItem(sScrollListStats);

        if (null != theParentContainer)
        {
            // Destroy runs at the end of the frame, so childCount stays fixed during the loop and
            // all children are removed.
            for (int i = 0; i < theParentContainer.childCount; i++)
            {
                GameObject.Destroy(theParentContainer.GetChild(i).gameObject);
            }//end of for

        }//end of null
    }//end of ClearScrolList
	
	SlideItems SetupSlideItems(Transform theScrollContainer, int nNumberofElements, string sBtn)
	{
		ObderexUIListButton prefabButton = (ObderexUIListButton)ResourceCache.Load(sRootDirectortFormElements + sBtn, typeof(ObderexUIListButton));
		
		SlideItems slideItems = new SlideItems();
		slideItems.theSlideBar 	  			= theScrollContainer;
        slideItems.thePrefabButton 			= prefabButton;
		slideItems.theForm 					= theCurrentForm.GetComponent<GuiItemContainer>();
        slideItems.nNumElements    			= nNumberofElements;
        // Vertical layout with 0.1 spacing, unlike the horizontal enemy list in GuiFormSetup.
        slideItems.eDirection               = SlideItems.eSlideDirection.Vertical;
        slideItems.fDistance       			= 0.1f;
		
		return slideItems;
	}//end of SetupSlideItems
	

}//end of GuiFormStats class

/*
 * Builds a scrolling strip of buttons from a SlideItems description: an empty controller object is
 * placed under the slide bar, one copy of the prefab button per element is laid out along the
 * chosen axis beneath it, and the controller then gets a box collider and a Touch component that
 * drag all the buttons together along that axis. The constructor must run CreateController before
 * the loop, since buttons are parented to the controller, and SetupController after it, since it
 * needs the measured button size. Subclasses fill the buttons after the base constructor has
 * finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISlideContainer 
{
	/// <summary>
	/// Buttons in creation order, so list position i matches each button's AccessIndexInList.
	/// </summary>
	protected List<ObderexUIListButton>			theSlideButtons = new List<ObderexUIListButton>();
	protected ObderexUIListButton					theButtonStyle;
	protected int								nNumberOfElements;
	protected float								fDistanceBetweenElements;
	protected BoxCollider						theBoxCollider;
	protected GameObject						theController;
	protected Touch								theTouchController;
	protected SlideItems.eSlideDirection		theDirection;
	
	
	
	public UISlideContainer(SlideItems theSlideItems)
	{
		theButtonStyle 				= theSlideItems.thePrefabButton;
		nNumberOfElements 			= theSlideItems.nNumElements;
		fDistanceBetweenElements 	= theSlideItems.fDistance;
		theDirection 				= theSlideItems.eDirection;
		// These stay at 1 when there are no elements; otherwise they take the last button's
		// collider extent along and across the axis.
		float fButtonColliderSize = 1.0f;
		float fSizeChange = 1.0f;
		
		CreateController(theSlideItems.theSlideBar);
		
		
		for(int i = 0; i < nNumberOfElements; i++)
		{
			ObderexUIListButton theButton 	= (ObderexUIListButton)Object.Instantiate(theButtonStyle);
			theButton.transform.parent 	= theController.transform;		
			theButton.theForm			= theSlideItems.theForm;
			theButton.AccessIndexInList = i;
			
			Vector3 thePosition = Vector3.zero;
			if(theDirection == SlideItems.eSlideDirection.Horizontal)
			{
				// Step is collider extent plus gap, times index: width 2 and gap 0.5 put buttons
				// at 0, 2.5 and 5. Sizes come from world-space bounds, read after parenting.
				thePosition.x 			= (theButton.transform.GetComponent<BoxCollider>().bounds.size.x +fDistanceBetweenElements) * i;
				theButton.transform.localPosition = thePosition;
				fButtonColliderSize 	= theButton.transform.GetComponent<BoxCollider>().bounds.size.x;
				fSizeChange 			= theButton.transform.GetComponent<BoxCollider>().bounds.size.y;
			}
			else
			{
				thePosition.y 			= (theButton.transform.GetComponent<BoxCollider>().bounds.size.y +fDistanceBetweenElements) * i;
				theButton.transform.localPosition = thePosition;
				fButtonColliderSize 	= theButton.transform.GetComponent<BoxCollider>().bounds.size.y;
				fSizeChange 			= theButton.transform.GetComponent<BoxCollider>().bounds.size.x;
			}
			
			theSlideButtons.Add(theButton);
		}
		
		SetupController(fButtonColliderSize , fSizeChange);
		
	}

	void CreateController(Transform theSlideBar)
	{
		theController 					= new GameObject("Controller");
		theController.transform.parent	= theSlideBar;	
		theController.layer				= 1;
		theController.transform.localPosition 	= Vector3.zero;	
	}
	
	void SetupController(float fButtonColliderSize , float fSizeChange)
	{
		// Span from the first button's centre to the last one's far edge plus half a button: 3
		// buttons of width 2, gap 0.5 give (2.5)*2+2 = 7. With zero elements this is minus the
		// gap.
		float fCalculateTotalSizeOfButtons = (fButtonColliderSize + fDistanceBetweenElements) * (nNumberOfElements-1) + fButtonColliderSize;
	      
		theController.AddComponent<BoxCollider>();
	    BoxCollider theBoxCollider  		= theController.GetComponent<BoxCollider>();		
	    theTouchController 					= theController.AddComponent<Touch>();
		theTouchController.NumberOfInputsToAccept = 1;
		GameObject theGuiCamera 			= GameObject.FindWithTag("GuiCamera");
		theTouchController.RayCamera 		= theGuiCamera.GetComponent<Camera>();	
		theTouchController.Bound 			= true;
		
		if(theDirection == SlideItems.eSlideDirection.Horizontal)
		{
			// Collider is twice the span long; its centre 7/2 - 2/2 = 2.5 sits over the middle of
			// the buttons at 0..5.
			theBoxCollider.size 				= new Vector3(fCalculateTotalSizeOfButtons*2 ,fSizeChange , 0.1f);
			theBoxCollider.center 				= new Vector3(fCalculateTotalSizeOfButtons/2 - fButtonColliderSize/2,0 , 1.0f);
			theTouchController.Translate 		= Touch.eTranslate.X;
			// The controller may drag from 1 unit forward back to minus the full span, so the last
			// button can reach the start.
			theTouchController.BoundPosMin.x 	= -fCalculateTotalSizeOfButtons;
			theTouchController.BoundPosMax.x 	= 1.0f;
		}
		else
		{
			theBoxCollider.size 				= new Vector3(fSizeChange ,fCalculateTotalSizeOfButtons*2 , 0.1f);
			theBoxCollider.center 				= new Vector3(0,fCalculateTotalSizeOfButtons/2 - fButtonColliderSize/2  , 1.0f);
			theTouchController.Translate 		= Touch.eTranslate.Y;
			theTouchController.BoundPosMin.y 	= -fCalculateTotalSizeOfButtons;
			theTouchController.BoundPosMax.y 	= 1.0f;
		}
		
		this.theBoxCollider 					=  theBoxCollider;	
		
		// A TouchGO sibling under the slide bar is removed only if it has no children.
		if(theController.transform.parent.FindChild("TouchGO"))
		{
			Transform theTouchGO = theController.transform.parent.FindChild("TouchGO");	
			if(theTouchGO.childCount == 0)
			{	
				Object.Destroy(theTouchGO.gameObject);
			}
		}	
		
	}
	
	public void ClearScrollList()
	{
		Object.Destroy(theController);
	}
	
	/// <summary>
	/// Scales every axis of the controller collider by the same factor.
	/// </summary>
	protected void TouchColliderResize(float fMultiplerSize)
	{
		Vector3 size = theController.GetComponent<BoxCollider>().size;
		size *= fMultiplerSize;
		theController.GetComponent<BoxCollider>().size = size;
	}
	
	public GameObject 					GetController			{get{return theController;}}
	public List<ObderexUIListButton>		GetSlideItems    		{get{return theSlideButtons;}}
}

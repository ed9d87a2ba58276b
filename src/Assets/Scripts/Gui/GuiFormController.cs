/*
 * Base class for GUI forms: it loads a form prefab into a shared container, indexes the prefab's
 * items by name and wires the form's handlers to GuiListener's events. Derived forms call
 * ShowFormLoad and then SetupEvents from Setup, because GetGuiItem only works once SetupEvents has
 * built its table. The GuiManager's GuiMultipleForm list holds the open forms and is used to stack
 * them in depth, remove them by type and block a second Bluetooth prompt. The on-screen Goji icons
 * follow the device connection state, which is kept in a static flag so each new form shows them
 * the same way.
 */
using System;
using UnityEngine;
using System.Collections;

public abstract class GuiFormController
{
	protected GuiManager theGuiManager;
	protected Transform   theFormContainer; 
	protected Transform   theCurrentForm;

	private Transform[] theRawFormItems;
	private Hashtable	theGuiElements;
	
	private const string sRootDirectory 		  = "Prefabs/Forms/";
	protected const string sRootDirectortFormElements = "Prefabs/Forms_Elements/";
	protected const string sCloned = "(Clone)";
	

	public Transform AccessFormContainer
	{
		get{ return theFormContainer; }
		set{ theFormContainer = value;}
	}

	public Transform AccessCurrentForm
	{
		get{ return theCurrentForm; }
		set{ theCurrentForm = value;}
	}
	
	// The best way to use this class is to call this function in the constructor.
	protected virtual void SetupEvents()
	{
		theRawFormItems = theCurrentForm.GetComponent<GuiItemContainer>().theGuiItems;
		theGuiElements = new Hashtable( theRawFormItems.Length );

		// Create the hashtable of components to retrieve later.
		if ( theRawFormItems != null && theRawFormItems.Length > 0 )
		{
			// Keys are the items' GameObject names; null entries are skipped, and Hashtable.Add
			// throws if two items share a name.
			foreach( Transform theItem in theRawFormItems )
			{
				if ( null != theItem )
				{
					theGuiElements.Add( theItem.name, theItem );
				}
			}
		}

		// Clearing first lets the derived form drop its own handlers before they are added again.
		ClearEvents();
		
		// subscrine to botton events

		GuiListener.Instance.evnt_ButtonUp   += ClickUp;
		GuiListener.Instance.evnt_ButtonDown += ClickDown;
		GuiListener.Instance.evnt_ButtonExit += ClickExit;
		GuiListener.Instance.evnt_ShowBlueToothPrompt += OpenBlueToothPrompt;
		
		BGDevice d = DeviceManager.Instance.GetBGDevice();
		if(d)
		{
           // Removing before adding keeps one GojiIconsToggle subscription per form even if
           // SetupEvents runs more than once.
           d.EvtConnection -= GojiIconsToggle;
           d.EvtConnection += GojiIconsToggle;
        }

		FindGojiButtons();
        Game.Instance.WaitForGUIInput(0.9f);

		// Syncs the icons to the current connection only when BGUser is initialized and the device
		// manager, the game and a current form all exist.
		if(BGUser.initialized && DeviceManager.Instance && Game.Instance
		   && Game.Instance.GetGuiManager != null && Game.Instance.GetGuiManager.GuiForm != null)
		{
			GojiIconsToggle(DeviceManager.Instance.IsConnected());
		}
	}

	
	/// <summary>
	/// Returns a the GUI item.
	/// </summary>
	public Transform GetGuiItem( string sItemName )
	{
		if ( theGuiElements.ContainsKey( sItemName ) )
		{
			return (Transform)theGuiElements[sItemName];
		}
		else
		{
			Debug.LogWarning( sItemName + " gui item not found");
			return null;
		}
	}
	
	// To the derived classes.  Make sure u unsubscribe to the events as well.
	public abstract void ClickUp( GameObject theObject, int nIndex );
	public abstract void ClickDown( GameObject theObject, int nIndex );
	public abstract void ClickExit( GameObject theObject, int nIndex );
	public abstract void ClearEvents();
	public abstract void Setup();
	public abstract void Update();
	
	/// <summary>
	/// Finds the form load.
	/// </summary>
	private Transform FindFormLoad( string sFormName )
	{
		return (Transform)GameObject.Instantiate( ResourceCache.Load( sRootDirectory + sFormName, typeof(Transform) ) );
	}
	
	/// <summary>
	/// Optionally tears down everything open, then instantiates the named prefab from the forms
	/// folder under the container and adds this form to the open list.
	/// </summary>
	public void ShowFormLoad( string sFormName, bool bDestroyForms )
	{
		// Check to see if they want to clear out the modal forms.
		if ( null != theFormContainer && bDestroyForms )
		{
			// Destroy takes effect at the end of the frame, so childCount stays fixed and the
			// index loop reaches every child.
			for ( int nIndex = 0; nIndex < theFormContainer.childCount; nIndex++ )
			{
				GameObject.Destroy( theFormContainer.GetChild( nIndex ).gameObject );
			}

			if ( theGuiManager.GuiForm != null )
			{
				theGuiManager.GuiForm.ClearEvents();
			}
											   
			for ( int nIndex = 0; nIndex < theGuiManager.GuiMultipleForm.Count; nIndex++ )
			{
				theGuiManager.GuiMultipleForm[ nIndex ].ClearEvents();
			}

			GuiListener.Instance.BaseCleanup();
			theGuiManager.GuiMultipleForm = new System.Collections.Generic.List<GuiFormController>();
		}
		
		Transform theForm = FindFormLoad( sFormName );
		
		// Set up the parents.
		theForm.parent = theFormContainer;
		theCurrentForm = theForm;
		theCurrentForm.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		
		// Place the forms transform.
		theFormContainer.localPosition = new Vector3( 0.0f, 0.0f, 10.0f ); // Forcing the focal point.
		
		// Reset the location of the modal forms.
		theGuiManager.GuiMultipleForm.Add( this );
		// Each open form's z is set from its list index, e.g. three open forms get 0, -1 and -2,
		// so later forms sit at more negative z.
		for ( int nIndex = 0; nIndex < theGuiManager.GuiMultipleForm.Count; nIndex++ )
		{
			theGuiManager.GuiMultipleForm[ nIndex ].AccessCurrentForm.localPosition = 
					new Vector3( 0.0f, 0.0f, -nIndex );
		}
		
		// The start form passes a one-second delay to button collection; every other form passes
		// zero.
		float fDelay = ( sFormName == "Form_Start" ) ? 1.0f : 0.0f;
		BttnController.Instance.DoDelayedKickOffButtonCollection(fDelay);
	}

	protected void FindFormAndRemove( System.Type theFormType )
	{
		for ( int nIndex = 0; nIndex < theGuiManager.GuiMultipleForm.Count; nIndex++ )
		{
            if (theFormType == theGuiManager.GuiMultipleForm[nIndex].GetType())
			{
				GameObject.Destroy( theGuiManager.GuiMultipleForm[ nIndex ].AccessCurrentForm.gameObject );
				theGuiManager.GuiMultipleForm[ nIndex ].ClearEvents();
				theGuiManager.GuiMultipleForm.RemoveAt( nIndex );
				// Stepping back after RemoveAt re-checks this index, which now holds the next
				// form; without it, two adjacent forms of the same type would leave the second in
				// place.
				nIndex--;
			}
		}
	}
	
	/// <summary>
	/// Compares exact runtime types, so a subclass of theFormType does not count; returns false
	/// when there is no GuiManager.
	/// </summary>
	public bool IsThisFormAlreadyBeingUsed( System.Type theFormType )
	{
		if ( theGuiManager != null )
		{
			for ( int nIndex = 0; nIndex < theGuiManager.GuiMultipleForm.Count; nIndex++ )
			{
				if ( theFormType == theGuiManager.GuiMultipleForm[ nIndex ].GetType() )
				{
					return true;
				}
			}
		}
		return false;
	}
	
	protected void OpenBlueToothPrompt( int nNumberofDevicesFound  )
	{
		// A Bluetooth prompt opens only if no Bluetooth, counter, KO or cut scene form is already
		// open.
		if(!IsThisFormAlreadyBeingUsed(typeof(GuiFormBlueTooth)) &&
		   !IsThisFormAlreadyBeingUsed(typeof(GuiFormCounter)) &&
		   !IsThisFormAlreadyBeingUsed(typeof(GuiFormKO)) &&
		   !IsThisFormAlreadyBeingUsed(typeof(GuiFormCutScene)))
		{
			theGuiManager.GuiForm = new GuiFormBlueTooth( theGuiManager, this, nNumberofDevicesFound );
		}
	}
	
    protected System.Collections.Queue theFormsWaiting = new System.Collections.Queue();
	
	private GameObject[] theGojiIcons = null;
	/// <summary>
	/// Static, so the last connection state carries over to forms created later.
	/// </summary>
	private static bool bGojiButtonDisplay = false;
	
	private void ToggleOnScreenGojiButtons(bool bToggle)
	{
		for(int i = 0; i < theGojiIcons.Length; i++)
		{
			if(null != theGojiIcons[i])
			{
				theGojiIcons[i].SetActiveRecursively(bToggle);
			}
		}
	}
	
	private void GojiIconsOn(string sDumb)
	{
		Debug.Log("Turning on the buttons");
		ToggleOnScreenGojiButtons(true);
		bGojiButtonDisplay = true;
	}
	
	private void GojiIconsOff()
	{
		Debug.Log("Turining off the buttons");
		ToggleOnScreenGojiButtons(false);
		bGojiButtonDisplay = false;
	}

	public void GojiIconsToggle(bool bOn)
	{
		if(bOn)
		{
			GojiIconsOn("on");
		}
		else
		{
			GojiIconsOff();
		}
	}
	
	/// <summary>
	/// Finds the icons by the "GojiButtons" tag each time a form sets up and applies the stored
	/// state; ToggleOnScreenGojiButtons skips null entries.
	/// </summary>
	public void FindGojiButtons()
	{
		theGojiIcons = GameObject.FindGameObjectsWithTag("GojiButtons");
						
		ToggleOnScreenGojiButtons(bGojiButtonDisplay);
	}
}

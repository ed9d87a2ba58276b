/*
 * Shows the load-screen form and reacts to nothing: the constructor takes the manager and the
 * previous form's container and current form, then Setup loads the form and wires base events;
 * every update and click handler is empty.
 */
using UnityEngine;

public class GuiFormLoadScreen : GuiFormController
{
	
	private const string sFormName = "Form_LoadScreen";
	
	public GuiFormLoadScreen(GuiManager theManager, GuiFormController theForm) 
	{	
		theGuiManager = theManager;
		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm = theForm.AccessCurrentForm;
		Setup();
	}	
	
	public override void Setup()
	{
		this.ShowFormLoad(sFormName, true);
		SetupEvents();
	}
	
	protected override void SetupEvents()
	{
		base.SetupEvents();
	}

	public override void Update()
	{		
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

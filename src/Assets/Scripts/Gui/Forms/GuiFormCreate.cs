/*
 * Handles account creation. Text fields collect an email-style user name and a password through
 * InputForm callbacks, and the Create button sends the stored values to WebAPI.RegisterUser. A
 * successful reply returns to the main menu, while a failure is only logged, leaving the form open
 * for another try. Back returns to the main menu without sending anything.
 */
using UnityEngine;

public class GuiFormCreate : GuiFormController
{
	#region Static ReadOnly Variables
	private const string sFormName		    = "Form_Create";
	private const string sBtnBack		    = "Back";
	private const string sBtnCreate	        = "Create";
    private const string sBtnInputName      = "InputUserName";
    private const string sBtnInputPass     = "InputPassword";
    private const string sbtnInputPassCheck = "InputPassword2";
	#endregion
	
	#region Private Variables
    /// <summary>
    /// These are filled only by the input callbacks and stay empty until the user edits the fields.
    /// </summary>
    private string sUserName                = string.Empty;
    private string sPassword                = string.Empty;
    private TouchScreenKeyboard theUserNameKeyBoard;
    private TouchScreenKeyboard thePasswordKeyBoard;
    private TouchScreenKeyboard thePassword2KeyBoard;
	#endregion
    public GuiFormCreate(GuiManager theManager, GuiFormController theForm)
    {
        theGuiManager   = theManager;
        theFormContainer= theForm.AccessFormContainer;
        theCurrentForm  = theForm.AccessCurrentForm;
        Setup();
    }
   
    public override void Setup()
    {
        ShowFormLoad( sFormName, true );
        SetupEvents();
    }

    protected override void SetupEvents()
    {
        base.SetupEvents();
    }
	
	#region Update Implementation
    public override void Update()
    {
        
    }
	#endregion
	
	#region GuiListener Implementation
    public override void ClearEvents()
    {
    }


    public override void ClickUp(GameObject theObject, int nIndex)
    {
        // Buttons are matched by GameObject name against the constants above.
        switch (theObject.name)
        {
            case sBtnBack:
                theGuiManager.GuiForm = new GuiFormMainMenu(theGuiManager, this);
                break;
            case sBtnCreate:
                // Sends whatever is currently stored, even empty strings. The entered user name
                // fills both the first and third arguments.
                WebAPI.Instance.RegisterUser(sUserName, sPassword, sUserName,
                new WebAPI.JSONCallback(RegisterSucess), new WebAPI.ErrorCallback(RegisterFailed));
                break;
            case sBtnInputName:
                // InputForm calls the handler with the entered text, and the setter keeps it for
                // the later Create request.
                InputForm.InputText(theObject, "Enter Email", new InputForm.InputHandlerOneString(SetUserName));
                break;
            case sBtnInputPass:
                InputForm.InputText(theObject, "Enter Password", new InputForm.InputHandlerOneString(SetPassword));
                break;
            case sbtnInputPassCheck:
                InputForm.InputText(theObject, "Confirm Password", new InputForm.InputHandlerOneString(SetConfirmPassword));
                break;
        }
    }

    public override void ClickDown(GameObject theObject, int nIndex)
    {
        
    }

    public override void ClickExit(GameObject theObject, int nIndex)
    {
        
    }

    public void SetUserName(string sUserName)
    {
        this.sUserName = sUserName;
    }

    public void SetPassword(string sPassword)
    {
        this.sPassword = sPassword;
    }

    public void SetConfirmPassword(string sConfirmPassword)
    {
    }



    void RegisterSucess(object jsonObject)
    {
        // The reply object is only logged; nothing from it is stored.
        Debug.Log("Create Sucess: " + jsonObject);
        theGuiManager.GuiForm = new GuiFormMainMenu(theGuiManager, this);
    }

    void RegisterFailed(string sResponse)
    {
        // The form is left unchanged, so the user stays here and can retry.
        Debug.Log("Creation Fail: " + sResponse);
    }
	#endregion	
}

/*
 * Runs the login form: the constructor inherits container state from the previous form and calls
 * Setup, clicks are routed by object name, the two input buttons open a text prompt whose callback
 * stores the email or password, and Login submits the stored pair to the web API, whose success
 * callback swaps in the main menu.
 */
using UnityEngine;

public class GuiFormLogin : GuiFormController
{
	
	private const string sFormName = "Form_Login";
	
	private const string sBtnBack = "Back";
	private const string sBtnLogin = "Login";
	private const string sBtnInputName = "InputUserName";
	private const string sBtnInputPass = "InputPassword";
	
	public GuiFormLogin(GuiManager theManager, GuiFormController theForm) 
	{	
		theGuiManager = theManager;
		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm = theForm.AccessCurrentForm;
		Setup();
	}	
	
	private TouchScreenKeyboard theUserNameKeyBoard = null;
	private TouchScreenKeyboard thePasswordKeyBoard= null;
	
	/// <summary>
	/// Both stay empty until the prompts call back, so an early Login sends empty strings.
	/// </summary>
	private string sUserName = string.Empty;
	private string sPassword = string.Empty;
	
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
		// Names matching no constant fall through and are ignored.
		switch(theObject.name)
		{
		case sBtnBack:
			theGuiManager.GuiForm = new GuiFormMainMenu(theGuiManager, this);			
			break;
		case sBtnLogin:
			// On failure only a log line is written and the form stays open for another try.
			WebAPI.Instance.LoginUser(sUserName, sPassword, new WebAPI.JSONCallback(LoginSucess), new WebAPI.ErrorCallback(LoginFailed));
			break;
		case sBtnInputName:
			InputForm.InputText(theObject, "Enter Email", new InputForm.InputHandlerOneString(SetUserName));
			break;
		case sBtnInputPass:
			InputForm.InputText(theObject, "Enter Password", new InputForm.InputHandlerOneString(SetPassword));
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
	
	private void LoginSucess(object jsonObject)
	{
		Debug.Log("Login Sucess: "+ jsonObject);
		
		theGuiManager.GuiForm = new GuiFormMainMenu(theGuiManager, this);
	}
	
	private void LoginFailed(string sResponse)
	{
		Debug.Log("Login Fail: "+ sResponse);
	}
}

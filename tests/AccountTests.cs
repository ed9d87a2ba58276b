/*
 * Runs the account menus against one local server whose address is handed to WebAPI, with standard
 * error swapped for a string writer so that logged failures can be searched. Dispose restores the
 * stream and clears UNITY_LOG. HTTP answers come in outside the frame loop, so checks first pump
 * frames with Until.
 */
using System;
using System.IO;
using System.Threading;
using Obderex.NetUtils;
using UnityEngine;
using Xunit;
using static TestGame;

public class AccountTests : IDisposable
{
	/// <summary>
	/// Static, so all tests of the class share this server and whatever users or tokens earlier
	/// tests stored.
	/// </summary>
	static readonly LocalServer theServer = LocalServer.Start("com.obderex.fisticuffs");
	readonly StringWriter theLog = new StringWriter();
	readonly TextWriter theError = Console.Error;

	public AccountTests()
	{
		Start();
		WebAPI.sServerUrl = theServer.Url;
		Environment.SetEnvironmentVariable("UNITY_LOG", "1");
		Console.SetError(theLog);
	}

	public void Dispose()
	{
		Console.SetError(theError);
		Environment.SetEnvironmentVariable("UNITY_LOG", null);
	}

	/// <summary>
	/// At most 500 frames, 2 ms apart; on timeout it returns quietly and the next assertion fails.
	/// </summary>
	static void Until(Func<bool> bDone)
	{
		for (int i = 0; i < 500 && !bDone(); i++)
		{
			EngineHost.Frame();
			Thread.Sleep(2);
		}
	}

	static void Enter(string sField, string sText)
	{
		Tap(sField, 0.5f);
		EngineHost.Type(sText);
		EngineHost.Seconds(0.2f);
	}

	[Fact]
	public void CreateAccountAfterClearingData_ReturnsToMainMenu_AndSameNameIsRefused()
	{
		GuiManager theGui = MainMenu(3f);
		Tap("Options");
		Tap("ClearBtn");
		Tap("YesBtn");
		Tap("BackBtn");
		// Same name twice: the first pass should reach the main menu, and the second should stay
		// on the create form after the refusal.
		for (int i = 0; i < 2; i++)
		{
			Tap("Create", 0.5f);
			EngineHost.Seconds(1f);
			Enter("InputUserName", "bob");
			Enter("InputPassword", "secret");
			Tap("Create", 0.5f);
			// Either outcome ends the wait early.
			Until(() => theGui.GuiForm is GuiFormMainMenu || theLog.ToString().Contains("Creation Fail"));
			Assert.Equal(i == 0 ? typeof(GuiFormMainMenu) : typeof(GuiFormCreate), theGui.GuiForm.GetType());
			EngineHost.Seconds(2f);
		}
		Assert.Equal("secret", theServer.users["bob"]);
		Assert.Contains("Creation Fail: {\"error\":\"User name already taken\"", theLog.ToString());
	}

	[Fact]
	public void LoginForm_LogsInWithRightPassword_ReportsWrongOne()
	{
		theServer.users["ann"] = "pw";
		GuiManager theGui = MainMenu(3f);
		Open(new GuiFormLogin(theGui, theGui.GuiForm), 1f);
		Enter("InputUserName", "ann");
		Enter("InputPassword", "nope");
		Tap("Login", 0.5f);
		Until(() => theLog.ToString().Contains("Login Fail"));
		Assert.IsType<GuiFormLogin>(theGui.GuiForm);
		Enter("InputPassword", "pw");
		Tap("Login", 0.5f);
		Until(() => theGui.GuiForm is GuiFormMainMenu);
		Assert.Contains("Login Fail: {\"error\":\"Wrong user name or password\"", theLog.ToString());
		Assert.IsType<GuiFormMainMenu>(theGui.GuiForm);
	}

	[Fact]
	public void TestSaveToken_SavesWithAuthKey_AndServerErrorReachesErrorCallback()
	{
		PushNotification.TestSaveToken("com.obderex.fisticuffs");
		Until(() => PlayerPrefs.GetString("cached_token_key") != "");
		Assert.Equal("TESTFAKE_DEVICE_TOKEN", PlayerPrefs.GetString("cached_token_key"));
		// The newest token request must carry the SHA-1 of the SHA-1 of the device id followed by
		// the app id.
		Assert.Equal(Crypto.Sha1(Crypto.Sha1("FAKE_DEVICE") + "com.obderex.fisticuffs"), theServer.tokens[theServer.tokens.Count - 1]["auth_key"]);
		PushNotification.TestSaveToken("com.someone.else");
		// An unknown app id must reach the logging error callback.
		Until(() => theLog.ToString().Contains("Error save test push notification token: Unknown app"));
		Assert.Contains("Error save test push notification token: Unknown app", theLog.ToString());
	}

}

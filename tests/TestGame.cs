using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The plumbing every test class shares: the start program's scene hook (the scene's objects, then its Game), a fresh start, and the
// small helpers that find, tap and read what the player sees.
public static class TestGame
{
	/// <summary>
	/// Hooks the scene loading once, before any helper can load a scene.
	/// </summary>
	static TestGame() { Scenes.Hook(); }

	// A new player: no device, logged out, fresh player data.
	public static void Start()
	{
		BGDevice.Disconnect();
		BGUser.loginState = "logged-out";
		// A new temporary prefs folder per test means no saved data carries over from another
		// test.
		EngineHost.PrefsFolder = Directory.CreateTempSubdirectory("fc-test-").FullName;
		Restart();
	}

	// The game started again on the same player data.
	public static void Restart()
	{
		EngineHost.Reset();
		// With the singletons cleared, the next Instance read builds a new one from the saved
		// data, as after a real restart.
		Stats.Instance = null;
		CharacterModel.Instance = null;
	}

	public static GuiManager MainMenu(float fSeconds = 2f)
	{
		EngineHost.LoadScene("MainMenu");
		EngineHost.Seconds(fSeconds);
		return Gm;
	}

	public static GuiManager Gm { get { return Game.Instance.GetGuiManager; } }

	public static GuiFormController Form { get { return Gm.GuiForm; } }

	/// <summary>
	/// Every form switch and tap waits 1.1 s by default. The tests read the screen right after and
	/// depend on that wait.
	/// </summary>
	public static void Open(GuiFormController theForm, float fSeconds = 1.1f) { Gm.GuiForm = theForm; EngineHost.Seconds(fSeconds); }

	public static void Tap(string sName, float fSeconds = 1.1f) { EngineHost.Tap(GameObject.Find(sName)); EngineHost.Seconds(fSeconds); }

	public static void Press(float fHold, float fAfter, params int[] theButtons)
	{
		BGDevice.SetButtons(true, theButtons);
		EngineHost.Seconds(fHold);
		BGDevice.SetButtons(false, theButtons);
		EngineHost.Seconds(fAfter);
	}

	/// <summary>
	/// Forms are spawned as clones under FormContainer.
	/// </summary>
	public static bool Shown(string sForm) { return GameObject.Find("FormContainer/" + sForm + "(Clone)") != null; }

	public static string Text(string sName)
	{
		GameObject theObject = GameObject.Find(sName);
		// Null when the object is missing. An object without a TextMesh throws instead.
		return theObject == null ? null : theObject.GetComponent<TextMesh>().text;
	}

	// A stat as saved, read back by a fresh Stats.
	public static float Saved(string sStat)
	{
		Stats.Instance = null;
		// Convert.ToSingle lets int and float stats be compared the same way.
		return Convert.ToSingle(Stats.Instance.theStats[sStat]);
	}
}

/*
 * xUnit tests that drive the menus through the shared TestGame helpers. Each test loads the main
 * menu and taps objects by name. It then checks which form clones sit under FormContainer, what
 * the named TextMesh objects read, or which GuiListener events fired. The constructor runs
 * TestGame.Start, so each test begins with the device disconnected and a new temporary prefs
 * folder. Taps wait 1.1 seconds by default, so the checks after a tap read the screen that much
 * later.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class GuiTests
{
	/// <summary>
	/// Start resets the engine and points prefs at a new temporary folder, so data saved by an
	/// earlier test is not read here.
	/// </summary>
	public GuiTests() { Start(); }

	static string[] Texts(string sName)
	{
		// Several clones can share a name, so the result can hold more than one text, or be empty
		// when none is found.
		return UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Where(t => t.name == sName).Select(t => ((TextMesh)t).text).ToArray();
	}

	[Fact]
	public void OptionsOpensSettingsWithAClick_AndBackReturns()
	{
		MainMenu();
		Assert.True(Shown("Form_MainMenu"));
		Tap("Options");
		Assert.True(Shown("Form_Settings"));
		Assert.False(Shown("Form_MainMenu"));
		// The tap must have played the Click clip on some AudioSource. A source with a null clip
		// is skipped before its name is read.
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)), a => ((AudioSource)a).clip != null && ((AudioSource)a).clip.name == "Click");
		Tap("BackBtn");
		Assert.True(Shown("Form_MainMenu"));
		Assert.False(Shown("Form_Settings"));
	}

	[Fact]
	public void CreditsLinesAppearOverTime()
	{
		MainMenu();
		Tap("Options");
		Tap("CreditsBtn");
		Assert.True(Shown("Form_Credits"));
		// Credit lines appear as CreditItem(Clone) objects. The count taken right after the form
		// opens must grow within four more seconds.
		int nFirst = Texts("CreditItem(Clone)").Length;
		EngineHost.Seconds(4f);
		Assert.True(Texts("CreditItem(Clone)").Length > nFirst);
	}

	[Fact]
	public void StatsOpensTheStatsList()
	{
		MainMenu();
		Tap("Stats");
		Assert.True(Shown("Form_Stats"));
		Assert.Contains("Wins: 0", Texts("txt_Stat"));
	}

	[Fact]
	public void EndlessRunTimeStepsBy30WithinItsBounds()
	{
		MainMenu();
		Tap("Run");
		Assert.True(Shown("Form_MiniGames"));
		Tap("EndlessRun");
		Assert.True(Shown("Form_RunSetup"));
		// The run setup opens at 45 seconds. One step left gives 45 - 30 = 15, and at that lower
		// bound the TimeLeft arrow is removed, so the next Find returns null.
		Assert.Equal("Time    0:45", Text("txtTimeChange"));
		Tap("TimeLeft");
		Assert.Equal("Time    0:15", Text("txtTimeChange"));
		Assert.Null(GameObject.Find("TimeLeft"));
		// Stepping right from 15 gives 45 again and brings the left arrow back, so it can be
		// tapped once more.
		Tap("TimeRight");
		Assert.Equal("Time    0:45", Text("txtTimeChange"));
		Tap("TimeLeft");
		Assert.Equal("Time    0:15", Text("txtTimeChange"));
	}

	[Fact]
	public void StartOpensCharacterSelectThenTower_AndBackReturns()
	{
		MainMenu();
		Tap("Start");
		Assert.True(Shown("Form_CharacterSelect"));
		Tap("FemalePlayer");
		// The tap sets the gender on the CharacterModel singleton, not only on the button shown.
		Assert.Equal(CharacterModel.eGender.Female, CharacterModel.Instance.GetGender());
		Tap("Start");
		Assert.True(Shown("Form_Tower"));
		Tap("Back");
		Assert.True(Shown("Form_CharacterSelect"));
	}

	[Fact]
	public void TowerStartDuringJoggingGoesOnToJumpRope()
	{
		MainMenu();
		// Jogging is loaded behind the menu and given two seconds. The Tower form, opened by hand,
		// must then move its Start on to the jump-rope level manager.
		Game.Instance.LoadLevel(Game.eScene.Jogging);
		EngineHost.Seconds(2f);
		Open(new GuiFormTower(Gm, Form));
		Tap("Start");
		Assert.NotNull(Game.Instance.GetJumpRopeLevelManager);
	}

	[Fact]
	public void GojiButtonOpensOneScreenAndCountsAsAnyButton()
	{
		MainMenu();
		int nAny = 0;
		// The handler is added after MainMenu, so only the goji press below is counted.
		GuiListener.Instance.evnt_AnyButtonPressed += () => nAny++;
		GuiListener.Instance.GojiRightControllerButtonTopPressed();
		EngineHost.Frames(2);
		// One top-button press raises the any-button event once and advances one screen. Character
		// select is shown, and the press does not carry on to the tower.
		Assert.Equal(1, nAny);
		Assert.True(Shown("Form_CharacterSelect"));
		Assert.False(Shown("Form_Tower"));
		GuiListener.Instance.GojiRightControllerButtonBottomPressed();
		EngineHost.Frames(2);
		Assert.True(Shown("Form_MainMenu"));
	}

	[Fact]
	public void BaseCleanupUnsubscribesEveryHandler()
	{
		GuiListener theBus = GuiListener.Instance;
		// Clearing first keeps handlers left on the singleton by earlier tests from adding to
		// nCalls.
		theBus.BaseCleanup();
		int nCalls = 0;
		bool bNormalPause = true;
		// bNormalPause starts true, so the later false proves that PopupShow with no argument
		// passes false.
		theBus.evnt_PopupShow += b => { nCalls++; bNormalPause = b; };
		theBus.evnt_StaminaChnge += (n, m, t) => nCalls++;
		theBus.evnt_LeftControllerButtonTop += () => nCalls++;
		theBus.PopupShow();
		theBus.StaminaChange(1, 2, typeof(Player));
		// Two calls are counted, from PopupShow and StaminaChange. The left-controller handler has
		// not been raised yet.
		Assert.Equal(2, nCalls);
		Assert.False(bNormalPause);
		// After the second BaseCleanup none of the three handlers runs, the goji left-top press
		// included, so nCalls stays at 2.
		theBus.BaseCleanup();
		theBus.PopupShow();
		theBus.StaminaChange(1, 2, typeof(Player));
		theBus.GojiLeftControllerButtonTopPressed();
		Assert.Equal(2, nCalls);
	}

	[Fact]
	public void ButtonWithoutItsFormFindsTheContainerAboveIt()
	{
		// Builds Form > Panel > Btn, with the GuiItemContainer two levels above the button rather
		// than on its parent. The Normal and Pressed children are the state objects that SetState
		// switches between.
		GameObject theForm = new GameObject("Form");
		theForm.AddComponent<GuiItemContainer>();
		GameObject thePanel = new GameObject("Panel");
		thePanel.transform.parent = theForm.transform;
		GameObject theButtonObject = new GameObject("Btn");
		theButtonObject.transform.parent = thePanel.transform;
		ObderexUIListButton theButton = theButtonObject.AddComponent<ObderexUIListButton>();
		theButton.AccessIndexInList = 3;
		foreach (string sState in new[] { "Normal", "Pressed" }) new GameObject(sState).transform.parent = theButtonObject.transform;
		string sLog = "";
		GuiListener.Instance.BaseCleanup();
		GuiListener.Instance.evnt_ButtonDown += (o, n) => sLog += "down " + o.name + " " + n + ";";
		GuiListener.Instance.evnt_ButtonUp += (o, n) => sLog += "up " + o.name + " " + n + ";";
		BttnController.Init();
		EngineHost.Seconds(1.1f);
		// The collection is kicked off only after Init and a 1.1-second wait, and the tap that
		// follows must then reach the button.
		BttnController.Instance.KickOffButtonCollection();
		EngineHost.Tap(theButtonObject);
		// A tap raises down and then up, each carrying the button's object and its
		// AccessIndexInList of 3.
		Assert.Equal("down Btn 3;up Btn 3;", sLog);
		Assert.NotNull(GameObject.Find("Btn/Normal"));
		// Pressed takes the Normal child out of the scene, so Find by path returns null, while the
		// Pressed child stays findable.
		theButton.SetState(ObderexUIButton.eState.Pressed);
		Assert.Null(GameObject.Find("Btn/Normal"));
		Assert.NotNull(GameObject.Find("Btn/Pressed"));
	}

	[Fact]
	public void ButtonsBehindTheSettingsPromptDoNotAnswer()
	{
		MainMenu();
		Tap("Options");
		// ClearBtn opens the clear-data prompt. While it is up, the music and credits buttons
		// behind it must have no effect.
		Tap("ClearBtn");
		bool bMusic = Settings.Instance.GetMusic;
		Tap("MusicBtn");
		Tap("CreditsBtn");
		Assert.Equal(bMusic, Settings.Instance.GetMusic);
		Assert.False(Shown("Form_Credits"));
		// NoBtn dismisses the prompt, after which MusicBtn toggles the music setting again.
		Tap("NoBtn");
		Tap("MusicBtn");
		Assert.NotEqual(bMusic, Settings.Instance.GetMusic);
	}
}

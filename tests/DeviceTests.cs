/*
 * Device tests reach the main menu, then work the device through BGDevice (connect, presses,
 * intensity, steps) and check forms, texts and settings; button numbers and timings go through
 * TestGame.Press.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using Xunit;
using static TestGame;

public class DeviceTests
{
	public DeviceTests() { Start(); }

	static void Press(params int[] theButtons) { TestGame.Press(0.1f, 0.5f, theButtons); }

	[Fact]
	public void Connect_HidesControlsAndOpensDialogWithDevicesFound_DisconnectBringsControlsBack()
	{
		MainMenu(3f);
		Assert.Null(GameObject.Find("Start/GojiIcon"));
		int nShown = 0;
		// Holds the last toggle seen: 1 for shown, -1 for hidden, 0 before any event.
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons += b => nShown = b ? 1 : -1;
		BGDevice.Connect();
		EngineHost.Frames(2);
		Assert.Equal(-1, nShown);
		Assert.False(Settings.Instance.GetDisplayControls);
		Assert.True(Shown("Form_Bluetooth"));
		Assert.Contains("Device(s) found: 2", Text("TestMessage"));
		Assert.NotNull(GameObject.Find("Start/GojiIcon"));
		BGDevice.Disconnect();
		// No frame runs after Disconnect, so the toggle event and the setting must change at once.
		Assert.Equal(1, nShown);
		Assert.True(Settings.Instance.GetDisplayControls);
	}

	[Fact]
	public void BluetoothDialog_GlovePressedBecomesLeftHand_AndEquipmentChanges()
	{
		MainMenu(3f);
		BGDevice.Connect(1);
		EngineHost.Seconds(1f);
		Assert.Contains("Device(s) found: 1", Text("TestMessage"));
		// Button 4 must set the left-hand value to 1, and button 2 must set it back to 0.
		Press(4);
		Assert.Equal(1, GojiInput.Instance.GetLeftHand);
		Assert.Equal("This device is your left controller", Text("TestMessage2"));
		Press(2);
		Assert.Equal(0, GojiInput.Instance.GetLeftHand);
		eEquipment eBefore = Stats.Instance.EquipmentType;
		EngineHost.Tap(GameObject.Find("Btn_DeviceNext"));
		// The next-device button moves the equipment one enum value on, and the new name is shown.
		Assert.Equal(eBefore + 1, Stats.Instance.EquipmentType);
		Assert.Equal(Stats.Instance.EquipmentType.ToString(), Text("TestDevice"));
	}

	[Fact]
	public void DeviceButtons_WorkTheMenuShortcuts()
	{
		MainMenu(3f);
		// Without a device, button 3 leaves the main menu as it is; once the dialog is closed, the
		// same button opens character select.
		Press(3);
		Assert.True(Shown("Form_MainMenu"));
		BGDevice.Connect();
		EngineHost.Seconds(1f);
		EngineHost.Tap(GameObject.Find("Btn_Okay"));
		EngineHost.Seconds(1f);
		Assert.False(Shown("Form_Bluetooth"));
		Press(3);
		Assert.True(Shown("Form_CharacterSelect"));
	}

	[Fact]
	public void LoginOnMainMenu_OpensTheOverlay_AndTheLoginStateIsShown()
	{
		MainMenu(3f);
		Assert.Null(GameObject.Find("LoggedIn"));
		EngineHost.Tap(GameObject.Find("Login"));
		EngineHost.Frames(2);
		Assert.Null(GameObject.Find("LogIn"));
		Assert.NotNull(GameObject.Find("LoggedIn"));
	}

	/// <summary>
	/// Connects at intensity 2 before loading the punching scene, waits 2 s for it, then presses 1.
	/// </summary>
	static void StartPunchingBag()
	{
		MainMenu(3f);
		BGDevice.Connect();
		BGDevice.SetIntensity(2);
		EngineHost.Seconds(1f);
		Game.Instance.LoadLevel(Game.eScene.Punching);
		EngineHost.Seconds(2f);
		Press(1);
	}

	[Fact]
	public void IdleDevice_PausesTheMiniGame_AndMovingEndsThePause()
	{
		StartPunchingBag();
		Assert.False(Shown("Form_Pause"));
		BGDevice.SetIntensity(0);
		EngineHost.Seconds(0.5f);
		Assert.StartsWith("Player is idle.", Text("DescriptionPause"));
		BGDevice.SetIntensity(2);
		EngineHost.Seconds(0.5f);
		Assert.False(Shown("Form_Pause"));
	}

	[Fact]
	public void WrapUp_SendsTheStepsLoggedEveryTenSeconds()
	{
		StartPunchingBag();
		// At most 60 simulated seconds with one step each, until the wrap-up shows.
		for (int i = 0; i < 60 && !Shown("Form_WrapUp"); i++)
		{
			BGDevice.Step();
			EngineHost.Seconds(1f);
		}
		Assert.True(Shown("Form_WrapUp"));
		// The last history sent is decoded; its numbers come back as double, hence 10.0. Five
		// entries 10 s apart with 10 steps each fit one step per second, e.g. seconds s, s+10,
		// s+20.
		Hashtable theHistory = (Hashtable)MiniJSON.JsonDecode(BGUser.sentHistory[BGUser.sentHistory.Count - 1]);
		Hashtable[] theEntries = ((ArrayList)theHistory["intensity"]).Cast<Hashtable>().ToArray();
		Assert.Equal(5, theEntries.Length);
		for (int i = 1; i < theEntries.Length; i++)
		{
			Assert.Equal(10.0, theEntries[i]["steps"]);
			Assert.Equal((double)theEntries[i - 1]["seconds"] + 10, theEntries[i]["seconds"]);
		}
	}
}

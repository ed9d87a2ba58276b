using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DeviceTests : IDisposable
{
	static DeviceTests() { EngineHost.SceneLoaded += s => { Game g = Game.Instance; }; }

	public DeviceTests()
	{
		EngineHost.PrefsFolder = Directory.CreateTempSubdirectory().FullName;
		EngineHost.Reset();
		Stats.Instance = null;
	}

	public void Dispose() { BGDevice.Disconnect(); }

	static GuiManager MainMenu()
	{
		EngineHost.LoadScene("MainMenu");
		EngineHost.Seconds(3f);
		return Game.Instance.GetGuiManager;
	}

	static string Text(string sName) { return GameObject.Find(sName).GetComponent<TextMesh>().text; }

	static void Press(params int[] theButtons)
	{
		BGDevice.SetButtons(true, theButtons);
		EngineHost.Seconds(0.1f);
		BGDevice.SetButtons(false, theButtons);
		EngineHost.Seconds(0.5f);
	}

	[Fact]
	public void Connect_HidesControlsAndOpensDialogWithDevicesFound_DisconnectBringsControlsBack()
	{
		GuiManager theGui = MainMenu();
		int nShown = 0;
		GuiListener.Instance.evnt_ToggleOnScreenFightButtons += b => nShown = b ? 1 : -1;
		BGDevice.Connect();
		EngineHost.Frames(2);
		Assert.Equal(-1, nShown);
		Assert.False(Settings.Instance.GetDisplayControls);
		Assert.IsType<GuiFormBlueTooth>(theGui.GuiForm);
		Assert.Contains("Device(s) found: 2", Text("TestMessage"));
		Assert.True(GameObject.FindGameObjectsWithTag("GojiButtons").All(g => g.active));
		BGDevice.Disconnect();
		Assert.Equal(1, nShown);
		Assert.True(Settings.Instance.GetDisplayControls);
	}

	[Fact]
	public void BluetoothDialog_GlovePressedBecomesLeftHand_AndEquipmentChanges()
	{
		MainMenu();
		BGDevice.Connect(1);
		EngineHost.Seconds(1f);
		Assert.Contains("Device(s) found: 1", Text("TestMessage"));
		Press(4);
		Assert.Equal(1, GojiInput.Instance.GetLeftHand);
		Assert.Equal("This device is your left controller", Text("TestMessage2"));
		Press(2);
		Assert.Equal(0, GojiInput.Instance.GetLeftHand);
		eEquipment eBefore = Stats.Instance.EquipmentTypeModify;
		EngineHost.Tap(GameObject.Find("Btn_DeviceNext"));
		Assert.Equal(eBefore + 1, Stats.Instance.EquipmentTypeModify);
		Assert.Equal(Stats.Instance.EquipmentTypeModify.ToString(), Text("TestDevice"));
	}

	[Fact]
	public void DeviceButtons_WorkTheMenuShortcuts()
	{
		GuiManager theGui = MainMenu();
		Press(3);
		Assert.IsType<GuiFormMainMenu>(theGui.GuiForm);
		BGDevice.Connect();
		EngineHost.Seconds(1f);
		EngineHost.Tap(GameObject.Find("Btn_Okay"));
		EngineHost.Seconds(1f);
		Assert.IsType<GuiFormMainMenu>(theGui.GuiForm);
		Press(3);
		Assert.IsType<GuiFormCharacterSelect>(theGui.GuiForm);
	}
}

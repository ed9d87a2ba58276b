// Stand-in for the Blue Goji SDK: BGDevice (the Goji controllers and the exercise machine over Bluetooth) and
// BGUser (the Blue Goji account and its overlay). The device is one piece of hardware that outlives scenes: its
// state and its listeners are shared by every BGDevice component. It stays disconnected until the host
// (the start program's goji commands, or a test) connects it and drives it with the static host methods;
// EvtConnection is raised when the connection changes. A script destroyed with its scene hears no more steps.
using System.Collections.Generic;
using UnityEngine;

public class BGDevice : MonoBehaviour
{
	public delegate void BoolDelegate(bool bValue);
	public delegate void FloatDelegate(float fValue);

	static BoolDelegate theConnectionListeners;
	static FloatDelegate theStepListeners;
	static bool bConnected;
	static int nDevices;
	static int nIntensity;
	static HashSet<int> theButtonsDown = new HashSet<int>();

	public event BoolDelegate EvtConnection { add { theConnectionListeners += value; } remove { theConnectionListeners -= value; } }
	public event FloatDelegate EvtStep { add { theStepListeners += value; } remove { theStepListeners -= value; } }

	public bool connected { get { return bConnected; } }
	public int devicesFound { get { return nDevices; } }
	public int intensity { get { return nIntensity; } }
	public bool GetButton(int nButton) { return bConnected && theButtonsDown.Contains(nButton); }

	#region Host API
	public static void Connect(int nDevicesFound = 2)
	{
		bool bWas = bConnected;
		bConnected = true;
		nDevices = nDevicesFound;
		if (!bWas && theConnectionListeners != null) theConnectionListeners(true);
	}

	public static void Disconnect()
	{
		bool bWas = bConnected;
		bConnected = false;
		nDevices = 0;
		nIntensity = 0;
		theButtonsDown.Clear();
		if (bWas && theConnectionListeners != null) theConnectionListeners(false);
	}

	public static void SetIntensity(int n) { nIntensity = n; }

	public static void Step(float fMagnitude = 1f)
	{
		if (!bConnected || theStepListeners == null) return;
		foreach (FloatDelegate theListener in theStepListeners.GetInvocationList())
		{
			if (theListener.Target is Object && !(Object)theListener.Target) theStepListeners -= theListener;
			else theListener(fMagnitude);
		}
	}

	public static void SetButtons(bool bDown, params int[] theButtons)
	{
		foreach (int n in theButtons)
		{
			if (bDown) theButtonsDown.Add(n);
			else theButtonsDown.Remove(n);
		}
	}
	#endregion
}

// The overlay is the SDK's own account screen; the stand-in has none to show, so it stands for a player
// who logs in on it and closes it. The workout histories handed to the SDK are kept in sentHistory.
public static class BGUser
{
	public static bool initialized = true;
	public static string loginState = "logged-out";
	public static string overlayStatus = "closed";
	public static List<string> sentHistory = new List<string>();

	public static void ShowOverlay()
	{
		loginState = "logged-in";
	}

	public static void SendWorkout(string sJson)
	{
		sentHistory.Add(sJson);
	}
}

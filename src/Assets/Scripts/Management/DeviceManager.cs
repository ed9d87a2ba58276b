/*
 * A lazily created singleton that adds a BGDevice to its own object and answers connection, button
 * and intensity queries from it. When the device reports a connection, it passes the number of
 * devices found to GuiListener to show the Bluetooth prompt.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour
{
	#region Private Variables
	private static DeviceManager theInstance;
	private BGDevice theDevice;
	#endregion

	#region Public Methods
	public static DeviceManager Instance
	{
		get
		{
			Init();
			return theInstance;
		}
	}

	public static void Init()
	{
		if (!theInstance)
		{
			theInstance = new GameObject("DeviceManager").AddComponent<DeviceManager>();
		}
	}

	public bool IsConnected()
	{
		return theDevice.connected;
	}

	public bool GetKey(int nButton)
	{
		return theDevice.GetButton(nButton);
	}

	public int GetIntensity()
	{
		return theDevice.intensity;
	}

	public BGDevice GetBGDevice()
	{
		return theDevice;
	}
	#endregion

	#region Private Methods
	void Awake()
	{
		// Awake runs inside AddComponent during Init, so the device exists by the time Instance
		// returns.
		theDevice = gameObject.AddComponent<BGDevice>();
		theDevice.EvtConnection += DevicesConnected;
	}

	void OnDestroy()
	{
		// Unsubscribes so the device no longer calls back into this destroyed manager.
		theDevice.EvtConnection -= DevicesConnected;
	}

	void DevicesConnected(bool bOn)
	{
		if (bOn)
		{
			GuiListener.Instance.ShowBlueToothPrompt(theDevice.devicesFound);
		}
	}
	#endregion
}

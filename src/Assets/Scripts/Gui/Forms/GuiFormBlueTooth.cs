/*
 * Shows the device-connection screen and lets the player choose which device is the left hand and
 * which equipment type is in use. The constructor records the calling form on the GuiManager,
 * stores the device count and calls Setup. Setup hides the gloves, batteries and search container,
 * writes the prompt from the count, and shows the current equipment type from Stats. Each Update
 * polls DeviceManager keys to set GojiInput's left hand and, while both gloves are active, spins
 * them with torque. ClickUp handles Okay and the device arrows.
 */
using UnityEngine;

public class GuiFormBlueTooth : GuiFormController
{
	private const string sFormName = "Form_Bluetooth";

	//Buttons will need to be linnked to button controls
	private const string sBtnConnect = "Btn_Connect";
	private const string sBtnOkay = "Btn_Okay";
	private const string sBtnDeviceNext = "Btn_DeviceNext";
	private const string sBtnDevicePrev = "Btn_DevicePrevious";
	
	//Glove Left and right
	private const string sGloveLeft = "GloveLeft";
	private const string sGloveRight = "GloveRight";
	
	//Message
	private const string sMessageDevice = "TestDevice";
	private const string sMessage = "TestMessage";
	private const string sMessage2 = "TestMessage2";
	
	//Search Cntr
	private const string sSearchContainer = "SearchContainer";

	//Customization Models
	private const string sLeftBattery = "BatteryLeft";
	private const string sRightBattery = "BatteryRight";


	private GuiFormController		theLastForm;
	
	private Transform 				theGloveLeft;
	private Transform 				theGloveRight;

	private MeshRenderer 			theBatteryLeft;
	private MeshRenderer 			theBatteryRight;

	private TextMesh 				theTextForDevice;
	private TextMesh 				theTextForThePrompt;
	private TextMesh 				theTextForControllerSelect;

	private Transform 				theSearchContainer;

	private int 					nNumberofDevices;

	/// <summary>
	/// Last torque value applied to each glove. Update compares it with the new value after
	/// truncating both to int.
	/// </summary>
	private float					fLastDevice1Accel;
	private float					fLastDevice2Accel;

	public GuiFormBlueTooth(GuiManager theManager, GuiFormController theForm, int nNumberofDevices)
	{
		theGuiManager 	= theManager;

		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm 	= theForm.AccessCurrentForm;

		// The count must be stored before Setup runs, because Setup passes nNumberofDevices to
		// UpdateDeviceFoundText.
		theGuiManager.LastGUIStateFromPause = theForm;
		this.nNumberofDevices = nNumberofDevices;
		
		Setup();
	}
	
	public override void Setup()
	{
		// The item lookups below come after ShowFormLoad. The gloves, batteries and search
		// container all start hidden.
		ShowFormLoad(sFormName, false);
		
		SetupEvents();
		
		theGloveLeft	= GetGuiItem(sGloveLeft);
		theGloveRight	= GetGuiItem(sGloveRight);
		
		theTextForDevice = GetGuiItem(sMessageDevice).GetComponent<TextMesh>();
		theTextForThePrompt = GetGuiItem(sMessage).GetComponent<TextMesh>();
		theTextForControllerSelect = GetGuiItem(sMessage2).GetComponent<TextMesh>();
		
		theBatteryLeft = GetGuiItem(sLeftBattery).GetComponent<MeshRenderer>();
		theBatteryRight = GetGuiItem(sRightBattery).GetComponent<MeshRenderer>();
		
		theSearchContainer = GetGuiItem(sSearchContainer);
		
		theSearchContainer.gameObject.SetActiveRecursively(false);
		
		theGloveLeft.gameObject.SetActiveRecursively(false);
		theGloveRight.gameObject.SetActiveRecursively(false);
		
		theBatteryLeft.gameObject.SetActiveRecursively(false);
		theBatteryRight.gameObject.SetActiveRecursively(false);
		
		//Set text
		UpdateDeviceFoundText(nNumberofDevices);

		theTextForDevice.text = Stats.Instance.EquipmentType.ToString();
	}

	protected override void SetupEvents()
	{
		base.SetupEvents();
	}

	public override void Update()
	{
		float fLeft = 0.0f;
		float fRight = 10.0f;
		
		// Runs every frame, whether or not the gloves are visible.
		SetDeviceForLeftHand();
		
		// Torque is added only when the stored value, as an int, is below the new one. For the
		// right glove: 0 < 10 on the first active frame, so torque 10 is applied once and 10 is
		// stored, after which the test fails. For the left glove, 0 < 0 is false.
		if(theGloveLeft.gameObject.active && theGloveRight.gameObject.active)
		{
			//Keep track of what force needs to be changed by
			if((int)fLastDevice1Accel != (int)fLeft && (int)fLastDevice1Accel < (int)fLeft)
			{
				MoveGlove(theGloveLeft, fLeft);
				fLastDevice1Accel = fLeft;
			}
			
			//Keep track of what force needs to be changed by
			if((int)fLastDevice2Accel != (int)fRight && (int)fLastDevice2Accel < (int)fRight)
			{
				MoveGlove(theGloveRight, fRight);
				fLastDevice2Accel = fRight;
			}
		}
	}
	
	public override void ClearEvents()
	{

	}

	public override void ClickUp(GameObject theObject, int nIndex)
	{
		switch(theObject.name)
		{
			case sBtnOkay:
				// Goes back to the previous form, then runs Setup on whatever form the manager now
				// holds.
				theGuiManager.BackFromLastForm();
				theGuiManager.GuiForm.Setup();
				break;
			case sBtnDeviceNext:
				// Stepping forward from unknown jumps to stepper, and stepping back from stepper
				// goes to unknown. Every other value moves one enum step by ++ or --.
				if(Stats.Instance.EquipmentType == eEquipment.unknown)
				{
					Stats.Instance.EquipmentType = eEquipment.stepper;
				}
				else
				{
					++Stats.Instance.EquipmentType;
				}
				theTextForDevice.text = Stats.Instance.EquipmentType.ToString();
				break;
			case sBtnDevicePrev:
				if(Stats.Instance.EquipmentType == eEquipment.stepper)
				{
					Stats.Instance.EquipmentType = eEquipment.unknown;
				}
				else
				{
					--Stats.Instance.EquipmentType;
				}
				theTextForDevice.text = Stats.Instance.EquipmentType.ToString();
				break;
		}
	}

	public override void ClickDown(GameObject theObject, int nIndex)
	{
		
	}
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
		
	}
	
	private void MoveGlove(Transform theObjectToMove, float fAppliedForce)
	{
		// Spins the object about its Y axis by the given amount. The transform needs a Rigidbody.
		theObjectToMove.rigidbody.AddTorque(new Vector3(0.0f, fAppliedForce, 0.0f));
	}

	private void UpdateDeviceFoundText(int nNumDevices)
	{
		nNumberofDevices = nNumDevices;

		theTextForThePrompt.text = "Device Connection\nDevice(s) found: " + nNumberofDevices.ToString() + "\n";
		
		// 0 and 1 devices only extend the prompt. Any other count also writes the left-button
		// instruction into the second text. For example, a count of 2 gives "Device(s) found: 2"
		// followed by "Both devices found."
		if(nNumberofDevices == 0)
		{
			theTextForThePrompt.text += "Re-connect to find both.";
		}
		else if(nNumberofDevices == 1)
		{
			theTextForThePrompt.text += "Retry connection to find both.";
		}
		else
		{
			theTextForThePrompt.text += "Both devices found.  Press Okay";
			theTextForControllerSelect.text = "\nPress the left button to set that\ncontroller to be the left hand control";
		}
	}

	private void SetTextForControllerSelect()
	{
		theTextForControllerSelect.text = "This device is your left controller";
	}

	private void SetDeviceForLeftHand()
	{
		// The non-short-circuit | makes both GetKey calls run. Keys 1 or 2 select device 0, and
		// keys 3 or 4 select device 1.
		bool bInputDevice0 = DeviceManager.Instance.GetKey(1) | DeviceManager.Instance.GetKey(2);
		bool bInputDevice1 = DeviceManager.Instance.GetKey(3) | DeviceManager.Instance.GetKey(4);

		// If both groups read true, device 0 wins because it is checked first.
		if(bInputDevice0)
		{
			//Set the device for Left hand
			GojiInput.Instance.SetLeftHand(0);
			
			SetTextForControllerSelect();
		}
		else if(bInputDevice1)
		{
			//Set the device for Left hand
			GojiInput.Instance.SetLeftHand(1);
			
			SetTextForControllerSelect();
		}
	}

	//Changes the health wheel size
	private void BarChange(float fCurrentStat, float fMaxStat, MeshRenderer theBar)
	{
		if(null != theBar)
		{
			// Fills and colours the bar from the ratio. For example, 30 of 100 gives 0.3, a
			// texture x offset of -0.7, and yellow, since 0.3 is above 0.25 but not above 0.5.
			float fHealthPercent = fCurrentStat/fMaxStat;
		
			Vector2 vOffSet = theBar.material.GetTextureOffset("_MainTex");
			vOffSet.x = -(1.0f - fHealthPercent);
			theBar.material.SetTextureOffset("_MainTex", vOffSet);
			
			if(fHealthPercent > 0.5f)
			{
				theBar.material.color = Color.green;
			}
			else if(fHealthPercent > 0.25f)
			{
				theBar.material.color = Color.yellow;
			}
			else
			{
				theBar.material.color = Color.red;
			}
		}
	}
}

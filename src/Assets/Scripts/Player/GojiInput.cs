/*
 * Turns controller buttons and screen touches into boxing actions once per fixed step. FixedUpdate
 * ORs device keys and touches inside the HUD and fight-button rectangles into theInputState, then
 * counts in InputDuration how many steps in a row each button has been held. CheckInput merges
 * that state into thePressedButtons, and SendInputEvent turns it into punches, dodges or
 * two-button specials, also telling the GUI and the tutorial. A button that has fired sits in
 * eRequireClear and is ignored until it is released, so holding it acts only once. Connection
 * events hide the on-screen controls while the controller is connected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GojiInput : IGovernObjects
{
	/// <summary>
	/// Key indices passed to DeviceManager.GetKey for the four controller buttons.
	/// </summary>
	private const	int			topLButton			= 1;
	private const	int			botLButton			= 2;
	private const	int			topRButton			= 3;
	private const	int			botRButton			= 4;
	/// <summary>
	/// A lone button must be held this many fixed steps before its punch or dodge fires.
	/// </summary>
	private const	int			BUT_REQ_DUR			= 2;
	/// <summary>
	/// Both buttons of a pair must each be held at least this many steps for a special.
	/// </summary>
	private const	int			SPEC_REQ_DUR		= 3;
	private const	int			MAX_QUEUE_SIZE		= 25;
	
	private const 	float		MOVEMENT_ACC_MULTIPLIER = 1f;
	/// <summary>
	/// Scales the device intensity into the value passed to the player's recovery cycle.
	/// </summary>
	private const	float		MAGIC_MOVEMENT_ACC_VAL	= 128f;
	private const	float		INPUT_DELAY_TIME		= 0.015f;
	
	public Player		myTestPlayer;
	
	public GuiFormHUD	theHud;
	public			GuiButtonControls theFightButtons;
	
	private static	GojiInput							theInstance;
	
			Rect TEXT_AREA								= new Rect(300, 0, 300, 450);
	
			bool				bPaused;
	
			/// <summary>
			/// Buttons that have already fired and must go up before they count again; FixedUpdate
			/// removes a bit once its button reads as off.
			/// </summary>
			InputMask 			eRequireClear;
			List<InputMask>		theInputQueue			= new List<InputMask>(MAX_QUEUE_SIZE);
	
			/// <summary>
			/// Consecutive fixed steps each button has been held; its keys are added on the first
			/// FixedUpdate.
			/// </summary>
			Dictionary<InputMask, int> InputDuration	= new Dictionary<InputMask,int>();
	
			/// <summary>
			/// Enum.GetValues sorts by value, so none (0) comes first.
			/// </summary>
			Array theValues								= Enum.GetValues(typeof(InputMask));
			
			/// <summary>
			/// Filled by the Instance getter with every flag except none, in bit order.
			/// </summary>
			List<InputMask> enumCache					= new List<InputMask>();
	
			/// <summary>
			/// Removed from thePressedButtons at the start of SendInputEvent.
			/// </summary>
			InputMask disabledButtons;
	
	GojiInput()
	{
		BGDevice bg = DeviceManager.Instance.GetBGDevice();
		if (bg)
		{
			Debug.Log ("Init Events - GojiInput");
			
   			bg.EvtConnection	-= new BGDevice.BoolDelegate( 		GojiDevicesConnectedToggle );
  			bg.EvtConnection		+= new BGDevice.BoolDelegate( 		GojiDevicesConnectedToggle );
		}

		if (DeviceManager.Instance)
		{
  			// Applies the connection state at creation instead of waiting for the first connection
  			// event.
  			GojiDevicesConnectedToggle( DeviceManager.Instance.IsConnected() );
		}

		this.DisabledButtons = InputMask.none;
	}
	
	public InputMask DisabledButtons
	{
		set
		{
			Debug.Log ("came from.." + value);
			this.disabledButtons = value;
		}

		get
		{
			return this.disabledButtons;
		}
	}
	
	public static GojiInput Instance
	{
		get{
			// Creates the instance on first use. The loop starts at 1, which skips none, so the
			// cache holds the six single-bit buttons.
			if (theInstance == null)
			{
				theInstance = new GojiInput();
			
				//Build a list of enum values, and cache it.
				for (int i = 1; i < theInstance.theValues.Length; i++) //skip none
				{
					theInstance.enumCache.Add( (InputMask) theInstance.theValues.GetValue(i) );
				}
			}		
			return theInstance;
		}
	}
	
	public InputMask	GetInputState()
	{
		return theInputState;
	}
	
	public void Start(Player thePlayer)
	{
		myTestPlayer = thePlayer;
	}
	
	public static bool GetAnyButtonDown()
	{
		bool bRet = false;
		// Reads the previous step's state, since theInputState is cleared at the end of each
		// FixedUpdate.
		if (GojiInput.Instance.theLastInputState != InputMask.none)
		{
			bRet = true;
		}
		return bRet;
	}
	
	public void OnGUI()
	{
	}
	
	public float GetAccelerometerData()
	{
		float fRet = 0;
		// For example, intensity 2 gives 128 * 2 = 256; zero or a negative value gives the fixed
		// 62.
		int nIntensity = DeviceManager.Instance.GetIntensity();
		if (0 < nIntensity)
		{
			fRet = (MAGIC_MOVEMENT_ACC_VAL * nIntensity);
		}
		else
		{
			fRet = 62;
		}
		
		// The popup appears only while the device is connected but reports no intensity.
		if (DeviceManager.Instance.IsConnected() && nIntensity == 0)
		{
			GuiListener.Instance.PopupShow();
		}
		else
		{
			GuiListener.Instance.PopupHide();
		}
		
		return fRet * MOVEMENT_ACC_MULTIPLIER;
	}
	
	/// <summary>
	/// Maps keypad 7, 9, 1 and 3 to the two triggers and the two dodges.
	/// </summary>
	void GetPCInput()
	{
		if (Input.GetKey(KeyCode.Keypad7))
		{
			theInputState |= InputMask.leftTrig;
		}
		if (Input.GetKey(KeyCode.Keypad9))
		{
			theInputState |= InputMask.rightTrig;
		}
		if (Input.GetKey(KeyCode.Keypad1))
		{
			theInputState |= InputMask.leftDodge;
		}
		if (Input.GetKey(KeyCode.Keypad3))
		{
			theInputState |= InputMask.rightDodge;
		}
	}
	
	public void FixedUpdate()
	{
		// The six keys must exist before the counting loop and SendInputEvent index into them.
		if (!InputDuration.ContainsKey(InputMask.leftTrig))
		{
			InputDuration.Add(InputMask.leftTrig, 0);
			InputDuration.Add(InputMask.rightTrig, 0);
			InputDuration.Add(InputMask.leftDodge, 0);
			InputDuration.Add(InputMask.rightDodge, 0);
			InputDuration.Add(InputMask.leftBut, 0);
			InputDuration.Add(InputMask.rightBut, 0);
		}
		
		// All three sources OR their bits into theInputState before anything is counted.
		CheckPlayerRecoveryCycle();
		
		HUDCheck();
		
		CheckOnScreenBoxingControlStates();
		
		if (DeviceManager.Instance.GetKey(topRButton))
		{
			theInputState |= InputMask.rightTrig;
		}
		if (DeviceManager.Instance.GetKey(botRButton))
		{
			theInputState |= InputMask.rightDodge;
		}
		if (DeviceManager.Instance.GetKey(topLButton))
		{
			theInputState |= InputMask.leftTrig;
		}
		if (DeviceManager.Instance.GetKey(botLButton))
		{
			theInputState |= InputMask.leftDodge;
		}
		
		InputMask tInputMask = InputMask.none;
		
		//Now using for loop instead of foreach to avoid garbage collection.
		for (int i = 0; i < enumCache.Count; i++)
		{
			tInputMask = enumCache[i];
			
			// When a button is released, its count resets and it leaves eRequireClear and
			// thePressedButtons, which lets it fire again.
			if ( (theInputState & tInputMask) == 0 ) //Button is off
			{
				InputDuration[tInputMask] = 0;
				
				if ((int)eRequireClear > 0)
				{
					if ((eRequireClear & tInputMask) == (tInputMask))
					{
						eRequireClear -= tInputMask;
						thePressedButtons = thePressedButtons &~ tInputMask;
					}
				}
			}
			else //Button is on
			{
				// While a button waits for release its count stays frozen, so holding it cannot
				// fire it again.
				if((eRequireClear & tInputMask) == 0) //If button is not in the require clear.
				{
					InputDuration[tInputMask] ++;
				}
				
			}
		}
		
		// Clicks are not forwarded while the pause form is showing or the on-screen controls are
		// hidden.
		if ( theHud != null && Game.Instance.GetGuiManager.GuiForm.GetType()  != typeof(GuiFormPause) && Settings.Instance.GetDisplayControls )
		{
			theHud.HandleClicks( theInputState );
		}
		
		if (theFightButtons != null && Game.Instance.GetGuiManager.GuiForm.GetType()  != typeof(GuiFormPause) && Settings.Instance.GetDisplayControls)
		{
			theFightButtons.HandleClicks( theInputState );
		}
		
		CheckInput();
		// Keeps this step's state for GetAnyButtonDown and CheckLess, then clears it so the next
		// step rebuilds it from scratch.
		theLastInputState = theInputState;
		theInputState = InputMask.none;
		
	}
	
	void CheckPlayerRecoveryCycle()
	{
		if ( myTestPlayer != null )
		{
			if( DeviceManager.Instance.IsConnected() )
			{
				myTestPlayer.RecoveryCycle( GetAccelerometerData(), true );
			}
			else
			{
				// With no device connected, a fixed 256/2 + 2 = 130 is passed instead of
				// accelerometer data.
				myTestPlayer.RecoveryCycle( 256/2 + 2, false);
			}
		}
	}
	
	void HUDCheck()
	{
		if ( theHud != null )
		{
			// The rectangles are read again each step, so the regions can move.
			LT = theHud.GetButtonBounds(InputMask.leftTrig);
			RT = theHud.GetButtonBounds(InputMask.rightTrig);
			LB = theHud.GetButtonBounds(InputMask.leftBut);
			RB = theHud.GetButtonBounds(InputMask.rightBut);
			LD = theHud.GetButtonBounds(InputMask.leftDodge);
			RD = theHud.GetButtonBounds(InputMask.rightDodge);
			
			for (int nTouch = 0; nTouch < Input.touchCount; nTouch++)
			{
				UnityEngine.Touch t = Input.GetTouch(nTouch);
				// Touch positions count y from the bottom of the screen and GUI rectangles from
				// the top, so y is flipped before testing.
				Vector2 nTAdjust = new Vector2(t.position.x, Screen.height - t.position.y);
				
				if (LT.Contains(nTAdjust))
				{
					theInputState |= InputMask.leftTrig;
				}
				if (RT.Contains(nTAdjust))
				{
					theInputState |= InputMask.rightTrig;
				}
				if (LB.Contains(nTAdjust))
				{
					theInputState |= InputMask.leftBut;
				}
				if (RB.Contains(nTAdjust))
				{
					theInputState |= InputMask.rightBut;
				}
				if (LD.Contains(nTAdjust))
				{
					theInputState |= InputMask.leftDodge;
				}
				if (RD.Contains(nTAdjust))
				{
					theInputState |= InputMask.rightDodge;
				}
			}
		}
	}
	
	void CheckOnScreenBoxingControlStates()
	{
		if ( theFightButtons != null )
		{
			// Only the two trigger regions are tested; this reuses LT and RT and overwrites the
			// HUD rectangles.
			LT = theFightButtons.GetButtonBounds(InputMask.leftTrig);
			RT = theFightButtons.GetButtonBounds(InputMask.rightTrig);
			
			for (int nTouch = 0; nTouch < Input.touchCount; nTouch++)
			{
				UnityEngine.Touch t = Input.GetTouch(nTouch);
				Vector2 nTAdjust = new Vector2(t.position.x, Screen.height - t.position.y);
				
				if (LT.Contains(nTAdjust))
				{
					theInputState |= InputMask.leftTrig;
				}
				if (RT.Contains(nTAdjust))
				{
					theInputState |= InputMask.rightTrig;
				}
			}
		}
	}
	
	void GojiDevicesDisconnect()
	{
		Debug.Log("GOJIY Devices Disconnected" );
		// When the controller drops, the on-screen controls come back and the intensity popup is
		// hidden.
		Settings.Instance.GetDisplayControls = true;
		GuiListener.Instance.ToggleOnScreenControls( Settings.Instance.GetDisplayControls );
		GuiListener.Instance.PopupHide();
	}
	
	void GojiDevicesConnected(string sUUID)
	{
		Debug.Log("GOJIY Devices Connected");
		Settings.Instance.GetDisplayControls = false;
		GuiListener.Instance.ToggleOnScreenControls( Settings.Instance.GetDisplayControls );
	}
	
	public void GojiDevicesConnectedToggle(bool bOn)
	{
		if (bOn)
		{
			GojiDevicesConnected("dummystring");
		}
		else
		{
			GojiDevicesDisconnect();
		}
	}
	
	void SendInputEvent()
	{
		// First we remove any commands that are disabled.
		thePressedButtons = thePressedButtons &~ DisabledButtons;
		
		InputMask theMod = thePressedButtons;
		InputMask tInputMask = InputMask.none;
		inputCount = 0;
		
		//Now using for loop to avoid garbage generation.
		for (int i = 0; i < enumCache.Count; i++)
		{
			tInputMask = enumCache[i];
			if ( (theMod & tInputMask) >= tInputMask )
			{
				if ((eRequireClear & tInputMask) > 0)
				{
					thePressedButtons -= tInputMask;
				}
				else
				{
					theMod -= tInputMask;
					inputCount++;
				}
			}
		}
		
		// Two live buttons whose trigger or dodge hold counts are within one step are treated as a
		// combined press. For example, leftTrig 3 and rightTrig 3 give a special attack; 3 and 2
		// pass this test but wait another step.
		if (inputCount == 2 &&
			(Mathf.Abs(InputDuration[InputMask.leftTrig] - InputDuration[InputMask.rightTrig])	<= 1		||
			Mathf.Abs(InputDuration[InputMask.leftDodge] - InputDuration[InputMask.rightDodge])	<= 1))
		{
			if ( myTestPlayer != null && !myTestPlayer.isPaused)
			{
				if (InputDuration[InputMask.leftTrig] >= SPEC_REQ_DUR &&
					InputDuration[InputMask.rightTrig] >= SPEC_REQ_DUR &&
					(thePressedButtons & (InputMask.leftTrig | InputMask.rightTrig)) == (InputMask.leftTrig | InputMask.rightTrig))
				{
					myTestPlayer.UseSpecialAttack();
					// Both buttons must be released before either acts again, and their counts
					// restart.
					eRequireClear |= InputMask.rightTrig;
					InputDuration[InputMask.rightTrig] = 0;
					eRequireClear |= InputMask.leftTrig;
					InputDuration[InputMask.leftTrig] = 0;
					TutorialManager.Instance.CurrentState.CompleteCorrectTutorial(thePressedButtons);
				}
				else if (InputDuration[InputMask.leftDodge] >= SPEC_REQ_DUR &&
					InputDuration[InputMask.rightDodge] >= SPEC_REQ_DUR &&
					(thePressedButtons & (InputMask.leftDodge | InputMask.rightDodge)) == (InputMask.leftDodge | InputMask.rightDodge))
				{
					myTestPlayer.UseSpecialCounter();
					eRequireClear |= InputMask.rightDodge;
					InputDuration[InputMask.rightDodge] = 0;
					eRequireClear |= InputMask.leftDodge;
					InputDuration[InputMask.leftDodge] = 0;
					TutorialManager.Instance.CurrentState.CompleteCorrectTutorial(thePressedButtons);
				}
			}
		}
		else if (inputCount >= 1)
		{
			bool bDidSomething = true;
			
			// For example, holding rightTrig alone gives a count of 1 at the first step (no
			// action) and 2 at the second, which punches up-right.
			if (thePressedButtons == InputMask.rightTrig &&
					InputDuration[InputMask.rightTrig] >= BUT_REQ_DUR)
			{
				GuiListener.Instance.GojiRightControllerButtonTopPressed();
				eRequireClear |= InputMask.rightTrig;
				if (myTestPlayer != null)
				{
					myTestPlayer.Punch(BlockBitmask.BlockUp | BlockBitmask.BlockRight);
				}
			}
			else if (thePressedButtons == InputMask.leftTrig &&
					InputDuration[InputMask.leftTrig] >= BUT_REQ_DUR)
			{
				GuiListener.Instance.GojiLeftControllerButtonTopPressed();		
				eRequireClear |= InputMask.leftTrig;
				if (myTestPlayer != null)
				{
					myTestPlayer.Punch(BlockBitmask.BlockUp | BlockBitmask.BlockLeft);
				}
			}
			else if (thePressedButtons == InputMask.leftDodge && 
				InputDuration[InputMask.leftDodge] >= BUT_REQ_DUR)
			{
				if (myTestPlayer != null)
				{
					myTestPlayer.Dodge(DodgeBitmask.DodgeLeft);
				}
				eRequireClear |= InputMask.leftDodge;
				GuiListener.Instance.GojiLeftControllerButtonBottomPressed();
			}
			else if (thePressedButtons == InputMask.rightDodge && 
				InputDuration[InputMask.rightDodge] >= BUT_REQ_DUR)
			{
				if (myTestPlayer != null)
				{
					myTestPlayer.Dodge(DodgeBitmask.DodgeRight);
				}
				eRequireClear |= InputMask.rightDodge;
				GuiListener.Instance.GojiRightControllerButtonBottomPressed();
			}
			else
			{
				bDidSomething = false;
			}
			
			if (bDidSomething) {
				TutorialManager.Instance.CurrentState.CompleteCorrectTutorial(thePressedButtons);
			}
		}
		else
		{
			// No live button, such as one still held after firing, still reports the remaining
			// mask to the tutorial.
			TutorialManager.Instance.CurrentState.CompleteCorrectTutorial(thePressedButtons);
		}
		
		// Rebuilt each step by CheckInput from the current state.
		thePressedButtons = InputMask.none;
	}
	
	bool CheckLess()
	{
		InputMask tInputMask = InputMask.none;

		//Now using for loop to prevent garbage generation.
		for (int i = 0; i < enumCache.Count; i++)
		{
			tInputMask = enumCache[i];
			// Each side is masked to one bit, so "less" means the button was down last step and is
			// up now.
			if ( (theInputState & tInputMask) < (theLastInputState & tInputMask) )
			{
				return true;
			}
		}
		return false;
	}
	
	void CheckInput()
	{
		// While paused nothing is dispatched, but FixedUpdate still counts hold durations.
		if ( !bPaused )
		{
			thePressedButtons = thePressedButtons | theInputState;
			
			SendInputEvent();
			inputCount = 0;
		}
	}
	
	public void Update()
	{
		if(Input.GetKeyUp(KeyCode.B))
		{
			GuiListener.Instance.PopupShow();
		}
	}
	
	public void Pause()
	{
		bPaused = true;
	}
	
	public void UnPause()
	{
		bPaused = false;
	}
	
	int	leftHand;
	int	rightHand;
	bool bButtonsReleased;
	public void SetLeftHand(int nIndex)
	{
		leftHand		= nIndex;
		// Index 0 puts the right hand at 1; any other index puts it at 0.
		rightHand		= nIndex == 0? 1 : 0;
	}
	
	public int	GetRightHand
	{
		get
		{
			return rightHand;
		}
	}
	
	public int	GetLeftHand
	{
		get
		{
			return leftHand;
		}
	}
	

	/// <summary>
	/// One bit per button, so simultaneous presses OR together and the loops test single flags.
	/// </summary>
	[Flags]
	public enum InputMask
	{
			none			= 0,
			leftTrig		= 1,
			rightTrig		= 2,
			leftBut			= 4,
			rightBut		= 8,
			leftDodge		= 16,
			rightDodge		= 32,
	}
	
	
	
	
	
	/// <summary>
	/// theInputState is this step's raw input, theLastInputState the previous step's, and
	/// thePressedButtons what SendInputEvent dispatches.
	/// </summary>
	InputMask					theInputState;
	InputMask					theCombineState;
	InputMask					theLastInputState;
	InputMask					thePressedButtons;
	
	int							inputCount;
	
	bool 						bThereIsNewInput;
	
	bool DEBUG_OUTPUT						= false;
	
	Rect LT;
	Rect RT;
	Rect LB;
	Rect RB;
	Rect RD;
	Rect LD;
	
	int FRAMES_PRESSED						= 0;
}

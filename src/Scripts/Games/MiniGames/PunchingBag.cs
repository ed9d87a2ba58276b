/*
 * Runs a rhythm-driven punching-bag minigame. GameStart creates a RythmGame under the GuiManager
 * object. Controller top-button events, hooked up in Update once the static RegisterEvents flag is
 * set, reach HitButton, which asks the rhythm game whether the press matches the current prompt
 * and, if it does, starts a punch coroutine. Each coroutine uses the streak to choose one, two or
 * three jabs, moves the Bag rigidbody, emits plus particles and raises nPunchePts, which UpdateGui
 * sends to the HUD and star count every frame. Update also blends the camera across the four Cams
 * by fSpeed, while Pause and UnPause freeze and restore the scene as a pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Punching Bag Minigame script
public class PunchingBag : MiniGameBase, IGovernObjects
{
	/// <summary>
	/// Chooses the bag-hit sound in PlayBagHitSound; Start sets it from the loaded scene name.
	/// </summary>
	public enum eLevel
	{
		WareHouse,
		IceHouse,
		Docks,
	}
	
	// globals
	
	const float PUNCH_SPEED_STOP	= 0.0f;
	const float PUNCH_SPEED_SLOW	= 100.0f;
	const float PUNCH_SPEED_NORMAL	= 300.0f;
	const float PUNCH_SPEED_FAST	= 900.0f;
	
	/// <summary>
	/// PUNCH_POWER_1PT is also the force added to the bag on each jab of a combo except the last;
	/// the 2PT and 3PT values are read only as thresholds in GetAnimSpeed.
	/// </summary>
	const float PUNCH_POWER_1PT	= 100.0f;	// amount of punch power (speed) in mi/hr
	const float PUNCH_POWER_2PT	= 300.0f;	// amount of punch power (speed) in mi/hr
	const float PUNCH_POWER_3PT	= 900.0f;	// amount of punch power (speed) in mi/hr

	const float PUNCH_MIN_DELAY = 0.75f; // min time between punchs, in seconds. Stops insane frequency hits.
	
	/// <summary>
	/// Playback rates for the boxer's animation states, where 1 plays a clip at its authored speed.
	/// </summary>
	const float	ANIM_SPEED_STOP	= 1.0f;
	const float	ANIM_SPEED_SLOW = 1.0f;
	const float	ANIM_SPEED_NORM = 1.5f;
	const float	ANIM_SPEED_FAST = 2.0f;
	
	const float ANIM_HIT_DELAY = 0.55f;
	
	/// <summary>
	/// Distance each plus particle is moved from the glove toward the main camera, so it is drawn
	/// in front of the glove.
	/// </summary>
	const float FX_PLUS_OFFSET = 0.75f;
	
	/// <summary>
	/// Height above the boxer used for the button popup when PosBnPopup is not assigned.
	/// </summary>
	const float POPUP_Y = 2.0f;
	const float POPUP_DIST = 5000.0f;
	
	/// <summary>
	/// Handed to RythmGame.SetNoteDelays in GameStart.
	/// </summary>
	float[]		    NOTE_DELAYS = new float[]{2.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.2f, 2.5f};
	/// <summary>
	/// Indexed by streak minus one, and set as the bag's velocity on the final hit of each punch. A
	/// streak of 1 reads index 0 (1.0); a streak of 8 reads index 7 and ends a triple combo at 3.0.
	/// </summary>
	float[] 		PUNCH_VEL   = new float[]{1.0f, 1.1f, 1.2f, 1.4f, 1.8f, 2.2f, 2.5f, 3.0f, 3.5f, 4.0f, 4.5f, 5.0f};
	/// <summary>
	/// Indexed by nDeviceID, so the equipment type must be 0 to 3. Every entry is 1.0, so the
	/// factor leaves fPower unchanged.
	/// </summary>
	float[]         DEVICE_SPEEDS = new float[]{1.0f,1.0f,1.0f,1.0f};

	// public members

	public CutScene PauseCutscene;
	/// <summary>
	/// Camera poses ordered from slow to fast; UpdateSpeed reads indices 0 to 3, so four are
	/// required.
	/// </summary>
	public Transform [] Cams;
		
	/// <summary>
	/// Start zeroes its sleep thresholds; punches either add force or overwrite its velocity.
	/// </summary>
	public Rigidbody Bag;
	public Transform BagTransform;
	public Transform BagBottomPt;
	public Transform BagAnchorPt;

	/// <summary>
	/// FxPlus1 marks regular hits and FxPlus3 marks the special punch.
	/// </summary>
	public ParticleSystem FxPlus1;
	public ParticleSystem FxPlus2;
	public ParticleSystem FxPlus3;
	
	/// <summary>
	/// Optional spawn point for the special-prompt popup.
	/// </summary>
	public Transform PosBnPopup;
	
	// private members
	string    sLastCam = "CamStop";
	Player    mPlayer;
	/// <summary>
	/// The boxer object of mPlayer, used directly for its legacy Animation component.
	/// </summary>
	GameObject Player;
	/// <summary>
	/// Filled by Pause in animation-enumeration order and read back by index in UnPause.
	/// </summary>
	List<float> mAnimSpeeds = new List<float>();
	int   nPunchePts;
	/// <summary>
	/// Grows each unpaused Normal frame by fInputSpeed times the device factor times deltaTime.
	/// </summary>
	float fPower;
	/// <summary>
	/// fSpeed with values at or below 0.1 forced to zero; this is the figure shown on the HUD.
	/// </summary>
	float fInputSpeed;
	/// <summary>
	/// Chooses the lead hand of the special punch; false leads with the left.
	/// </summary>
	bool  bSide;
	/// <summary>
	/// True while DoPunchSpecial runs; Update then skips the animation controller's Update.
	/// </summary>
	bool  bInteractOn;
	eLevel LevelEnum;
	
	bool  bPromptIsSpecial = false;
	/// <summary>
	/// Stays null until GameStart finds the GuiManager object and creates the rhythm game.
	/// </summary>
	RythmGame mRythmGame;
	int nDeviceID = 0; //0 = default no device

	/// <summary>
	/// Static request set by RegisterEvents and consumed by the next Update. Start clears it, so a
	/// request made before Start is dropped.
	/// </summary>
	static bool bRegisterEvents = false;
	
	// behavior methods
	
	void OnEnable()
	{
		// Removing the handler before adding it keeps a single step subscription when the object
		// is enabled more than once.
		if (DeviceManager.Instance.GetBGDevice () != null) {
			DeviceManager.Instance.GetBGDevice ().EvtStep -= DoEvtStep;
			DeviceManager.Instance.GetBGDevice ().EvtStep += DoEvtStep;
		} else {
			Debug.LogError("FITMAN IS NULL");
		}
		
		GameObject mShadow = GameObject.Find("ShadowTri(Clone)");
		if ( mShadow )
		{
			// Destroy the dynamic shadows
			Destroy(mShadow);
		}
		
		// Three ascending values for the base class's star checks; UpdateStarCount is given the
		// punch total every frame.
		CheckStarPointsValueChecks = new float[3]{ 15, 25, 40 };
	}
	
	void Start() 
	{
		// Cast to int so it can index DEVICE_SPEEDS.
		nDeviceID = (int)Stats.Instance.EquipmentType;
		
		// With both sleep thresholds at zero, the physics engine does not put a slowly swinging
		// bag to sleep.
		Bag.sleepAngularVelocity = 0;
		Bag.sleepVelocity = 0;
	
		mPlayer = CharacterModel.Instance.LoadPlayerPrefab(true,true);
		
		Player = mPlayer.myBoxer;
		
		Player.animation["Idle"].clip.wrapMode = WrapMode.Loop;
		Player.animation.CrossFade("Idle");
		
		// Adds an animation-event relay to the boxer, with this object as its listener.
		MiniGameAnimEvent mAnimEvent = Player.AddComponent<MiniGameAnimEvent>();
		mAnimEvent.Listener = this.transform;

		// Layer 2 places the jabs above lower layers such as Idle, so a jab overrides the idle
		// pose while it plays.
		Player.animation["JabLowRight"].layer = 2;
		Player.animation["JabLowLeft"].layer = 2;
		

		// Default falls through to the warehouse case, so any unknown scene uses the warehouse bag
		// sound.
		switch(Application.loadedLevelName)
		{
		default:
		case "MiniGamesWarehouse": LevelEnum = eLevel.WareHouse; break;
		case "MiniGamesIcehouse": LevelEnum = eLevel.IceHouse; break;
		case "MiniGamesDock": LevelEnum = eLevel.Docks; break;
		}
		
		bRegisterEvents = false;
	}
	
	void LoadCache()
	{
		Resources.Load("Prefabs/Minigame/ButtonPopup");
	}
	
	// Update is called once per frame
	void Update() 
	{
		// Clearing the flag right after subscribing stops later frames from adding the handlers
		// again.
		if(bRegisterEvents)
		{
			GuiListener.Instance.evnt_LeftControllerButtonTop += HitButtonLeft;
			GuiListener.Instance.evnt_RightControllerButtonTop += HitButtonRight;
			bRegisterEvents = false;
		}
	
		// The else-if means the frame that starts the game runs none of the normal update.
		if(State == eState.Intro && GojiInput.GetAnyButtonDown())
		{
			GameStart();
		}
		// do normal update
		else if(!bPaused && State == eState.Normal)
		{
			// GUI UPDATE
			float fNewSpeed = fInputSpeed * DEVICE_SPEEDS[nDeviceID] * Time.deltaTime;
			fPower  += fNewSpeed;
		
			// Sends the current fSpeed to the rhythm game every frame.
			if(mRythmGame)
				mRythmGame.SetSpeed(fSpeed);
		
			// UpdateGui runs before UpdateSpeed, so the HUD shows the fInputSpeed from the
			// previous frame.
			UpdateGui();
			UpdateDeviceInput();
			
			UpdateSpeed();

			// Runs last, so without a device the tier-based fSpeed replaces any earlier value this
			// frame; the next frame's camera and rhythm game then read that value.
			UpdateTierSpeed();
		}

		// The accelerometer is polled in Normal state even while paused.
		if(State == eState.Normal && DeviceManager.Instance.IsConnected())
		{
			GojiInput.Instance.GetAccelerometerData();
		}

		if(!bInteractOn)
		{
			mPlayer.AnimController.Update();
		}
	}
	
	void UpdateSpeed()
	{
		// get input speed for normal navigator strokes, see note in gui
		if(fSpeed <= 0.1f)
		{
			// Speeds of 0.1 or lower count as no input.
			fInputSpeed = 0.0f;
		}
		else
		{
			fInputSpeed = fSpeed;
		}
		
		// get speed to set the camera based on min to max
		float alpha = 0.0f;
		// Let N be ACCEL_SPEED_NORM and F be ACCEL_SPEED_FAST. Up to N, alpha is fSpeed/N and the
		// camera blends Cams 0 to 1. Between N and F it blends Cams 1 to 2, and above F it blends
		// Cams 2 to 3. Lerp and Slerp clamp alpha to 0..1. For example, fSpeed of 1.5N with F
		// above 1.5N gives alpha 0.5, halfway between Cams 1 and 2.
		Transform posA, posB;
		if( fSpeed > ACCEL_SPEED_FAST )
		{
			posA = Cams[2];
			posB = Cams[3];
			alpha = (fSpeed - ACCEL_SPEED_FAST) / ACCEL_SPEED_NORM; 
		}
		else if( fSpeed > ACCEL_SPEED_NORM )
		{
			posA = Cams[1];
			posB = Cams[2];
			alpha = (fSpeed - ACCEL_SPEED_NORM) / ACCEL_SPEED_NORM; 
		}
		else
		{
			posA = Cams[0];
			posB = Cams[1];
			alpha = fSpeed / ACCEL_SPEED_NORM; 
		}

		Vector3 vPos = Vector3.Lerp(posA.position, posB.position, alpha);
		Quaternion qRot = Quaternion.Slerp(posA.rotation, posB.rotation, alpha);
	
		// Each frame the camera closes a deltaTime share of the gap to the target pose, about 1/60
		// of it at 60 fps, so it eases in rather than snapping.
		alpha = Time.deltaTime * 1.0f;
		GameObject cam = Cam.GetCameraGO();
		Cam.Do(Vector3.Lerp(cam.transform.position, vPos,  alpha), Quaternion.Slerp(cam.transform.rotation, qRot,  alpha));
	}

	/// <summary>
	/// Adds one to the minigame step total for each device step; magnitude is not read.
	/// </summary>
	void DoEvtStep(float magnitude)
	{
		Stats.Instance.nStepsTotalMiniPunchingBag++;
		
		Debug.Log("Step: " + Stats.Instance.nStepsTotalMiniPunchingBag);

	}
		
	void HitButtonLeft()
	{
		HitButton(-1);
	}
	
	void HitButtonRight()
	{
		HitButton(1);
	}
	
	/// <summary>
	/// inSide is -1 for the left button and 1 for the right. During Intro any press starts the
	/// game. A punch starts only when the rhythm game accepts the matching button. While a special
	/// prompt is up, either button is sent as a Star press.
	/// </summary>
	void HitButton(int inSide)
	{
		if(State == eState.Intro)
		{
			GameStart();
			return;
		}
		
		// inputs alternate between the left side and the right side
		if(!bPaused && State == eState.Normal && mRythmGame)
		{
			if(bPromptIsSpecial)
			{
				if(mRythmGame.ButtonDown(RythmGame.eButton.Star))
				{
					StartCoroutine(DoPunchSpecial());
				}
			}
			else
			{
				if(inSide == -1)
				{
					if(mRythmGame.ButtonDown(RythmGame.eButton.Left))
					{
						StartCoroutine(DoPunchLeft());
					}
				}
				else if(inSide == 1)
				{
					if(mRythmGame.ButtonDown(RythmGame.eButton.Right))
					{
						StartCoroutine(DoPunchRight());
					}
				}
			}
		}
	}
	
	void PromptInputNormal()
	{
		bPromptIsSpecial = false;
	}
	
	void PromptInputSpecial()
	{
		bPromptIsSpecial = true;
		
		// When PosBnPopup is unassigned, the popup is placed POPUP_Y above the boxer.
		Vector3 vPos = PosBnPopup ? PosBnPopup.position : (mPlayer.myBoxer.transform.position + (Vector3.up * POPUP_Y));
		Instantiate(Resources.Load("Prefabs/Minigame/ButtonPopup"), vPos, Quaternion.identity);
	}
	
	void ClearNotes()
	{
	}
	
	/// <summary>
	/// The index is streak minus one. Streaks of 8 or more give three hits, streaks of 5 to 7 give
	/// two, and lower streaks give one. Each hit adds one point and copies the total to Stats.
	/// Every hit except the last adds force to the bag; the last sets its velocity from PUNCH_VEL
	/// and replaces its momentum.
	/// </summary>
	IEnumerator DoPunchLeft()
	{
		int theStreakNum = mRythmGame.GetStreak()-1;
		
		if(theStreakNum > 6)
		{
			// Animation speed grows with fSpeed and the wait before each hit shrinks to match. For
			// example, fSpeed 0.5 gives speed 2 and 0.3 s per hit.
			float theSpeed = 1.5f + fSpeed;
		
			mPlayer.AnimController.Play("JabLowLeft");
			mPlayer.AnimController.GetAnimComponent()["JabLowLeft"].speed = theSpeed;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			Bag.AddForce(Vector3.right * PUNCH_POWER_1PT);
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandLeft, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Left));
			PlayBagHitSound();
			
			// double punch
			mPlayer.AnimController.CrossFade("JabLowRight");
			mPlayer.AnimController.GetAnimComponent()["JabLowRight"].speed = theSpeed;
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			Bag.AddForce(Vector3.right * PUNCH_POWER_1PT);
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandRight, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Right));
			PlayBagHitSound();
			
			// second punch
			mPlayer.AnimController.CrossFade("JabLowLeft");
			mPlayer.AnimController.GetAnimComponent()["JabLowLeft"].speed = theSpeed;
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			// Setting velocity rather than adding force makes the final swing depend only on the
			// streak.
			Bag.velocity = Vector3.right * PUNCH_VEL[theStreakNum];
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandLeft, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Left));
			PlayBagHitSound();
			
			mPlayer.AnimController.CrossFade("Idle");
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
		}
		else if(theStreakNum > 3)
		{
			float theSpeed = 1.5f + fSpeed;
		
			mPlayer.AnimController.Play("JabLowLeft");
			mPlayer.AnimController.GetAnimComponent()["JabLowLeft"].speed = theSpeed;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			Bag.AddForce(Vector3.right * PUNCH_POWER_1PT);
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandLeft, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Left));
			PlayBagHitSound();
			
			// double punch
			mPlayer.AnimController.CrossFade("JabLowRight");
			mPlayer.AnimController.GetAnimComponent()["JabLowRight"].speed = theSpeed;
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			Bag.velocity = Vector3.right * PUNCH_VEL[theStreakNum];
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandRight, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Right));
			PlayBagHitSound();
			
			mPlayer.AnimController.CrossFade("Idle");
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
		}
		else
		{
			// A single jab uses a fixed 1.5 rate and lands after 0.4 s.
			mPlayer.AnimController.Play("JabLowLeft");
			mPlayer.AnimController.GetAnimComponent()["JabLowLeft"].speed = ANIM_SPEED_NORM;
			
			yield return new WaitForSeconds(0.4f);
			
			Bag.WakeUp();
			Bag.velocity = Vector3.right * PUNCH_VEL[theStreakNum];
			
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Left));
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandLeft, FX_PLUS_OFFSET);
			
			PlayBagHitSound();
			mPlayer.AnimController.CrossFade("Idle");
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
		}
	}
	
	/// <summary>
	/// Mirror of DoPunchLeft with the hands swapped; the bag is still pushed along +X.
	/// </summary>
	IEnumerator DoPunchRight()
	{
		int theStreakNum = mRythmGame.GetStreak()-1;
		
		if(theStreakNum > 6)
		{
			float theSpeed = 1.5f + fSpeed;
		
			mPlayer.AnimController.Play("JabLowRight");
			mPlayer.AnimController.GetAnimComponent()["JabLowRight"].speed = theSpeed;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			Bag.AddForce(Vector3.right * PUNCH_POWER_1PT);
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandRight, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Right));
			PlayBagHitSound();
			
			// double punch
			mPlayer.AnimController.CrossFade("JabLowLeft");
			mPlayer.AnimController.GetAnimComponent()["JabLowLeft"].speed = theSpeed;
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			Bag.AddForce(Vector3.right * PUNCH_POWER_1PT);
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandLeft, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Left));
			PlayBagHitSound();
			
			// second punch
			mPlayer.AnimController.CrossFade("JabLowRight");
			mPlayer.AnimController.GetAnimComponent()["JabLowRight"].speed = theSpeed;
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			Bag.velocity = Vector3.right * PUNCH_VEL[theStreakNum];
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandRight, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Right));
			PlayBagHitSound();
			
			mPlayer.AnimController.CrossFade("Idle");
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
		}
		else if(theStreakNum > 3)
		{
			float theSpeed = 1.5f + fSpeed;
		
			mPlayer.AnimController.Play("JabLowRight");
			mPlayer.AnimController.GetAnimComponent()["JabLowRight"].speed = theSpeed;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			Bag.AddForce(Vector3.right * PUNCH_POWER_1PT);
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandRight, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Right));
			PlayBagHitSound();
			
			// double punch
			mPlayer.AnimController.CrossFade("JabLowLeft");
			mPlayer.AnimController.GetAnimComponent()["JabLowLeft"].speed = theSpeed;
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
			yield return new WaitForSeconds(0.6f / theSpeed);
			
			Bag.WakeUp();
			Bag.velocity = Vector3.right * PUNCH_VEL[theStreakNum];
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandLeft, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Left));
			PlayBagHitSound();
			
			mPlayer.AnimController.CrossFade("Idle");
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
		}
		else
		{
			mPlayer.AnimController.Play("JabLowRight");
			mPlayer.AnimController.GetAnimComponent()["JabLowRight"].speed = ANIM_SPEED_NORM;
			
			yield return new WaitForSeconds(0.4f);
			
			Bag.WakeUp();
			Bag.velocity = Vector3.right * PUNCH_VEL[theStreakNum];
			
			ParticleEmit(FxPlus1, mPlayer.myAnimEvents.HandRight, FX_PLUS_OFFSET);
			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Right));
			PlayBagHitSound();
			
			mPlayer.AnimController.CrossFade("Idle");
			nPunchePts ++;
			Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
		}
	}
	
	/// <summary>
	/// The bag is put to sleep first so the combo starts from rest. The loop runs once and adds 9
	/// points, and the final blow adds 3, so each special is worth 12. Stats receives the total
	/// only at the end. From start to Idle the punch takes 1.1 s of waits.
	/// </summary>
	IEnumerator DoPunchSpecial()
	{
		bInteractOn = true;
		
		Bag.Sleep();
		Sound.PlayOneShot(Sound.eSoundID.ePunchbagSuperwhoosh);
		
		// play double hit animation plus fx plus for center punch here
		int nNum2Loop = 3;
		string theAnimString1 = bSide ? "JabLowRight" : "JabLowLeft";
		string theAnimString2 = bSide ? "JabLowLeft" : "JabLowRight";
		Fx.eSideFilter theFilter1 = bSide ? Fx.eSideFilter.Right : Fx.eSideFilter.Left;
		Fx.eSideFilter theFilter2 = bSide ? Fx.eSideFilter.Left : Fx.eSideFilter.Right;
		float theAnimTime  = 0.2f;
		float theAnimSpeed = 4.0f;
		
		nNum2Loop = 1;
		// This lifetime is not restored, so every later FxPlus3 emission uses it as well.
		FxPlus3.startLifetime = 0.12f;
		for(int i = 0; i < nNum2Loop; i++)
		{
			mPlayer.AnimController.Play(theAnimString1);
			mPlayer.AnimController.SetSpeed(theAnimString1, theAnimSpeed);
			// Jumping to time 0.2 at 4x speed plays only the later part of each jab.
			mPlayer.AnimController.SetTime(theAnimString1, theAnimTime);
			yield return new WaitForSeconds(0.1f);

			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, theFilter1));
			
			Transform theGloveHand = bSide ? mPlayer.myAnimEvents.HandRight : mPlayer.myAnimEvents.HandLeft;
			// Same placement as ParticleEmit: the glove position moved FX_PLUS_OFFSET toward the
			// main camera.
			Vector3 thePlusPos = theGloveHand.position + (UnityEngine.Camera.main.transform.position - theGloveHand.position).normalized * FX_PLUS_OFFSET;
			FxPlus3.transform.position = thePlusPos;
			FxPlus3.Emit(1);
			
			nPunchePts += 3;

			mPlayer.AnimController.Play(theAnimString2);
			mPlayer.AnimController.SetSpeed(theAnimString2, theAnimSpeed);
			mPlayer.AnimController.SetTime(theAnimString2, theAnimTime);

			nPunchePts += 3;
			PlayBagHitSound();

			yield return new WaitForSeconds(0.1f);

			Fx.PlayGroup(Fx.eGroup.HitBodyLight, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, theFilter2));
				
			theGloveHand = bSide ? mPlayer.myAnimEvents.HandLeft : mPlayer.myAnimEvents.HandRight;
			thePlusPos = theGloveHand.position + (UnityEngine.Camera.main.transform.position - theGloveHand.position).normalized * FX_PLUS_OFFSET;
			FxPlus3.transform.position = thePlusPos;
			FxPlus3.Emit(1);

			nPunchePts += 3;
			PlayBagHitSound();
		}

		// punch it
		mPlayer.AnimController.Play(theAnimString1);
		mPlayer.AnimController.SetSpeed(theAnimString1, ANIM_SPEED_FAST);
		
		if(!bSide)
		{
			Fx.PlayGroup(Fx.eGroup.PunchCharge, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Left));
		}
		else
		{
			Fx.PlayGroup(Fx.eGroup.PunchCharge, new Fx.FxInfo(mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Right));
		}
		
		yield return new WaitForSeconds(0.3f);

		// Speed 0 freezes the windup pose while the heavy hit, camera shake and knockout sound
		// play. The pose is held for 0.4 s before the clip resumes at normal speed.
		mPlayer.AnimController.SetSpeed(theAnimString1, 0.0f);
		
		Bag.WakeUp();
		Bag.AddForce(Vector3.right * 1000.0f);
		
		Transform theGlove = bSide ? mPlayer.myAnimEvents.HandRight : mPlayer.myAnimEvents.HandLeft;
		Vector3 thePlus3Pos = theGlove.position + (UnityEngine.Camera.main.transform.position - theGlove.position).normalized * FX_PLUS_OFFSET;
		FxPlus3.transform.position = thePlus3Pos;
		FxPlus3.Emit(1);
		
		nPunchePts += 3;
		Stats.Instance.nCurrentMiniPunchCount = nPunchePts;
		
		Cam.DoShake(0.2f, 0.5f);

		Sound.PlayOneShot(Sound.eSoundID.eKnockoutPunch);
		
		yield return new WaitForSeconds(0.4f);

		mPlayer.AnimController.SetSpeed(theAnimString1, 1.0f);
		
		yield return new WaitForSeconds(0.2f);

		mPlayer.AnimController.CrossFade("Idle");
		
		bInteractOn = false;
	}
	
	/// <summary>
	/// Formats the speed to two decimals, so 3.14159 shows as "3.14 mi/hr".
	/// </summary>
	void UpdateGui()
	{
		GuiListener.Instance.SpeedChange(string.Format("{0:0.00}", fInputSpeed) + " mi/hr");
		GuiListener.Instance.PunchChange(nPunchePts.ToString());
		UpdateStarCount(nPunchePts);
	}

	/// <summary>
	/// Inputs of 900 or more give 2.0, inputs from 300 up to 900 give 1.5, and anything lower gives
	/// 1.0; for example, 450 gives 1.5.
	/// </summary>
	float GetAnimSpeed(float inPower)
	{
		if(inPower >= PUNCH_POWER_3PT)
		{
			return ANIM_SPEED_FAST;
		}
		else if(inPower >= PUNCH_POWER_2PT)
		{
			return ANIM_SPEED_NORM;
		}
		
		return ANIM_SPEED_SLOW;
	}
	
	/// <summary>
	/// Scene-specific hit sound; a level outside the three cases plays nothing.
	/// </summary>
	void PlayBagHitSound()
	{
		switch(LevelEnum)
		{
		case eLevel.WareHouse: Sound.PlayOneShot(Sound.eSoundID.ePunchingBagBag); break;
		case eLevel.IceHouse: Sound.PlayOneShot(Sound.eSoundID.ePunchingBagMeat); break;
		case eLevel.Docks: Sound.PlayOneShot(Sound.eSoundID.ePunchingBagShark); break; 
		}
	}
	
	/// <summary>
	/// Tweens position and rotation to the given transform over one second.
	/// </summary>
	void ChangeCam(Transform inCamTransform)
	{
		Cam.DoMoveTo(inCamTransform.position, 1.0f, iTween.EaseType.easeInOutSine);
		Cam.DoRotateTo(inCamTransform.rotation.eulerAngles, 1.0f, iTween.EaseType.easeInOutSine);
	}
	
	/// <summary>
	/// A positive offset moves the emit point toward the main camera. Zero or a negative offset
	/// emits exactly at the transform.
	/// </summary>
	void ParticleEmit(ParticleSystem inSystem, Transform inTransform, float inCameraOffset)
	{
		Vector3 vNormToCam;
		Vector3 vPos = inTransform.position;

		if(inCameraOffset > 0.0f)
		{
			vNormToCam = (UnityEngine.Camera.main.transform.position - inTransform.position).normalized;
			vPos += vNormToCam * inCameraOffset;
		}
		
		inSystem.transform.position = vPos;
		inSystem.Emit(1);
	}

	/// <summary>
	/// Acts only in Normal state. It pauses every particle system and sleeps every rigidbody in the
	/// scene, not just this game's. Setting bPaused stops Update's normal branch and HitButton.
	/// </summary>
	public void Pause()
	{
		if(State == eState.Normal)
		{
			PauseCutscene.Play(true);

			mAnimSpeeds.Clear();

			foreach(AnimationState anim in Player.animation)
			{
				mAnimSpeeds.Add( anim.speed );
				anim.speed = 0.0f;
		    }

			ParticleSystem[] particleArray = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];
			for (int i = 0; i < particleArray.Length; i++)
			{
				particleArray[i].Pause();
			}

			Rigidbody[] rigidBodyArray = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
			for (int i = 0; i < rigidBodyArray.Length; i++)
			{
				rigidBodyArray[i].Sleep();
			} 

			if(mRythmGame)
				mRythmGame.SetPaused(true);

			bPaused = true;
		}
	}

	/// <summary>
	/// Restores speeds by position, so the boxer's animation states must enumerate in the same
	/// order as during Pause. States past the saved count keep their current speed.
	/// </summary>
	public void UnPause()
	{
		if(State == eState.Normal)
		{
			Cam.StopCuts(false);
			Cam.GotoCam(sLastCam, 0f, iTween.EaseType.easeInOutSine);
			
			int nAnimIndex=0;
			foreach(AnimationState anim in Player.animation)
			{
				if(nAnimIndex < mAnimSpeeds.Count)
				{
					anim.speed = mAnimSpeeds[nAnimIndex];
					nAnimIndex++;
				}
			}
		    
			ParticleSystem[] particleArray = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];
			for (int i = 0; i < particleArray.Length; i++)
			{
				particleArray[i].Play();
			}	   
			
			Rigidbody[] rigidBodyArray = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
			for (int i = 0; i < rigidBodyArray.Length; i++)
			{
				rigidBodyArray[i].WakeUp();
			}

			if(mRythmGame)
				mRythmGame.SetPaused(false);

			bPaused = false;
		}
	}

	/// <summary>
	/// Plays the star sound and records the fill level for the punch star.
	/// </summary>
	public override void GameAwardStar(int nStarFillLevel)
	{
		Sound.PlayOneShot(Sound.eSoundID.eStar);
	    Stats.Instance.SetStarLevel(eStar.Punch, nStarFillLevel);
	}
	
	/// <summary>
	/// Enters Normal state, resets the punch star and closes the cutscene GUI. The rhythm game is
	/// parented under GuiManager at local z 10 and reports to this object. It starts at tier 0 with
	/// a device and tier 1 without one, with a streak of zero.
	/// </summary>
	public override void GameStart()
	{
		State = eState.Normal;
        Stats.Instance.SetStarLevel(eStar.Punch, 0);
		LevelManager.Event_UnPauseGame();
		GuiListener.Instance.EndCutSceneGUI();
		
		GameObject mGuiManager = GameObject.Find("GuiManager");
		if(mGuiManager)
		{
	        GameObject mRythmGameGO = (GameObject)(GameObject.Instantiate(Resources.Load("Prefabs/Minigame/RythmGame")));
			mRythmGameGO.transform.parent = mGuiManager.transform;
			mRythmGameGO.transform.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
	        mRythmGame = mRythmGameGO.GetComponent<RythmGame>();
			mRythmGame.SetMsgReceiver(this.transform);
			mRythmGame.SetNoteDelays(NOTE_DELAYS);
		}

		Debug.Log("Kick off tier");
        if (DeviceManager.Instance.IsConnected())
        {
            mRythmGame.SetTier(RythmGame.eTier.eTier0);
        }
        else
        {
            mRythmGame.SetTier(RythmGame.eTier.eTier1);
        }
	    mRythmGame.SetTierStreak(0);
	}

	/// <summary>
	/// Without a device, fSpeed follows the rhythm tier. Tier 1 sets N, which falls in
	/// UpdateSpeed's lowest band with alpha 1, so the camera sits at Cams 1. Tier 2 sets F, which
	/// falls in the middle band with alpha (F-N)/N.
	/// </summary>
	void UpdateTierSpeed()
	{
		if( DeviceManager.Instance.IsConnected() == false )
        {
            RythmGame.eTier theCurTier = mRythmGame.GetCurTier();
			switch(theCurTier)
			{
			case RythmGame.eTier.eTier0: fSpeed = 0.0f; break;
            case RythmGame.eTier.eTier1: fSpeed = ACCEL_SPEED_NORM; break;
            case RythmGame.eTier.eTier2: fSpeed = ACCEL_SPEED_FAST; break;
            case RythmGame.eTier.eTier3: fSpeed = 1f; break;
			}
		}
	}

	/// <summary>
	/// Only sets the flag; the handlers are added on the next Update.
	/// </summary>
	public static void RegisterEvents()
	{
		bRegisterEvents = true;
	}
};

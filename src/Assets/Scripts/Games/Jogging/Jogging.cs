/*
 * Runs a treadmill jogging minigame in which a smoothed run speed drives distance, scrolling
 * treadmill textures, prop animations, the player's idle or jog clip, treadmill sound pitch and a
 * camera blended across four poses, while a spawned RythmGame accepts left and right button
 * punches at popped-up targets. Each frame in the Normal state, Update advances distance from the
 * smoothed speed, calls UpdateSpeed to ease that speed toward fSpeed, and then calls
 * UpdateTierSpeed, which sets fSpeed from the rhythm game's tier when no device is connected, so a
 * tier change shows one frame later. Prompt coroutines append target indices to nTargetsActive.
 * Punch coroutines snapshot and clear that list, then add distance for each target still within
 * POPUP_WINDOW. Pause and UnPause save and restore animation speeds through one flat list and must
 * run as a pair. Button handlers are hooked only when the static RegisterEvents is called after
 * Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Jogging : MiniGameBase, IGovernObjects
{		
	#region INSPECTOR			
	
	//Treadmill Player Speed Settings..
	const float			INPUT_SPEED_STOP		= 0.00f;
	const float			INPUT_SPEED_SLOW		= 2.00f;
	const float			INPUT_SPEED_NORMAL 		= 4.00f;
	const float			INPUT_SPEED_FAST		= 10.0f;	
	/// <summary>
	/// Equals 0.1 and has two uses: it is the speed below which a slowing run snaps to a stop, and
	/// it scales run speed into prop animation speed.
	/// </summary>
	const float			INPUT_SPEED_FAST_INV	= 1.0f / INPUT_SPEED_FAST;
	const float			ANIM_SPEED_STOP			= 1.00f;
	const float			ANIM_SPEED_SLOW			= 0.65f;
	const float			ANIM_SPEED_FAST			= 1.75f;	
	const float			ANIM_PROP_SPEED			= 2.00f;	
	
	public CutScene		PauseCutscene							= null;//Cutscene played whenever the player pauses
	public Renderer		Treadmill								= null;
	public Renderer		Backdrop								= null;
	public Renderer		BackRoller								= null;
    public Animation[]	Anims									= null;			
	
	public Transform[]	Cams									= null;
	public Transform	PosBnPopup								= null;
	public GameObject[]	Targets									= null;
	public Transform[]	PosFxHit								= null;
	
	public ParticleSystem	FxHit								= null;
	public ParticleSystem	FxRing								= null;
	public ParticleSystem	FxExplode							= null;	
	
	public ParticleEmitter	FxPlus								= null;
	
	public ParticleEmitter	FxRingHit							= null;
	#endregion
	
	#region REFERENCES	
	Player			mPlayer										= null;
	GameObject		Player										= null;//Player Character
	float 			fInputSpeed									= 0.0f;
	float			fStepTimer									= 0.0f;//Used to spawn our step fx from the emitter
	/// <summary>
	/// Grows by smoothed speed times the device factor each frame and by 1.0 for every punched
	/// target; it is shown rounded up and passed, times 0.01, to the star count.
	/// </summary>
	float			fDistanceTotal								= 0.0f;//# of miles ran	
	float			fPauseGen0Volume							= 1.0f;
	Transform		TransShadow									= null;//Shadow
	/// <summary>
	/// Stays -1 until UpdateSpeed first picks a clip, then is 0 for Idle and 1 for Jogging, so each
	/// cross-fade and sound change happens once per transition.
	/// </summary>
	int				nAnimState									= -1;	
	GameObject		ButtonPopup									= null;
	/// <summary>
	/// Next position in nTargetOrder to hand out; it wraps to 0 after the last entry, so targets
	/// are prompted round-robin.
	/// </summary>
	int				nTargetIter									= 0;
	/// <summary>
	/// Speeds saved by Pause: all player animation states first, then each non-null prop state, in
	/// enumeration order; UnPause reads them back in that same order.
	/// </summary>
	List<float>		mAnimSpeeds									= new List<float>();
	Vector2[]		mParallaxOffsets							= new Vector2[5];
	int[]			nTargetOrder								= new int[] { 0, 1, 2, 3 };
	List<int>		nTargetsActive								= new List<int>();
	/// <summary>
	/// One AnimationState per Anims entry, null where the entry has no Animation, so indices stay
	/// aligned with Anims.
	/// </summary>
	List<AnimationState>	mAnimStates								= new List<AnimationState>();
	/// <summary>
	/// Set by DoPromptNormal when the streak is 9; while true, either button is sent to the rhythm
	/// game as the Star button.
	/// </summary>
	bool			bPromptIsSpecial 							= false;
	string			sLastCam									= "CamStop";
	RythmGame		mRythmGame									= null;
	/// <summary>
	/// Index into DEVICE_SPEEDS taken from the equipment type, so that value must be 0 to 3.
	/// </summary>
	int				nDeviceID									= 0;
	const float		FX_PLUS_OFFSET								= 0.75f;
	Vector3			vStepEmitPos;
	/// <summary>
	/// Smoothed run speed that eases toward fSpeed; it drives distance, animation speeds and pitch,
	/// while the camera and step particles follow fSpeed directly.
	/// </summary>
	float			fCurrentTarget;
	
	float[]			NOTE_DELAYS									= new float[9]{2.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.2f, 2.5f};
	float[]			DEVICE_SPEEDS								= new float[4]{1.0f, 1.0f, 1.0f, 1.0f};
	
	const float		DIST_INC_PUNCH 								= 10.0f;
	const float		DIST_INC_SPECIAL							= 50.0f;				
	
	const float		POPUP_Y										= 1.9f;
	const float		POPUP_DIST									= 50.0f;
	
	Vector3			FX_PLUS_VEL									= new Vector3(0.0f, 0.25f, 0.0f);				
	const float		FX_PLUS_ENERGY								= 0.75f;
	const float		FX_PLUS_SIZE								= 0.15f;
	#endregion
	
	void OnEnable()
	{		
		if (DeviceManager.Instance.GetBGDevice() != null)
		{
			// Removing the handler before adding it keeps a re-enabled component from handling
			// each step twice.
			DeviceManager.Instance.GetBGDevice().EvtStep -= DoEvtStep;
			DeviceManager.Instance.GetBGDevice().EvtStep += DoEvtStep;
		}
		else
		{
			Debug.LogError(	"FITMAN IS NULL" );
		}
			
		GameObject oShadow = GameObject.Find( "ShadowTri(Clone)" );
		if ( oShadow )
		{
			GameObject.Destroy( oShadow );
		}	
		
		CheckStarPointsValueChecks = new float[]{0.2f, 0.3f, 0.5f};
	}
			
	void Start ()
	{	
		nDeviceID		= (int)Stats.Instance.EquipmentType;
		mPlayer			= CharacterModel.Instance.LoadPlayerPrefab(true, true);
		Player			= mPlayer.myBoxer;
				
		for ( int i = 0; i < Anims.Length; i++ )
		{
			// A null goes in first for every entry, so a missing Animation still holds its slot.
			mAnimStates.Add(null);
			if ( Anims[i] )
			{
				// Only the first state of each Animation is kept; its speed starts at 0 so the
				// prop stays still until UpdateSpeed sets it.
				foreach ( AnimationState s in Anims[i] )
				{ 
					mAnimStates[i]			= s;
					mAnimStates[i].speed	= 0.0f;
					break;
				}
			}					
		}
		
		for ( int i = 0; i < mAnimStates.Count; i++ )
		{
			if ( mAnimStates[i] )
			{
				// Staggers start times across 20 seconds so props don't move in step; with 4 props
				// the times are 0, 5, 10 and 15.
				mAnimStates[i].time = 20.0f * ((float)i / mAnimStates.Count);
			}
		}		
		
		for ( int i = 0; i < Targets.Length; i++ )
		{					
			Targets[i].SetActiveRecursively(false);
		}						
		
		// AddMixingTransform limits the jab clips to this spine joint and its children, so punches
		// play over the upper body without replacing the jog.
		Transform bone = Player.transform.FindChild( "_:Player_Character_Rig/_:Root_jnt/_:Spine_jnt" );
		
		mPlayer.myBoxer.animation["JabHighLeft"].AddMixingTransform(bone);			
		mPlayer.myBoxer.animation["JabHighRight"].AddMixingTransform(bone);			
		mPlayer.myBoxer.animation["JabLowLeft"].AddMixingTransform(bone);				
		mPlayer.myBoxer.animation["JabLowRight"].AddMixingTransform(bone);				
		mPlayer.myBoxer.animation["Jogging"].layer = 0;
				
		DeviceManager.Init();				
				
		// Clears any request made before Start; RegisterEvents must be called after this for the
		// button handlers to be hooked.
		bRegisterEvents = false;
		
		GameObject oJoggingGame = GameObject.Find("JogGame");
		if ( oJoggingGame != null )
		{
			// Step particles come from half a unit along negative x from the JogGame object;
			// without that object they fall back to the world origin.
			vStepEmitPos = oJoggingGame.transform.position;
			vStepEmitPos += new Vector3( -0.5f, 0.0f, 0.0f );
		}
		else
		{
			vStepEmitPos = Vector3.zero;
			Debug.LogError("Need a jog game object to get emit location");			
		}
		fStepTimer		= 0.0f;
	}
	
	static bool			bRegisterEvents				= false;	
	void Update ()
	{										
		// The flag is static, so the first instance to run Update after RegisterEvents subscribes
		// the handlers and clears it.
		if ( bRegisterEvents == true )
		{	
			GuiListener.Instance.evnt_LeftControllerButtonTop							+= HitButtonLeft;
			GuiListener.Instance.evnt_RightControllerButtonTop							+= HitButtonRight;
			bRegisterEvents = false;
		}
		
		if ( State == eState.Intro && GojiInput.GetAnyButtonDown() )		
		{
			GameStart();
		}
		else if ( !bPaused && State == eState.Normal )
		{
			// Distance per frame is smoothed speed times device factor times frame time; e.g.
			// speed 0.6 at 60 fps adds about 0.01.
			float fDist				= fCurrentTarget * DEVICE_SPEEDS[nDeviceID] * Time.deltaTime;
			fDistanceTotal			+= fDist;
			float fSpeedStepTimer	= fSpeed * DEVICE_SPEEDS[nDeviceID] * Time.deltaTime;
			
			//Handle particle emits for steps happening..			
			fStepTimer				+= fSpeedStepTimer;
			if ( fStepTimer >= 1.0f )
			{
				// Only one unit is removed per frame and the remainder carries over; at fSpeed 0.5
				// and 60 fps the timer gains about 0.0083 per frame and emits once every 2
				// seconds.
				fStepTimer--;
				if ( FxPlus != null )
				{
					Vector3 oEmitPos	= vStepEmitPos;				
					oEmitPos			+= ( Camera.main.transform.position - oEmitPos ).normalized * FX_PLUS_OFFSET;
					FxPlus.Emit(oEmitPos, FX_PLUS_VEL, FX_PLUS_SIZE, FX_PLUS_ENERGY, Color.white);									
				}
			}
			
			Stats.Instance.fCurrentMiniDistCount = fDistanceTotal;
			
			// Per unit of distance the treadmill texture moves -2, the backdrop +0.1 and the back
			// roller -0.1, so the near surface scrolls twenty times faster than the layers behind
			// it.
			mParallaxOffsets[0].x	-= fDist * 0.2f * DIST_INC_PUNCH;
			mParallaxOffsets[1].x	+= fDist * 0.01f * DIST_INC_PUNCH;
			mParallaxOffsets[2].x	-= fDist * 0.01f * DIST_INC_PUNCH;
			
			Treadmill.material.mainTextureOffset	= mParallaxOffsets[0];
			Backdrop.material.mainTextureOffset		= mParallaxOffsets[1];
			BackRoller.material.mainTextureOffset	= mParallaxOffsets[2];
			
			//Update Rythm Game...			
			if ( mRythmGame )
			{
				mRythmGame.SetSpeed(fCurrentTarget);	
			}		
							
			// UpdateTierSpeed runs last, so an fSpeed it sets is first used by the next frame's
			// distance and smoothing.
			UpdateGui();				
			UpdateDeviceInput();
            UpdateSpeed();						
			UpdateTierSpeed();
		}
				
		// Runs even while paused, as long as the state is Normal and a device is connected.
		if ( State == eState.Normal && DeviceManager.Instance.IsConnected() )
		{
            GojiInput.Instance.GetAccelerometerData();
		}
		
		mPlayer.AnimController.Update();
	}
	
	void UpdateGui ()
	{										
		GuiListener.Instance.SpeedChange(System.String.Format("{0:0.00}", fInputSpeed) + " mi/hr");
		// Distance is shown rounded up, so 0.01 displays as 1.
		GuiListener.Instance.DistanceChange(Mathf.CeilToInt(fDistanceTotal).ToString());
		
		UpdateStarCount(fDistanceTotal * 0.01f);
	}
	
	void UpdateSpeed ()
	{		             						
		// Exponential ease: each frame closes Time.deltaTime * 4 of the gap, about 6.7% at 60 fps,
		// so the value only approaches fSpeed and never reaches 0 on its own.
		fCurrentTarget = Mathf.Lerp(fCurrentTarget, fSpeed, Time.deltaTime * 4.0f);
		// When slowing below 0.1 the speed is forced to 0, which lets the Idle branch run; e.g.
		// easing from 0.12 toward 0 gives 0.112 and keeps falling until it drops under 0.1 and
		// snaps.
		if ( fCurrentTarget <= INPUT_SPEED_FAST_INV && fSpeed < fCurrentTarget && fCurrentTarget < INPUT_SPEED_FAST_INV)
		{
			fCurrentTarget = 0.0f;
		}
		
		//Set Player Animation /Effects based on current speed		
		if ( fCurrentTarget == 0.0f )
		{
			if ( Player )
			{
				// nAnimState guards the cross-fade and the channel mute so they happen once when
				// the run stops, not every frame.
				if ( nAnimState != 0)
				{
					mPlayer.AnimController.CrossFade("Idle");
					nAnimState = 0;
					
					Sound.UpdateChannelVolume(Sound.eChannels.eGen0, 0.0f);
				}			
				Player.animation["Idle"].speed = ANIM_SPEED_STOP;
				
				for ( int i = 0; i < mAnimStates.Count; i++ )
				{
					if ( mAnimStates[i] )
					{
						// With speed at 0 this sets every prop to 0, stopping it.
						mAnimStates[i].speed = ANIM_PROP_SPEED * (fCurrentTarget * INPUT_SPEED_FAST_INV);
					}
				}
			}				
		}
		else
		{
			if ( Player )
			{
				// Entering the jog state restores channel volume and starts the looping treadmill
				// sound once.
				if ( nAnimState != 1)
				{
					mPlayer.AnimController.CrossFade("Jogging");
					nAnimState = 1;
					
					Sound.UpdateChannelVolume(Sound.eChannels.eGen0, 1.0f);					
					Sound.PlaySound(Sound.eSoundID.eTreadmill, true, Sound.eChannels.eGen0);
				}							
				// Jog clip speed is 1.75 times run speed; at speed 1 the props run at 2 * 1 * 0.1
				// = 0.2.
				Player.animation["Jogging"].speed = fCurrentTarget * ANIM_SPEED_FAST;
				
				for ( int i = 0; i < mAnimStates.Count; i++ )
				{
					if ( mAnimStates[i] )
					{
						mAnimStates[i].speed = ANIM_PROP_SPEED * (fCurrentTarget * INPUT_SPEED_FAST_INV);
					}
				}
			}
			if ( Sound.TheSounds.ContainsKey( Sound.eSoundID.eTreadmill ) )
			{
				// Pitch rises linearly from 0.1; speed 0.5 gives 1.1.
				Sound.UpdateChannelPitch(Sound.eChannels.eGen0, 0.1f + (2.0f * fCurrentTarget));
			}
		}
		
		float fPercent	= 0.0f;
		Transform	mTransCamA	= null;
		Transform	mTransCamB	= null;
		
		// fSpeed selects a pair of neighbouring camera poses, so Cams needs at least four, and
		// fPercent says how far between them; e.g. 0.2 above the upper threshold gives 0.6 toward
		// Cams[3].
		if ( fSpeed > ACCEL_SPEED_FAST )
		{
			mTransCamA	= Cams[2];
			mTransCamB	= Cams[3];	
			fPercent	= (fSpeed - ACCEL_SPEED_FAST) * 3.0f;			
		}
		else
		if ( fSpeed > ACCEL_SPEED_NORM )
		{
			mTransCamA	= Cams[1];
			mTransCamB	= Cams[2];
			fPercent	= (fSpeed - ACCEL_SPEED_NORM) * 3.0f;
		}
		else
		{
			mTransCamA	= Cams[0];
			mTransCamB	= Cams[1];
			fPercent	= (fSpeed) * 3.0f;
		}
		
		// Vector3.Lerp and Quaternion.Slerp clamp t to 0..1, so any speed a third of a unit or
		// more past a threshold sits fully on the second pose.
		Vector3		vPosNext	= Vector3.Lerp(mTransCamA.position, mTransCamB.position, fPercent);
		Quaternion	qRotNext	= Quaternion.Slerp(mTransCamA.rotation, mTransCamB.rotation, fPercent);		
		
		// fPercent is reused as a per-frame fraction, so the live camera eases toward the blended
		// pose instead of jumping.
		fPercent				= Time.deltaTime * 1.0f;
		
		GameObject go = Cam.GetCameraGO ();
		Cam.Do(Vector3.Lerp(go.transform.position, vPosNext, fPercent), Quaternion.Slerp(go.transform.rotation, qRotNext, fPercent));		
	}

	void DoEvtStep(float magnitude)
	{		
		// Counts hardware step events; these don't change distance, which comes from speed.
		Stats.Instance.nStepsTotalMiniTreadmill++;
		Debug.Log("Step: " + Stats.Instance.nStepsTotalMiniTreadmill);
	}
		
	void HitButtonLeft()
	{
		// HitButton takes -1 for left and 1 for right.
		HitButton(-1);		
	}
	
	void HitButtonRight()
	{
		HitButton(1);		
	}
	
	void HitButton ( int inSide )
	{		
		// Either button also starts the game from the intro.
		if(State == eState.Intro)
		{
			GameStart();
		}		
		else
		if ( !bPaused && State == eState.Normal && mRythmGame )			
		{	
			// During a special prompt either side counts as the Star button, and only
			// DoPunchSpecial runs.
			if ( bPromptIsSpecial )
			{
				// A punch coroutine starts only when the rhythm game accepts the press.
				if ( mRythmGame.ButtonDown(RythmGame.eButton.Star) )
				{
					StartCoroutine(DoPunchSpecial());
				}
			}
			else
			{
				if ( inSide == -1 )
				{
					if ( mRythmGame.ButtonDown(RythmGame.eButton.Left) )				
					{					
						StartCoroutine(DoPunchLeft());
					}
				}
				else
				if (  inSide == 1 )
				{
					if ( mRythmGame.ButtonDown(RythmGame.eButton.Right) )				
					{					
						StartCoroutine(DoPunchRight());
					}
				}			
			}
		}
	}
	
	void PromptInputNormal()
	{		
		StartCoroutine(DoPromptNormal(false));		
	}
	
	void PromptInputSpecial()
	{
		StartCoroutine( DoPromptNormal(true) );
	}		
	
	void ClearNotes()
	{
		nTargetsActive.Clear();
	}
	
	IEnumerator DoPromptNormal ( bool inIsSpecial )
	{
		// Reset first, so any prompt whose streak isn't 9 ends a special prompt.
		bPromptIsSpecial	= false;
		int nStreak = mRythmGame.GetStreak();
		int nCombo = 1;
		
		// Streak sets how many targets pop: 4-6 gives 2, 7-8 gives 3, 9 gives 4 and makes the
		// prompt special, and any other value gives 1.
		switch( nStreak )
		{						
		case 4:
		case 5:
		case 6:
			nCombo = 2;
			break;
		case 7:
		case 8:
			nCombo = 3;
			break;
		case 9:
			nCombo	= 4;
			bPromptIsSpecial	= true;
			break;
		}
		
		while ( nCombo > 0 )
		{
			nCombo--;
			
			// Targets are appended without clearing, so ones not yet punched stay active; e.g.
			// with nTargetIter at 3 and combo 2 the targets are 3 then 0, and the iterator ends at
			// 1.
			nTargetsActive.Add(nTargetOrder[nTargetIter]);
			
			nTargetIter++;
			if ( nTargetIter >= nTargetOrder.Length)
			{
				nTargetIter = 0;
			}		
		}	
	
		// Iterating a copy lets a punch coroutine clear nTargetsActive during the 0.25 s waits
		// without disturbing this loop.
		List<int> oCopy = new List<int>(nTargetsActive);
			
		for ( int i = 0; i < oCopy.Count; i++ )
		{			
			int nTargetID = oCopy[i];							
				
			// Deactivating first makes a target that is already showing restart when it is
			// activated again.
			Targets[nTargetID].SetActiveRecursively(false);			
			Targets[nTargetID].SetActiveRecursively(true);
			
			Sound.PlayOneShot(Sound.eSoundID.eTredmillTargetActivate);
							
			yield return new WaitForSeconds(0.25f);
		}	
	}
	
	IEnumerator DoPunchLeft()
	{		
		// Snapshotting and clearing the shared list means targets prompted during this punch
		// sequence belong to the next press.
		List<int> oCopy				= new List<int>(nTargetsActive);
		nTargetsActive.Clear();	
		int nPunchCount				= 0;				
		while ( oCopy.Count > 0 )
		{	
			// Alternates clips per target, starting with the left jab.
			string sPunchString		= nPunchCount % 2 == 0 ? "JabLowLeft" : "JabLowRight";
			nPunchCount++;
			
			int nTargetID			= oCopy[0];
			oCopy.RemoveAt(0);							
			
			mPlayer.AnimController.Play(sPunchString, PlayMode.StopSameLayer);
			// Each jab starts 0.2 s into its clip at speed 1.5; after 0.25 s it fades out over 0.2
			// s, and then the hit is judged.
			mPlayer.AnimController.GetAnimComponent()[sPunchString].speed			= 1.5f;
			mPlayer.AnimController.GetAnimComponent()[sPunchString].time			= 0.2f;
						
			yield return new WaitForSeconds(0.25f);		
			mPlayer.AnimController.Blend(sPunchString, 0.0f, 0.2f);
			
			// Targets 0 and 1 use the top popup clip, and 2 and 3 the bottom one.
			string sAnimString	= nTargetID < 2 ? "TargetTop" : "TargetBottom";			
			// A hit counts only while the target's clip is at or before POPUP_WINDOW; an earlier
			// clip is moved forward to that time, and each hit adds 1.0 to distance.
			if ( Targets[nTargetID].animation[sAnimString].time <= POPUP_WINDOW )
			{
				if ( Targets[nTargetID].animation[sAnimString].time < POPUP_WINDOW ) 
				{
					Targets[nTargetID].animation[sAnimString].time	= POPUP_WINDOW;
				}
				
				Vector3 oEmitPos = PosFxHit[nTargetID].position;
				EmitHitFX( oEmitPos );
				
				oEmitPos += ( Camera.main.transform.position - oEmitPos ).normalized * FX_PLUS_OFFSET;
				FxPlus.Emit( oEmitPos, FX_PLUS_VEL, FX_PLUS_SIZE, FX_PLUS_ENERGY, Color.white);
				
				fDistanceTotal+=1.0f;		
				
				Sound.PlayOneShot( Sound.eSoundID.ePunch_Medium );
				Sound.PlayOneShot( Sound.eSoundID.eTredmillTargetHit );
			}						
		}
	
		yield return new WaitForSeconds(1.0f);
	}
	
	IEnumerator DoPunchRight()
	{		
		List<int> oCopy				= new List<int>(nTargetsActive);
		nTargetsActive.Clear();
		int nPunchCount				= 0;		
		while ( oCopy.Count > 0 )
		{		
			// Same sequence as DoPunchLeft, except the first jab is the right one.
			string sPunchString		= nPunchCount % 2 == 0 ? "JabLowRight" : "JabLowLeft";
			nPunchCount++;		
		
			int nTargetID			= oCopy[0];
			oCopy.RemoveAt(0);
			
			mPlayer.AnimController.Play(sPunchString, PlayMode.StopSameLayer);
			mPlayer.AnimController.GetAnimComponent()[sPunchString].speed			= 1.5f;
			mPlayer.AnimController.GetAnimComponent()[sPunchString].time			= 0.2f;
			
			yield return new WaitForSeconds(0.25f);					
			mPlayer.AnimController.Blend(sPunchString, 0.0f, 0.2f);
						
			string sAnimString	= nTargetID < 2 ? "TargetTop" : "TargetBottom";			
			if ( Targets[nTargetID].animation[sAnimString].time <= POPUP_WINDOW )
			{
				if ( Targets[nTargetID].animation[sAnimString].time < POPUP_WINDOW ) 
				{
					Targets[nTargetID].animation[sAnimString].time	= POPUP_WINDOW;
				}
				
				Vector3 oEmitPos = PosFxHit[nTargetID].position;
				EmitHitFX( oEmitPos );
								
				oEmitPos += ( Camera.main.transform.position - oEmitPos ).normalized * FX_PLUS_OFFSET;
				FxPlus.Emit( oEmitPos, FX_PLUS_VEL, FX_PLUS_SIZE, FX_PLUS_ENERGY, Color.white);
				
				fDistanceTotal+=1.0f;	
				
				Sound.PlayOneShot( Sound.eSoundID.ePunch_Medium );
				Sound.PlayOneShot( Sound.eSoundID.eTredmillTargetHit );
			}						
		}
		
		yield return new WaitForSeconds(1.0f);
	}
	
	IEnumerator DoPunchSpecial()
	{
		List<int> oCopy				= new List<int>(nTargetsActive);
		nTargetsActive.Clear();
		int nPunchCount				= 0;	
		while ( oCopy.Count > 0 )
		{
			// Scores the queued targets the same way as DoPunchRight, then plays the finisher
			// below.
			string sPunchString		= nPunchCount % 2 == 0 ? "JabLowRight" : "JabLowLeft";
			nPunchCount++;
			
			int nTargetID			= oCopy[0];
			oCopy.RemoveAt(0);
			
			mPlayer.AnimController.Play(sPunchString, PlayMode.StopSameLayer);
			mPlayer.AnimController.GetAnimComponent()[sPunchString].speed			= 1.5f;
			mPlayer.AnimController.GetAnimComponent()[sPunchString].time			= 0.2f;
			
			yield return new WaitForSeconds(0.25f);					
			mPlayer.AnimController.Blend(sPunchString, 0.0f, 0.2f);
			
			
			string sAnimString	= nTargetID < 2 ? "TargetTop" : "TargetBottom";			
			if ( Targets[nTargetID].animation[sAnimString].time <= POPUP_WINDOW )
			{
				if ( Targets[nTargetID].animation[sAnimString].time < POPUP_WINDOW ) 
				{
					Targets[nTargetID].animation[sAnimString].time	= POPUP_WINDOW;
				}
				
				Vector3 oEmitPos = PosFxHit[nTargetID].position;
				EmitHitFX( oEmitPos );
							
				oEmitPos += ( Camera.main.transform.position - oEmitPos ).normalized * FX_PLUS_OFFSET;
				FxPlus.Emit( oEmitPos, FX_PLUS_VEL, FX_PLUS_SIZE, FX_PLUS_ENERGY, Color.white);
				
				fDistanceTotal+=1.0f;	
				
				Sound.PlayOneShot( Sound.eSoundID.ePunch_Medium );
				Sound.PlayOneShot( Sound.eSoundID.eTredmillTargetHit );
			}						
		}			
		
		// After the queued targets, all four targets are re-shown 0.1 s apart before the charged
		// punch, so Targets needs at least four entries.
		yield return new WaitForSeconds(0.1f);
		//Play Ground Hit 1
		Targets[0].SetActiveRecursively(false);			
		Targets[0].SetActiveRecursively(true);
		Sound.PlayOneShot( Sound.eSoundID.eTredmillTargetActivate );
		
		yield return new WaitForSeconds(0.1f);
		//Play Ground Hit 2
		Targets[1].SetActiveRecursively(false);			
		Targets[1].SetActiveRecursively(true);
		Sound.PlayOneShot( Sound.eSoundID.eTredmillTargetActivate );
		
		yield return new WaitForSeconds(0.1f);
		//Play Ground Hit 3
		Targets[2].SetActiveRecursively(false);			
		Targets[2].SetActiveRecursively(true);
		Sound.PlayOneShot( Sound.eSoundID.eTredmillTargetActivate );
		
		yield return new WaitForSeconds(0.1f);
		//Play Ground Hit 4
		Targets[3].SetActiveRecursively(false);		
		Targets[3].SetActiveRecursively(true);
		Sound.PlayOneShot( Sound.eSoundID.eTredmillTargetActivate );
		
		yield return new WaitForSeconds(0.2f);
		
		// The charged punch plays at half speed with the charge effect; after 0.5 s it freezes 0.6
		// s into the clip while the targets vanish, the explosion plays and the camera shakes.
		mPlayer.AnimController.Play("JabLowRight", PlayMode.StopSameLayer);	
		mPlayer.AnimController.GetAnimComponent()["JabLowRight"].speed	= 0.5f;
		Fx.PlayGroup(Fx.eGroup.PunchCharge, new Fx.FxInfo( mPlayer, mPlayer.myAnimEvents, Fx.eSideFilter.Right ));
		yield return new WaitForSeconds(0.5f);
		
		mPlayer.AnimController.GetAnimComponent()["JabLowRight"].time	= 0.6f;
		mPlayer.AnimController.GetAnimComponent()["JabLowRight"].speed	= 0.0f;				
		
		// The finisher clears all four targets but adds nothing to distance beyond the hits scored
		// above.
		for ( int i = 0; i < 4; i++ )
		{
			Targets[i].SetActiveRecursively(false);			
		}
		
		if ( FxExplode != null )
		{
			FxExplode.Play(true);
		}
		
		Cam.DoShake(0.1f, 0.25f);
		
		Sound.PlayOneShot( Sound.eSoundID.ePunch_Medium );
		Sound.PlayOneShot( Sound.eSoundID.eTredmillTargetHit );
		
		yield return new WaitForSeconds(0.5f);		
		// After another 0.5 s the frozen jab resumes at speed 1.5 and fades out over 0.3 s.
		mPlayer.AnimController.GetAnimComponent()["JabLowRight"].speed				= 1.5f;
		mPlayer.AnimController.Blend("JabLowRight", 0.0f, 0.3f);
	}
	
	private void EmitHitFX( Vector3 vLoc )
	{
		// Places the ring emitter at the hit and turns it so its local up axis points at the
		// camera: LookAt aims forward at the camera, and a 90 degree turn about local x moves that
		// direction onto up.
		FxRingHit.transform.position = vLoc;
		FxRingHit.transform.LookAt(Camera.mainCamera.transform);
		FxRingHit.transform.Rotate(Vector3.right, 90.0f);
		FxRingHit.Emit();
	}
	
	public void Pause()
	{
		// Pausing does anything only in Normal.
		if ( State == eState.Normal )
		{
			PauseCutscene.Play(true);			
			if ( Player )
			{
				// Player states are saved first and prop states after, in enumeration order;
				// UnPause relies on that order.
				mAnimSpeeds.Clear();
				foreach ( AnimationState s in Player.animation )
				{
					mAnimSpeeds.Add(s.speed);
					s.speed = 0.0f;
				}
				foreach ( AnimationState s in  mAnimStates )
				{
					if ( s )
					{
						mAnimSpeeds.Add(s.speed);
						s.speed = 0.0f;
					}
				}
				
				// The current channel volume is kept so UnPause can restore it.
				fPauseGen0Volume = Sound.GetChannelVolume(Sound.eChannels.eGen0);
				Sound.UpdateChannelVolume(Sound.eChannels.eGen0, 0.0f);
			}
			
			if ( mRythmGame )
			{
				mRythmGame.SetPaused(true);	
			}
			
			bPaused = true;
		}
	}

	public void UnPause()
	{
		if ( State == eState.Normal )
		{
			Cam.StopCuts(false);
			// Returns to the camera named by sLastCam, which starts as CamStop.
			Cam.GotoCam(sLastCam, 0.0f, iTween.EaseType.easeInOutSine);			
			
			// A single index walks the saved list across both loops, matching the order in which
			// Pause wrote it.
			int i = 0;
			
			foreach ( AnimationState s in Player.animation )
			{
				if ( i < mAnimSpeeds.Count )
				{
					s.speed = mAnimSpeeds[i];
					i++;
				}
			}
			foreach ( AnimationState s in  mAnimStates )
			{
				if ( s && i < mAnimSpeeds.Count )
				{
					s.speed = mAnimSpeeds[i];
					i++;
				}
			}
			
			// While idle the channel stays muted, as UpdateSpeed left it; otherwise the volume
			// saved at pause comes back.
			if ( nAnimState != 0 )
			{
				Sound.UpdateChannelVolume(Sound.eChannels.eGen0, fPauseGen0Volume);
			}
			
			
			if ( mRythmGame )
			{
				mRythmGame.SetPaused(false);	
			}
			
			bPaused = false;
		}
	}
	
	public override void GameAwardStar(int nStarFillLevel)
	{		
		Sound.PlayOneShot(Sound.eSoundID.eStar);		
		// Stars are recorded under the Recovery slot.
		Stats.Instance.SetStarLevel(eStar.Recovery, nStarFillLevel);		
	}
	
	public override void GameStart()
	{
		// Setting Normal first also stops Update and HitButton from calling GameStart again.
		State = eState.Normal;
		
		//Refresh Star level
		Stats.Instance.SetStarLevel(eStar.Recovery, 0);		
		
		//Enable Controls again
		LevelManager.Event_UnPauseGame();
		
		//Destroy our camera cutscene panels, and release anim event if any
		GuiListener.Instance.EndCutSceneGUI();
		
		GameObject oGuiManager = GameObject.Find("GuiManager");
		if ( oGuiManager)
		{
			// Spawns the rhythm game under GuiManager at local depth 10 and passes this transform
			// to it as its message receiver.
			GameObject oRythmGame	= (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Minigame/RythmGame"));	
			oRythmGame.transform.parent			= oGuiManager.transform;
			oRythmGame.transform.localPosition	= new Vector3(0.0f, 0.0f, 10.0f);
			
			mRythmGame							= oRythmGame.GetComponent<RythmGame>();
			
			mRythmGame.SetMsgReceiver(transform);
			mRythmGame.SetPromptBuffer(0.1f);
			mRythmGame.SetNoteDelays(NOTE_DELAYS);
		}
		
		Debug.Log("Kick off tier");	
		// The rhythm game starts at tier 0 with a device connected and at tier 1 without one;
		// without a device the tier then sets fSpeed in UpdateTierSpeed.
		if ( DeviceManager.Instance.IsConnected() )
		{
			mRythmGame.SetTier(RythmGame.eTier.eTier0);
		}
		else
		{
			mRythmGame.SetTier(RythmGame.eTier.eTier1);
		}
		mRythmGame.SetTierStreak(0);
	}
			
	void UpdateTierSpeed()
	{
		// Only without a device does the tier decide fSpeed; with one connected this method
		// changes nothing.
		if ( !DeviceManager.Instance.IsConnected() )
		{
			RythmGame.eTier eCurTier = mRythmGame.GetCurTier();
			
			// Holding 0 forces speed 0 for each frame it is held, skipping the tier mapping.
			if ( Input.GetKey(KeyCode.Alpha0) )
			{
				Debug.Log("TRUE");
				fSpeed = 0.0f;
				return;
			}	
			
			// Tier maps to speed: tier 0 stops, tier 1 uses the normal threshold, tier 2 the fast
			// one, and tier 3 gives 1.0.
			switch ( eCurTier )
			{
                case RythmGame.eTier.eTier0: fSpeed = 0.0f; break;
                case RythmGame.eTier.eTier1: fSpeed = ACCEL_SPEED_NORM; break;
                case RythmGame.eTier.eTier2: fSpeed = ACCEL_SPEED_FAST; break;
                case RythmGame.eTier.eTier3: fSpeed = 1.0f; break;
            }
		}
	}
	
	public static void RegisterEvents()
	{
		// Only raises the static flag; the hook-up happens in the next Update, and a call made
		// before Start is cleared by Start.
		bRegisterEvents = true;			
	}	
}

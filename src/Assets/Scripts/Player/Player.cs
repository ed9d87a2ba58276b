/*
 * The player-controlled boxer. At construction it sets up its meshes and builds four jab punches,
 * plus a special punch when that clip exists; after that it runs stamina, recovery, dodging,
 * punching and star powers. Input arrives through Punch, Dodge, DodgeQueue and the UseSpecial
 * methods, the opponent's attacks come in through RecieveAttack, and the player's own hits go out
 * through Attack to myOpponent. Punches and hits drain stamina, and reaching zero leads, through
 * ReturnControl, into a slow-idle recovery state. RecoveryCycle refills that stamina from an input
 * magnitude, or turns taps into health while knocked down. UpdateLoop runs the timed work: the
 * delayed counter punch, the recovery timeout and the stage-3 hand effects.
 */
using UnityEngine;
using InputMask = GojiInput.InputMask;

public class Player : Boxer
{
	/// <summary>
	/// Dodge clip names; Dodge also passes them to Cam.GotoCam as camera preset names.
	/// </summary>
	public const string DodgeLeft = "DodgeLeft";
	public const string DodgeRight = "DodgeRight";
	public const string DodgeBack = "DodgeBack";
	
	//heavy
	public const string HitHighLeftBig = "HitHighLeftBig";
	public const string HitHighRightBig = "HitHighRightBig";
	public const string HitLowLeftBig = "HitLowLeftBig";
	public const string HitLowRightBig = "HitLowRightBig";
	
	/// <summary>
	/// Idle clips swapped by SwitchIdles: Recovery switches to the slow one and EndRecoveryTime
	/// switches back.
	/// </summary>
	protected const string IDLE_NORM = "Idle";
	protected const string IDLE_SLOW = "IdleSlow";
	
	/// <summary>
	/// Used both as the degrees the combat pivot turns on a side dodge and, in Recovery, as the
	/// seconds before recovery times out.
	/// </summary>
	public const float DODGE_ROTATE = 15f;
	/// <summary>
	/// GetPowerMeterStage splits this into thirds: stamina up to 6.6 is stage 1, up to 13.2 is
	/// stage 2, and above that is stage 3.
	/// </summary>
	public const float MAX_STAM = 20f;
	private const float DODGE_STAM_BONUS = 0.5f;
	
	/// <summary>
	/// Recovery tuning: the at-rest value is subtracted from sqrMag before anything counts, and the
	/// recovery value scales the excess into stamina. For example, not connected with sqrMag 100
	/// gives (100-70)*0.0003 = 0.009 stamina per call.
	/// </summary>
	private const float MAGIC_RECOVERY_VAL = 0.0015f;
	private float MAGIC_AT_REST_VAL = 62f;
	private const float MAGIC_AT_REST_VAL_NONEXE = 70f;
	private const float MAGIC_RECOVERY_VAL_NONEXE = .0003f;
	/// <summary>
	/// Seconds after stamina hits zero during which the defending branch of RecoveryCycle does
	/// nothing for a player without a connected device.
	/// </summary>
	private const float EXHAUSTED_LOCKOUT_TIME = 5f;
	/// <summary>
	/// Which hand effect is showing: 0 none, 1 a star power armed or used, -1 the stage-3 effect
	/// from UpdateLoop.
	/// </summary>
	private int powerHandState = 0;
	
	/// <summary>
	/// Base of GetPowerDamage. UpdateLoop lowers it by 0.02 per update down to 1, and each unpaused
	/// RecoveryCycle call sets it back to 6.
	/// </summary>
	private float fPowerMeter			= 1;
	private float fPowerMeterMult		= 1;
	protected float fStamina			= MAX_STAM;
	
	/// <summary>
	/// Allows only one star-power activation at a time. It is cleared when a counter or attack is
	/// armed and set again after the special punch, after the counter cooldown, or on knockdown.
	/// </summary>
	private bool bCanUseStarpower		= true;	
	
	/// <summary>
	/// When set, lets the matching star power work whatever Stats reports.
	/// </summary>
	private eStar theTutorialStarOverride = eStar.None;
	
	/// <summary>
	/// Direction of the dodge in progress; Dodge accepts a new dodge only while this is None.
	/// </summary>
	public DodgeBitmask dodgeState	= DodgeBitmask.None;
	public AIBoxer myOpponent		= null;
	
	/// <summary>
	/// The punch started most recently. Each Create method also assigns it, so Dodge, Punch and
	/// RecieveAttack always have a punch to read.
	/// </summary>
	private PlayerPunch currentPunch; 
	private float fRecoveryEndTime = 0;
	private float fLockoutEndTime = 0;
	protected float fStaminaRegenRate;
	
	private PlayerPunch LeftHigh = null;
	private PlayerPunch RightHigh = null;
	private PlayerPunch LeftLow = null;
	private PlayerPunch RightLow = null;
	
	protected PlayerPunch SpecialPunch;
	
	private float fLerpColorProgress	= 0f;
	/// <summary>
	/// A timer with three states: 0 means idle, a positive value is the time the queued counter
	/// punch fires, and a negative value is the negated time when star power becomes usable again.
	/// </summary>
	private float fTimeToStartPunch		= 0f;
	private BlockBitmask thePunchDirection;
	
	private bool bShouldLerpColor	= false;
	
	private Color originalColor, targetColor, startColor ;	
	
	/// <summary>
	/// Counts Punch calls since the last accepted punch; an accepted punch resets it to 0.
	/// </summary>
	private int nPunchTries	= 0;
	
	private bool bHasParticleHands = false;
	/// <summary>
	/// The punches are created before ModifyClipSpeeds. The Mobile/Diffuse shader is then applied
	/// to the root renderer's shared material and to every child MeshRenderer whatever the flags
	/// are, so other objects that share those materials change too.
	/// </summary>
	public Player(GameObject inBoxer, bool bCombineMesh, bool bOpaque)
	{
		myBoxer				= inBoxer;
		
		InitEvents();
		CreateLeftHigh(1);
	    CreateRightHigh(1);
	    CreateLeftLow(1);
	    CreateRightLow(1);
		if (AnimController.HasClip(Special))
		{
			// The special aims high-right for 4 damage and cannot be interrupted by incoming hits.
			SpecialPunch = new PlayerPunch(this, Special, BlockBitmask.BlockUp | BlockBitmask.BlockRight, 4, Sound.eSoundID.eSpecialPlayerHit);
			SpecialPunch.bCanBeInterrupted = false;
		}
		
		ModifyClipSpeeds();
		
		CustomizeMesh.ActivateCurrentCharParts(inBoxer, CharacterModel.Instance.GetCharacterStructure());
		
				if (bOpaque)
		{
			SkinnedMeshRenderer[] theMeshes = myBoxer.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer mesh in theMeshes)
			{
				mesh.renderer.material.color = new Color(1.0f, 1.0f, 1.0f);
			}
		}
		
		if (bCombineMesh)
		{
			SkinnedMeshRenderer[] theMeshes = myBoxer.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer mesh in theMeshes)
			{
				// Copies the primary UVs into the second UV channel of each shared mesh before the
				// meshes are combined.
				mesh.sharedMesh.uv2 = mesh.sharedMesh.uv;
			}
		
			SkinnedMeshCombine.CombineThisSkinnedMeshes(ref inBoxer);
		}
		
		
		Debug.Log("Level: "+Application.loadedLevelName);
		
			Shader shader = Shader.Find ("Mobile/Diffuse");
			inBoxer.renderer.sharedMaterial.shader = shader;
			
			MeshRenderer[] theMeshRenderers = inBoxer.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer mesh in theMeshRenderers)
			{
				mesh.sharedMaterial.shader = shader;
			}
		
		
	}
	
	//Anim Layers Cannot be interrupted by play()
	protected override void CustomLayerAssign()
	{
        // The slow idle joins layer 0. Dodges sit on layer 4 and heavy hits on layer 6, so plays
        // on lower layers do not cut them off.
        base.CustomLayerAssign();
        AnimController.SetLayer(IDLE_SLOW, 0);
        
		AnimController.SetLayer(DodgeLeft, 4);
		AnimController.SetLayer(DodgeBack, 4);
		AnimController.SetLayer(DodgeRight, 4);
							
		AnimController.SetLayer(HitHighLeftBig, 6);
		AnimController.SetLayer(HitHighRightBig, 6);
		AnimController.SetLayer(HitLowLeftBig, 6);
		AnimController.SetLayer(HitLowRightBig, 6);
	}
	
	public override void Start ()
	{
		base.Start ();
		// Sends the starting stamina to the GUI; both values are truncated to int, as in every
		// StaminaChange call here.
		GuiListener.Instance.StaminaChange((int)fStamina, (int)MAX_STAM, GetType());
	}
	
	/// <summary>
	/// Exact, case-sensitive match against a fixed set of mesh names; any other name returns false.
	/// </summary>
	public bool IsItAHairMesh(string sMeshName)
	{
		switch(sMeshName)
		{
		case "_:_:CurlyBob":
		case "_:_:PiggyTails":
		case "_:_:SideBun":
		case "_:_:Bowl":
		case "_:_:BroomStache":
		case "_:_:Flip":
		case "_:_:MuttonChop":
			return true;
		default:
			return false;
		}
	}
	
	//*******  Stamina  ********//
	public void ReduceStamina(float staminaReduction)
	{
		fStamina -= staminaReduction;
 		if (fStamina <= 0 && !bIsInRecovery)
		{
			bShouldGoToRecovery = true;
			fLockoutEndTime = THE_TIME + EXHAUSTED_LOCKOUT_TIME;
		}
		GuiListener.Instance.StaminaChange((int)fStamina, (int)MAX_STAM, GetType());
	}
	
	public float GetStaminia			{ get { return fStamina; } }
	
	public override void TryToGetUp()
	{
		base.TryToGetUp();
		// Replaces the whole state with exactly InRecovery|KnockedOut, the combination that
		// RecoveryCycle and Punch test for with == to spot knockdown recovery.
		BoxerControlState = BoxerState.InRecovery | BoxerState.KnockedOut;
	}
	
	/// <summary>
	/// Round 2 gives -10 and round 3 gives -25; any other round gives 0.
	/// </summary>
	protected float GetRoundMod()
	{
		float fRet = 0;
		switch(((BattleLevelManager)Game.Instance.GetLevelManager).nRoundNumber)
		{
		case 2:
			fRet = -10f;
			break;
		case 3:
			fRet = -25f;
			break;
		}
		return fRet;
	}
	
	/// <summary>
	/// Health cap while getting up. Example: round 2 after the first knockdown gives -10+80 = 70;
	/// any other knockdown count leaves only the round modifier.
	/// </summary>
	protected float GetMaxRecovery()
	{
		float fRet = GetRoundMod();
		switch(nKnockdowns)
		{
		case 1:
			fRet += 80;
			break;
		case 2:
			fRet += 60;
			break;
		}
		
		return fRet;
	}
	
	/// <summary>
	/// Health needed to stand back up. Example: round 3 after the second knockdown gives -25+30 =
	/// 5.
	/// </summary>
	protected float GetMinRecovery()
	{
		float fRet = GetRoundMod();
		switch(nKnockdowns)
		{
		case 1:
			fRet += 60;
			break;
		case 2:
			fRet += 30;
			break;
		}
		
		return fRet;
	}
	
	public float RestingValue()
	{
		return DeviceManager.Instance.IsConnected() ? MAGIC_AT_REST_VAL : MAGIC_AT_REST_VAL_NONEXE;
	}
	
	/// <summary>
	/// Three branches. A positive sqrMag above the threshold refills stamina while defending or in
	/// battle. During knockdown recovery, with bOverrideBT, a negative sqrMag is converted into
	/// health.
	/// </summary>
	public virtual void RecoveryCycle(float sqrMag, bool bOverrideBT)
	{
		if (!isPaused)
		{
			bool bIsExecuter = DeviceManager.Instance.IsConnected();
			
			float magic_value			= bIsExecuter ? MAGIC_AT_REST_VAL : MAGIC_AT_REST_VAL_NONEXE;
			float magic_speed			= bIsExecuter ? MAGIC_RECOVERY_VAL : MAGIC_RECOVERY_VAL_NONEXE;
			
			//DEFEND LOGIC
			//if defending and recovering stamina
			if (GetStateActive(BoxerState.InRecovery) && !GetStateActive(BoxerState.KnockedOut) && sqrMag > magic_value)
			{
				//if not executer, have lockout when all out of stam
				if(!bIsExecuter && fLockoutEndTime > THE_TIME)
					return;
				
				// Example, with a device connected: sqrMag 2062 gives (2062-62)*0.0015 = 3
				// stamina.
				sqrMag -= magic_value;
				sqrMag *= magic_speed;	//irl speed/sec
				fStamina += sqrMag;	//use sqr mag to imply speed
				
				// Recovery ends once stamina reaches MAX_STAM*(knockdowns+1)/3: about 6.67 with no
				// knockdowns, 13.33 after one and 20 after two. The MAX_STAM clamp comes only
				// after this check.
				if (fStamina >= MAX_STAM * ((nKnockdowns+1) / 3f) )
					EndRecoveryTime();
				
				if (fStamina >= MAX_STAM)
					fStamina = MAX_STAM;
			
				GuiListener.Instance.StaminaChange((int)fStamina, (int)MAX_STAM, GetType());
			}
			else if (bOverrideBT && BoxerControlState == (BoxerState.InRecovery | BoxerState.KnockedOut)) //KD RECOVERY
			{
				// Positive sqrMag changes nothing in this branch. Each unit of negative sqrMag
				// adds 1.5 health, so a high punch tap from Punch (-1) adds 1.5.
				bool bShouldShake = false;
				// Captured before health is added, so the get-up sequence fires only on the call
				// that crosses the minimum.
				bool bIsGettingUpFromDown	= fHealth < GetMinRecovery() ? true : false;
			
				if (sqrMag < 0)
				{
					fHealth += 1.5f * (-sqrMag);
					bShouldShake = true;
				}
				
				if (bShouldShake)
				{
					// Keeps health at or below the per-knockdown cap from GetMaxRecovery.
					fHealth = Mathf.Clamp(fHealth, 0, GetMaxRecovery());
					if (bIsGettingUpFromDown && fHealth >= GetMinRecovery())
					{
						TutorialManager.Instance.CurrentState.CompleteCorrectTutorial(InputMask.leftBut | InputMask.rightBut);
						//cancel queue
						ClearAnimQueue();
						// The queue is cleared first so that older queued clips cannot play before
						// the get-up; then Idle is queued to start when the get-up ends.
						AnimController.CrossFade(GetUp);
						AnimController.CrossFadeQueued(Idle, GetAnimTime(GetUp), FADE_LENGTH);
						
						// The 2-second camera move is delayed so that it ends together with the
						// get-up clip.
						Cam.GotoCam("Normal", 2.0f, iTween.EaseType.easeInOutSine, GetAnimTime(GetUp)-2.0f);
					}
					GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, GetType());
				}
			}
			else if (BoxerControlState != (BoxerState.InRecovery | BoxerState.KnockedOut)) //BATTLE RECOVERY
			{
				//if stamina bar tute, return so no recovery takes place
				if(TutorialManager.Instance.CurrentState.GetType() == typeof(TutorialStaminiaBar))
					return;
				
				// Skipped entirely during the stamina-bar tutorial. Filling stamina to the maximum
				// here also ends any active recovery.
				if (sqrMag > magic_value)
				{
					sqrMag -= magic_value;
					fStamina += sqrMag*magic_speed;			//use sqr mag to imply speed
					
					if (fStamina >= MAX_STAM)
					{
						fStamina = MAX_STAM;
						if(GetStateActive(BoxerState.InRecovery))
							EndRecoveryTime();
					}
					
					GuiListener.Instance.StaminaChange((int)fStamina, (int)MAX_STAM, GetType());
				}
			}
			
			// Runs on every unpaused call whatever branch was taken; the GUI is told the meter is
			// 6 out of 10.
			fPowerMeter = 6;
			GuiListener.Instance.PowerChange(fPowerMeter, 10, GetType());	
		}
	}
	
    public override void ReturnControl()
    {
		// Recovery is entered only when ReduceStamina has flagged it and the boxer is not knocked
		// out.
		base.ReturnControl();
		
		if(!GetStateActive(BoxerState.KnockedOut) && bShouldGoToRecovery)
			Recovery();
	}
	
	/// <summary>
	/// The timeout of DODGE_ROTATE seconds is set only if bIsInRecovery is still false at this
	/// point. Stamina starts again from exactly 0.
	/// </summary>
	protected void Recovery()
	{
		SwitchIdles(IDLE_SLOW);
		fControlReturnTime = 0;
		
		SetRecoveryEndTime(DODGE_ROTATE);
		bShouldGoToRecovery = false;
		TurnOn(BoxerState.InRecovery);
		
		fStamina = 0;
	}
	
	/// <summary>
	/// Reached from RecoveryCycle thresholds or from the UpdateLoop timeout. ReturnControl runs
	/// before fRecoveryEndTime is reset to 0.
	/// </summary>
	private void EndRecoveryTime()
	{
		SwitchIdles(IDLE_NORM);
		TurnOff(BoxerState.InRecovery);
		ReturnControl();	
		fRecoveryEndTime = 0;
		
		GuiListener.Instance.StaminaChange((int)fStamina, (int)MAX_STAM, GetType());
	}

    protected override void ModifyClipSpeeds()
    {
        // Small low hits reuse the big low-hit clips.
        HitLowLeftSmall = HitLowLeftBig;
        HitLowRightSmall = HitLowRightBig;

		AnimController.SetSpeed(DodgeLeft, 1.2f);
		AnimController.SetSpeed(DodgeBack, 0.65f);
		AnimController.SetSpeed(DodgeRight, 1.2f);
		
		AnimController.SetSpeed(JabHighLeft, 1.35f);
		AnimController.SetSpeed(JabHighRight, 1.35f);
		AnimController.SetSpeed(JabLowRight, 2.0f);
		AnimController.SetSpeed(JabLowLeft, 2.0f);
		
		AnimController.SetSpeed(StaggerHighLeft, 1.4f);
		AnimController.SetSpeed(StaggerHighRight, 1.4f);
		AnimController.SetSpeed(StaggerLowLeft, 1.4f);
		AnimController.SetSpeed(StaggerLowRight, 1.4f);
    }

    /// <summary>
    /// If knocked down, it only tries the recovery star, and only while in recovery. Because
    /// &amp;&amp; binds tighter than ||, the tutorial override arms the counter even when
    /// bCanUseStarpower is false.
    /// </summary>
    public void UseSpecialCounter()
	{
		if (InBitMask(BoxerControlState, BoxerState.KnockedOut))
		{
			if (InBitMask(BoxerControlState, BoxerState.InRecovery))
			{
				UseSpecialRecovery();
			}
			return;
		}
		
		if (bCanUseStarpower && Stats.Instance.GetStarValue(eStar.Retaliate) > 0 
			|| theTutorialStarOverride == eStar.Retaliate)
		{
			
			Fx.HideGroup(Fx.eGroup.PunchActivated);
			Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
			Fx.PlayGroup(Fx.eGroup.PunchActivated, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Right), Color.white);
			Fx.PlayGroup(Fx.eGroup.PunchActivatedLeft, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Left), Color.white);
			powerHandState = 1;
			
			Toggle(BoxerState.STARPOWER_COUNTER, true);
			bCanUseStarpower = false;
			
		}
		
	}
	
	/// <summary>
	/// With the recovery star or the override, the boxer stands up at once with GetMaxRecovery
	/// health. Otherwise the call counts as a -2 tap in RecoveryCycle, which adds 3 health.
	/// </summary>
	private void UseSpecialRecovery()
	{
		
				if (Stats.Instance.GetStarValue(eStar.Recovery) > 0 
			|| theTutorialStarOverride == eStar.Recovery)
		{
			Fx.HideGroup(Fx.eGroup.PunchActivated);
			Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
			Fx.PlayGroup(Fx.eGroup.PunchActivated, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Right), Color.white);
			Fx.PlayGroup(Fx.eGroup.PunchActivatedLeft, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Left), Color.white);
			powerHandState = 1;
			
			// Hides the hand effects when the get-up clip has finished.
			CoroutineMaster.RegisterCoroutine(TurnOffSpecialRecoveryFX, GetAnimTime(GetUp)); 
			
			Gui.SetGuiCamsEnabled(true);
			TurnOff(BoxerState.InRecovery);
			
			AnimController.CrossFade(GetUp);
			AnimController.CrossFadeQueued(Idle, GetAnimTime(GetUp), FADE_LENGTH);
			Cam.GotoCam("Normal", 2.0f, iTween.EaseType.easeInOutSine, GetAnimTime(GetUp)-2.0f);
				
			GuiListener.Instance.RevivedFromCountdown();
			
			fHealth = GetMaxRecovery();
			Sound.PlaySound(Sound.eSoundID.ePowerupRecovery);
			GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, GetType());
			UpdateStarValue(eStar.Recovery);
		}
		else
		{
			RecoveryCycle(-2.0f, true);
		}
	}
	
	private void TurnOffSpecialRecoveryFX()
	{
		Fx.HideGroup(Fx.eGroup.PunchActivated);
			Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
			Debug.Log("turning off recovery FX");
		powerHandState = 0;
	}
	
	/// <summary>
	/// Same gating as UseSpecialCounter. The armed STARPOWER_ATTACK turns the next accepted Punch
	/// into the special punch.
	/// </summary>
	public void UseSpecialAttack()
	{
		if (InBitMask(BoxerControlState, BoxerState.KnockedOut))
		{
			if (InBitMask(BoxerControlState, BoxerState.InRecovery))
				UseSpecialRecovery();
			return;
		}
		
		if (bCanUseStarpower && Stats.Instance.GetStarValue(eStar.Punch) > 0
			|| theTutorialStarOverride == eStar.Punch)
		{
			Fx.HideGroup(Fx.eGroup.PunchActivated);
			Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
			Fx.PlayGroup(Fx.eGroup.PunchActivated, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Right), Color.white);
			Fx.PlayGroup(Fx.eGroup.PunchActivatedLeft, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Left), Color.white);
			powerHandState = 1;
			
			Toggle(BoxerState.STARPOWER_ATTACK, true);
			bCanUseStarpower = false;
		}
	}
	
	public override void OpponentStartingAttack(BlockBitmask location) {}
	
	/// <summary>
	/// Works only while a counter is armed and no counter punch is pending. A left location dodges
	/// left and aims the punch high-left; anything else dodges right and aims high-right.
	/// UpdateLoop throws the punch 0.7 seconds later.
	/// </summary>
	public void DodgeQueue(BlockBitmask theLocation)
	{
		if( BoxerInControl && GetStateActive(BoxerState.STARPOWER_COUNTER) && fTimeToStartPunch == 0)
		{
			if (InBitMask(theLocation, BlockBitmask.BlockLeft))
			{
				Dodge(DodgeBitmask.DodgeLeft);
				thePunchDirection = BlockBitmask.BlockUp | BlockBitmask.BlockLeft;
			}
			else
			{
				Dodge(DodgeBitmask.DodgeRight);
				thePunchDirection = BlockBitmask.BlockUp | BlockBitmask.BlockRight;
			}
			TurnOff(BoxerState.InBlockDodge); 
			fTimeToStartPunch = THE_TIME + 0.7f;
		}
	}
	
	/// <summary>
	/// When several direction bits are set, Left wins over Right and Right over Back. The avoid
	/// window lasts as long as the clip, and control returns after the clip plus
	/// GetAvoidRecoveryTime.
	/// </summary>
	public void Dodge(DodgeBitmask direction)
	{
		if (BoxerInControl && !currentPunch.bInControl && !GetStateActive(BoxerState.Paused)
			&& dodgeState == DodgeBitmask.None) //only a single dodge
		{
			TurnOn(BoxerState.InBlockDodge);
			dodgeState = direction;
			
			string dodgeClip;
			if (InBitMask(dodgeState, DodgeBitmask.DodgeLeft))
				dodgeClip = DodgeLeft;
			else if (InBitMask(dodgeState, DodgeBitmask.DodgeRight))
				dodgeClip = DodgeRight;
			else
				dodgeClip = DodgeBack;
			
			float dodgeTime = GetAnimTime(dodgeClip) ;
			
			AnimController.CrossFade(dodgeClip, FADE_LENGTH);
			AnimController.CrossFadeQueued(Idle, dodgeTime, FADE_LENGTH);
			
			SetReturnAvoidTime(dodgeTime);
			SetReturnControlTime(dodgeTime + this.GetAvoidRecoveryTime());
			
			
			if ((direction & (DodgeBitmask.DodgeLeft)) != 0)
			{
				Cam.GotoCam(DodgeLeft, 0.5f, iTween.EaseType.easeInOutSine);
				// If the pivot does not rotate, the camera goes back to Normal after half a
				// second; a back dodge always goes back.
				if (!CombatPivot.Rotate(DODGE_ROTATE))
					Cam.GotoCam("Normal", 0.5f, iTween.EaseType.easeInOutSine, .5f);
			}
			else if ((direction & (DodgeBitmask.DodgeRight)) != 0)
			{
				Cam.GotoCam(DodgeRight, 0.5f, iTween.EaseType.easeInOutSine);
				
				if (!CombatPivot.Rotate(-DODGE_ROTATE))
					Cam.GotoCam("Normal", 0.5f, iTween.EaseType.easeInOutSine, .5f);
			}
			else if ((direction & (DodgeBitmask.DodgeBack)) != 0)
			{
				Cam.GotoCam(DodgeBack, 0.5f, iTween.EaseType.easeInOutSine);
				Cam.GotoCam("Normal", 0.5f, iTween.EaseType.easeInOutSine, .5f);
			}
		}
	}
	
	/// <summary>
	/// dodgeState serves as the avoid flag for Boxer, and clearing it lets Dodge accept the next
	/// dodge.
	/// </summary>
	protected override bool IsAvoiding() 			{ return dodgeState != DodgeBitmask.None; }	
	protected override void ReturnFromAvoid() 		{ dodgeState = DodgeBitmask.None; }
	
	/// <summary>
	/// A new punch is accepted if none is in control, or if the current one has landed and the new
	/// one uses the other hand. Example: current right, new left gives true == true, so it is
	/// accepted; left after left gives true == false, so it is rejected.
	/// </summary>
	public void Punch(BlockBitmask punchLocation)
	{
		nPunchTries++;
		
		if (BoxerInControlForPunch &&
			!GetStateActive(BoxerState.Paused) && !GetStateActive(BoxerState.InRecovery))
		{
			if (!currentPunch.bInControl
				|| (currentPunch.GetStateActive(PunchState.HavePunched) &&
					(InBitMask(punchLocation, BlockBitmask.BlockLeft) == InBitMask(currentPunch.AttackLocation, BlockBitmask.BlockRight))) )
			{
				nPunchTries = 0;
				
				currentPunch.bInControl = false;
				
				if (InBitMask(BoxerControlState, BoxerState.STARPOWER_ATTACK)
				    || theTutorialStarOverride == eStar.Punch)
				{
					UseSpecialPunch();
					UpdateStarValue(eStar.Punch);
					
					TurnOff(BoxerState.STARPOWER_ATTACK);
					bCanUseStarpower = true;
				}
				else
				{
					// Only the left/right part of the input is kept; the opponent's
					// GetSuggestedUpDownDirection chooses high or low.
					punchLocation &= ~BlockBitmask.BlockUp;
					punchLocation &= ~BlockBitmask.BlockDown;
					punchLocation |= myOpponent.GetSuggestedUpDownDirection(punchLocation);
					
					if (InBitMask(punchLocation, BlockBitmask.BlockUp))
					{
						if (InBitMask(punchLocation, BlockBitmask.BlockLeft))
							PunchLeftHigh();
						else
							PunchRightHigh();
					}
					else
					{
						if (InBitMask(punchLocation, BlockBitmask.BlockLeft))
							PunchLeftLow();
						else
							PunchRightLow();
					}
					myOpponent.OpponentStartingAttack(punchLocation);
				}
				
				// Every accepted punch, including the special, costs 1 stamina.
				ReduceStamina(1);
				return;
			}
		}
		// A rejected punch during knockdown recovery still helps if it is high: it becomes a -1
		// recovery tap.
		if(BoxerControlState == (BoxerState.InRecovery | BoxerState.KnockedOut))
		{
			if (InBitMask(punchLocation, BlockBitmask.BlockUp))
			{
				RecoveryCycle(-1, true);
			}
		}
	}
	
	protected override void UpdateLoop()
	{	
		base.UpdateLoop();
		
		// The stage-3 effect appears only when no other hand effect is showing, and is hidden only
		// if it was this effect that was showing.
		if (GetPowerMeterStage() == 3 && powerHandState == 0)
		{
			Debug.Log("turning on fierce");
			powerHandState = -1;
			Fx.PlayGroup(Fx.eGroup.PunchActivated, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Right), new Color(0.43529f, 1f, 0.10980f));
			Fx.PlayGroup(Fx.eGroup.PunchActivatedLeft, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Left), new Color(0.43529f, 1f, 0.10980f));
		}
		else if (GetPowerMeterStage() != 3 && powerHandState == -1)
		{
			powerHandState = 0;
			Fx.HideGroup(Fx.eGroup.PunchActivated);
			Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
		}
		fPowerMeter -= .02f;
		
		if (fPowerMeter < 1)
			fPowerMeter = 1;
		
		// Fires the queued counter, then makes the timer negative so star power comes back
		// FADE_LENGTH later.
		if (fTimeToStartPunch > 0 && THE_TIME > fTimeToStartPunch)
		{
			Punch(thePunchDirection);
			powerHandState = 0;
			fTimeToStartPunch = -(THE_TIME + FADE_LENGTH);
		}
		
		if (fTimeToStartPunch < 0 && THE_TIME > -fTimeToStartPunch)
		{
			bCanUseStarpower = true;
			fTimeToStartPunch = 0;
			Fx.HideGroup(Fx.eGroup.PunchActivated);
		Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
			powerHandState = 0;
		}
		
		// Recovery times out even if stamina never refilled.
		if (bIsInRecovery && THE_TIME >  fRecoveryEndTime)
			EndRecoveryTime();	
		
		if (bShouldLerpColor)
			LerpTowardsColor();
		
		if (TestForTutorialStartConditions())
			GuiListener.Instance.ShowTutorialMessage();
	}
	
	protected void SetRecoveryEndTime(float fTime)
	{
		if (!bIsInRecovery)
			fRecoveryEndTime = THE_TIME + fTime;
	}
	
	/// <summary>
	/// A knockdown cancels any armed star power and shows the get-up hint for the first two
	/// knockdowns, except against Shadow.
	/// </summary>
	protected override void HandleKnockdown()
	{
		base.HandleKnockdown();
		
		bCanUseStarpower = true;
		
		Fx.HideGroup(Fx.eGroup.PunchActivated);
			Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
		
		targetColor = originalColor;		//start off by returning to bright
		targetColor.a = 1;
		
		bShouldLerpColor = true;
		
		//DISPLAY MESSAGE
		if (nKnockdowns < 3 && myOpponent.GetType() != typeof(Shadow))
		{
			((GuiFormHUD)Game.Instance.GetGuiManager.GuiForm).SetStringTo("Tap punches to get up quickly!");
			// The hint is cleared after 2.5 seconds.
			CoroutineMaster.RegisterCoroutine( ClearString, 2.5f);	
		}
	}
	
	/// <summary>
	/// Clears the text on every HUD form in the multiple-form list, not only the form the hint was
	/// set on.
	/// </summary>
	private void ClearString()
	{
		foreach (GuiFormController theForm in Game.Instance.GetGuiManager.GuiMultipleForm)
			if (theForm is GuiFormHUD)
				((GuiFormHUD)theForm).SetStringTo(string.Empty);
	}
	
	public override void EndRoundOrOpponentKD(bool bIsKD)
	{
		base.EndRoundOrOpponentKD(bIsKD);
		
		Fx.HideGroup(Fx.eGroup.PunchActivated);
		Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
		
		targetColor = originalColor;
		targetColor.a = 1;
		
		bShouldLerpColor = true;
		
		if (bIsKD)
			myOpponent.SetDamageTexture();
	}
	/// <summary>
	/// An empty suffix from GetDamageTexSuffix changes nothing and returns null. Otherwise, a
	/// female character with suffix S loads Textures/Characters/Textures/FemaleCharacterS and sets
	/// it as _Decal on the body and on both eye meshes.
	/// </summary>
	public override Texture2D SetDamageTexture()
	{
		
		string sCharName = CharacterModel.Instance.GetGender() == CharacterModel.eGender.Female ? "Female" : "Main";
		sCharName += "Character";
		
		string sDamageTexturePlus = GetDamageTexSuffix();
		
		if (sDamageTexturePlus != string.Empty)
		{
			string pathTex = "Textures/Characters/Textures/" + sCharName + sDamageTexturePlus;
			
			Texture2D newTexture = (Texture2D)ResourceCache.Load(pathTex);
			myBoxer.renderer.material.SetTexture("_Decal", newTexture);
			
			string meshPath = "_:Player_Character_Rig/_:Root_jnt/_:Spine_jnt/_:Chest_jnt/_:Neck_jnt/_:Head_jnt/";
			string meshPathRight =meshPath;
				
				if( CharacterModel.Instance.GetGender() == CharacterModel.eGender.Male)
				{
					meshPath += "_:_:L_Eye";
					meshPathRight +="_:_:R_Eye";
				}
				else
				{
					meshPathRight += "RightFemaleEye";
					meshPath += "LeftFemaleEye";
				}
				
			Transform trans =  myBoxer.transform.FindChild(meshPath);
			trans.renderer.material.SetTexture("_Decal", newTexture);
			
			Transform transRight=  myBoxer.transform.FindChild(meshPathRight);
			transRight.renderer.material.SetTexture("_Decal", newTexture);
			
			return newTexture;
		}
		return null;
	}
	
	
	/// <summary>
	/// Only clears the flag, so no color is applied and the flag lasts until the next update.
	/// </summary>
	private void LerpTowardsColor()
	{
			bShouldLerpColor = false;
	}
	
	/// <summary>
	/// Restores normal idle and adds 10 stamina, capped at MAX_STAM; for example 15 becomes 20.
	/// </summary>
	public override void ResumeFightAfterKD()
	{
		base.ResumeFightAfterKD();
		
		Idle = IDLE_NORM;
		
		bShouldLerpColor = true;
				
		bShouldGoToRecovery = false;
		
		targetColor = originalColor;
		
		powerHandState = 0;
		
		fStamina = Mathf.Min(MAX_STAM, fStamina + 10);
		TurnOff(BoxerState.InRecovery);
	}
	
	/// <summary>
	/// Example: 4 stars collected add 12 health, clamped to 0 through MAX_HEALTH.
	/// </summary>
	public override void ResumeFightAfterRound()
	{
		base.ResumeFightAfterRound();
		
		Idle = IDLE_NORM;
		
		bShouldLerpColor = true;		
		targetColor = originalColor;
		
		powerHandState = 0;
		
		//for fun, increase hp based of how many stars
		fHealth = Mathf.Clamp(fHealth + 3*Stats.Instance.TotalStarsCollected(), 0, MAX_HEALTH);
	}
	
	/// <summary>
	/// Example: meter 6, multiplier 1, a random factor of 1.0 and stage 3 give 6*1.5 = 9. The
	/// random factor lies between 0.8 and 1.2.
	/// </summary>
	public float GetPowerDamage()
	{
		float damage = fPowerMeter * fPowerMeterMult * Random.Range(.8f, 1.2f);
		damage *= GetPowerMeterModifier();
		return damage;
	}
	
	private float GetPowerMeterModifier()
	{
		float fRet = 1;
		
		switch(GetPowerMeterStage())
		{
		case 3:
			fRet = 1.5f;
			break;
		case 1:
			fRet = 0.5f;
			break;
		default: break;
		}
		
		return fRet;
	}
	
	/// <summary>
	/// With a device connected, its intensity is returned as the stage. Otherwise stamina 6.6 gives
	/// stage 1, 10 gives stage 2 and 13.3 gives stage 3.
	/// </summary>
	public int GetPowerMeterStage()
	{
		if(DeviceManager.Instance.IsConnected())
			return DeviceManager.Instance.GetIntensity();
		
		if(fStamina <= MAX_STAM*.33f)
			return 1;
		
		if(fStamina <= MAX_STAM*.66f)
			return 2;
		
		return 3;
	}
	
	/// <summary>
	/// Each of these starts the stored punch on AnimController and stores the returned punch as
	/// currentPunch.
	/// </summary>
	protected void UseSpecialPunch()
	{
		currentPunch = (PlayerPunch)SpecialPunch.StartPunch(AnimController);
	}
	protected override void PunchLeftHigh()
	{
		currentPunch = (PlayerPunch)LeftHigh.StartPunch(AnimController);
	}
	protected override void PunchRightHigh()
	{
		currentPunch = (PlayerPunch)RightHigh.StartPunch(AnimController);
	}
	protected override void PunchLeftLow()
	{
		currentPunch = (PlayerPunch)LeftLow.StartPunch(AnimController);
	}
	protected override void PunchRightLow()
	{
		currentPunch = (PlayerPunch)RightLow.StartPunch(AnimController);
	}
	
	/// <summary>
	/// For a special punch the effects are hidden both before and after the opponent resolves it. A
	/// knockout by a special then calls StayDownBitch when the random roll is above 0.4, about 60%
	/// of the time.
	/// </summary>
	public override PunchResult Attack(Punch myPunch)
	{
		if(myPunch.PunchType == AttackSoundType.Special)
		{
			Fx.HideGroup(Fx.eGroup.PunchActivated);
			Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
			powerHandState = 0;
		}
		
		PunchResult result = myOpponent.RecieveAttack(myPunch);
		
		if(myPunch.PunchType == AttackSoundType.Special)
		{
			Fx.HideGroup(Fx.eGroup.PunchActivated);
			Fx.HideGroup(Fx.eGroup.PunchActivatedLeft);
			powerHandState = 0;
			
			if(result == PunchResult.Knockout && Random.Range(0f, 1f) > .4f)
				myOpponent.StayDownBitch();
		}
		
		return result;
	}
	
	/// <summary>
	/// Checks run in this order: staggered or knocked out gives Miss; an armed counter with its
	/// punch pending gives Miss and uses up the star; a dodge whose direction matches the AIPunch's
	/// whereDodgable gives Dodge. Anything else is a hit that costs 2 stamina.
	/// </summary>
	public override PunchResult RecieveAttack(Punch attackingPunch)
	{
		if (GetStateActive(BoxerState.Staggered) || GetStateActive(BoxerState.KnockedOut))
			return PunchResult.Miss;
		
		if (GetStateActive(BoxerState.STARPOWER_COUNTER) && fTimeToStartPunch > 0)
		{
			TurnOff(BoxerState.STARPOWER_COUNTER);
			UpdateStarValue(eStar.Retaliate);
			return PunchResult.Miss;
		}
		
		//DODGE LOGIC
		if (dodgeState != DodgeBitmask.None && InBitMask( ((AIPunch)attackingPunch).whereDodgable , dodgeState))
		{
			ResetStagger();
			
			//AUTO STAMINA RECOVERY FOR DODGE
			if (fStamina < (MAX_STAM-DODGE_STAM_BONUS) && !DeviceManager.Instance.IsConnected())
			{
				fStamina += DODGE_STAM_BONUS;
				GuiListener.Instance.StaminaChange((int)fStamina, (int)MAX_STAM, GetType());
			}
			return PunchResult.Dodge;
		}
		
		//GOT HIT
		TurnOn(BoxerState.InHit);
		ReduceStamina(2);
		
		bool bIsHitting = true;
		// If the player's own punch is in control but has not landed yet, damage is taken only
		// when WasInterrupted returns true.
		if (currentPunch.bInControl && !currentPunch.GetStateActive(PunchState.HavePunched))
		{
			bIsHitting						= currentPunch.WasInterrupted();
		}
		
		if (bIsHitting)
		{
			RecieveDamage(attackingPunch, 1);
			currentPunch.bInControl = false;
		}
		
		//KNOCKOUT (5 health on punch hit)
		if (fHealth <= 5)
		{
			return PunchResult.Knockout;
		}
		
		return PunchResult.Hit;
	}
		
	public override Punch GetCurrentPunch()	{ return currentPunch; }
		
	/// <summary>
	/// The Create methods leave their field null when the clip is missing. Each one also sets
	/// currentPunch, so after construction it holds the last punch created. The constructor passes
	/// damage 1.
	/// </summary>
	protected void CreateLeftHigh(float damage)
	{
	    //If Animation doesn't exist, just return
	    if (!AnimController.HasClip(JabHighLeft))
	    {
	        return;
	    }
		currentPunch = LeftHigh = new PlayerPunch(this, JabHighLeft,
			BlockBitmask.BlockUp | BlockBitmask.BlockLeft,
			damage, 
			Sound.eSoundID.eSoundID_NULL );
	}
	
	protected void CreateRightHigh(float damage)
	{
	    //If Animation doesn't exist, just return
	    if (!AnimController.HasClip(JabHighRight))
	    {
	        return;
	    }
		currentPunch = RightHigh = new PlayerPunch(this, JabHighRight,
			BlockBitmask.BlockUp | BlockBitmask.BlockRight,
			damage, 
			Sound.eSoundID.eSoundID_NULL );
	}
	
	protected void CreateLeftLow(float damage)
	{
	    //If Animation doesn't exist, just return
	    if (!AnimController.HasClip(JabLowLeft))
	    {
	        return;
	    }
		currentPunch = LeftLow = new PlayerPunch(this, JabLowLeft,
			BlockBitmask.BlockDown | BlockBitmask.BlockLeft,
			damage, 
			Sound.eSoundID.eSoundID_NULL );
	}
	
	protected void CreateRightLow(float damage)
	{
	    //If Animation doesn't exist, just return
	    if (!AnimController.HasClip(JabLowRight))
	    {
	        return;
	    }
		currentPunch = RightLow = new PlayerPunch(this, JabLowRight,
			BlockBitmask.BlockDown | BlockBitmask.BlockRight,
			damage, 
			Sound.eSoundID.eSoundID_NULL );
	}
	
	/// <summary>
	/// True during the first fight: opponent Shadow at rank Local. UpdateLoop then asks the GUI to
	/// show the tutorial message on every update.
	/// </summary>
	private bool TestForTutorialStartConditions()
	{
		//TUTORIAL FIRST FIGHT
		return myOpponent.GetType() == typeof( Shadow) 
			&& Stats.Instance.GetRank() == eRank.Local;
			
	}
	
	public eStar TutorialOverride
	{
   			get { return theTutorialStarOverride; }
   			set { theTutorialStarOverride = value; }
	}
	
	/// <summary>
	/// Lets the tutorial force recovery without draining stamina first.
	/// </summary>
	public void TutorialGotTired() {
		if(!GetStateActive(BoxerState.InRecovery)) 
		{
			Recovery();
		}
	}
	
	/// <summary>
	/// Only tells the GUI that the star was used; Stats is not touched here.
	/// </summary>
	public void UpdateStarValue(eStar theStarType)
	{
		GuiListener.Instance.UpdateStar(theStarType);
	}
}

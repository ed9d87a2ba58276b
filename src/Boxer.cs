/*
 * Abstract base for a fighter. It keeps its state as BoxerState bit flags and runs its own clock,
 * THE_TIME, which advances in UpdateLoop once Start registers that loop with CoroutineMaster.
 * Timers are stored as absolute times on that clock, and each loop checks them to hand back
 * control, refill the stagger counter or end an avoid. A hit goes through RecieveDamage, which
 * lowers health and the stagger counter, reports to Stats and GuiListener, and then picks a
 * knockdown, a stagger or a plain hit animation. All animation goes through a lazily built
 * AnimationController, while subclasses supply the punching, attack and avoidance logic.
 */
using UnityEngine;

/// <summary>
/// Boxer Class.
/// Must implement IGovernObjects.
/// This class is the base class for the Opponent and Player
/// it contains all the functionality that the opponent and player share
/// </summary>
public abstract class Boxer : CoroutineObject, IGovernObjects
{
    // Time
    protected float fRegenHealthRate;

	// Damage recovery times
	protected float fGetBackUpFactor;		// factor by which boxer will  get up after being knocked down
	/// <summary>
	/// Absolute time on THE_TIME at which UpdateLoop calls ReturnControl; the value 0 means nothing
	/// is pending, and ReturnControl sets it back to 0.
	/// </summary>
	protected float fControlReturnTime;		// length of time after which boxer regains control
	
    /// <summary>
    /// Absolute time after which UpdateLoop refills the stagger counter while Staggered is set.
    /// SetReturnStaggerTime only ever moves it later, never earlier.
    /// </summary>
    private float fStaggerResetTime;
    /// <summary>
    /// Absolute time after which UpdateLoop calls ReturnFromAvoid; like the stagger time,
    /// SetReturnAvoidTime only extends it.
    /// </summary>
    private float fAvoidResetTime;
    private float fPauseTime;                                                                                                                                                                                
    /// <summary>
    /// Raised by each HandleKnockdown, forced to 3 when there is no Knockdown clip, and cleared by
    /// ResumeFightAfterRound.
    /// </summary>
    protected int nKnockdowns;
    /// <summary>
    /// Rises by one per knockdown and falls by one per RoundOver, never below 0; GetDamageTexSuffix
    /// maps it to a texture suffix.
    /// </summary>
    protected int currentDamage;
    protected bool bShouldGoToRecovery;

    const float STAGGER_TIME_DELTA = 0.0F;
	/// <summary>
	/// Used by GetSeconds, so 15 frames is 0.5 seconds.
	/// </summary>
	const float FRAMES_PER_SECOND = 30.0F;

    public const float FADE_LENGTH = 0.2F;

    protected const float MAX_HEALTH = 100.0F;
    /// <summary>
    /// RecieveDamage snaps health to -1 once it is at or below 5, so the display never shows a
    /// sliver of health left.
    /// </summary>
    protected float fHealth = MAX_HEALTH;

    // Name for rigRoot.
    public string RigRootPath = string.Empty;                                                                                                                   

    // Attack Names
    public const string Knockdown = "Knockdown",
                        GetUp = "GetUp", 
                        JabLowRight = "JabLowRight",
                        JabHighRight = "JabHighRight",
                        JabLowLeft = "JabLowLeft",
                        JabHighLeft = "JabHighLeft",
                        Uppercut = "Uppercut",
                        Special = "Special",
						StaggerHighLeft = "StaggerHighLeft",
						StaggerHighRight = "StaggerHighRight",
						StaggerLowLeft = "StaggerLowLeft",
						StaggerLowRight = "StaggerLowRight",
                        HitHighLeftSmall = "HitHighLeftSmall",
                        HitHighRightSmall = "HitHighRightSmall";

    // Animation names that can change per boxer
    public string Idle = "Idle",
                  HitLowLeftSmall = "HitLowLeftSmall",
                  HitLowRightSmall = "HitLowRightSmall";
	
	// stagger counting	
	protected float StaggerCounter = STAGGER_RESET;
	/// <summary>
	/// Lowered by the same scaled damage as health, and the next hit that takes it to 0 or below
	/// staggers. For example, three 7-point hits go 20, 13, 6, -1, so the third one staggers.
	/// </summary>
	protected const float STAGGER_RESET = 20.0f;

	// Ready Handling variables
    const BoxerState INACTIVE_STATES = BoxerState.InHit | BoxerState.InBlockDodge | BoxerState.Staggered | BoxerState.KnockedOut | BoxerState.Dazed;
    /// <summary>
    /// Starts as KnockedOut, so the boxer is not in control until Start sets it to Ready.
    /// </summary>
    private BoxerState boxerControlState = BoxerState.KnockedOut;

    public float Health { get { return fHealth; } }

    /// <summary>
    /// True only while InRecovery is set and KnockedOut is not.
    /// </summary>
    protected bool bIsInRecovery { get { return GetStateActive(BoxerState.InRecovery) && !GetStateActive(BoxerState.KnockedOut); } }

    public BoxerState BoxerControlState
    {
        get { return boxerControlState; }
        protected set
        {
            boxerControlState = value;
        }
    }
	
    /// <summary>
    /// Get for the bools that tell other boxers whether this one is open to attack
    /// </summary>
    public bool BoxerInControl {
        get {
			// In control only when no INACTIVE_STATES bit is set and the current punch, if there
			// is one, does not have bInControl set.
			bool isInControl = true;
            // check control bools and return
			isInControl = ((BoxerControlState & INACTIVE_STATES) == 0);
			
			// also check punch control
			if (GetCurrentPunch() != null) isInControl = isInControl && !GetCurrentPunch().bInControl;
			
			return isInControl;
        }
    }

    /// <summary>
    /// Same flag test as BoxerInControl but ignores the punch's bInControl, so a boxer in the
    /// middle of a punch still counts here.
    /// </summary>
    public bool BoxerInControlForPunch
    {
        get
        {
            // check control bools and return
            return ((BoxerControlState & INACTIVE_STATES) == 0);
        }
    }
    // Var for the boxer game object
    public GameObject myBoxer { get; protected set; }

    // Var for the boxer anim events script
    public BoxerAnimEvent myAnimEvents { get; protected set; }

    // Unity's time is unreliable so I'll keep track of my own
	public float THE_TIME { get; protected set; }

    private Animation myAnimation = null;
    private AnimationController myController = null;

    public AnimationController AnimController 
    {
        get 
        {
            // The controller is assigned before CustomLayerAssign runs, so that method's own
            // AnimController calls get this instance rather than recursing. The first access needs
            // myBoxer set, because theAnimation searches its children.
            if(null == myController)
            {
                myController = new AnimationController(theAnimation);
                CustomLayerAssign();
            }

            return myController;
        }
    }

    #region abstract functions
    protected abstract void ModifyClipSpeeds();
    protected abstract void PunchLeftHigh();
    protected abstract void PunchRightHigh();
    protected abstract void PunchLeftLow();
    protected abstract void PunchRightLow();
    public abstract Texture2D SetDamageTexture();
    public abstract Punch GetCurrentPunch();
    public abstract PunchResult Attack(Punch myPunch);
    public abstract PunchResult RecieveAttack(Punch attackingPunch);
    protected abstract bool IsAvoiding();
    protected abstract void ReturnFromAvoid();
    #endregion abstract functions

    #region virtual functions

    /// <summary>
    /// Clears every inactive flag and the pending timer, except while KnockedOut, which leaves both
    /// untouched.
    /// </summary>
    public virtual void ReturnControl()
    {
        if (!GetStateActive(BoxerState.KnockedOut))
        {
            // take off control off this boxer
            TurnOff(INACTIVE_STATES);
            fControlReturnTime = 0;
        }
    }

    /// <summary>
    /// Replaces the whole flag set with KnockedOut, dropping any other flags; bIsKD is not read
    /// here.
    /// </summary>
    public virtual void EndRoundOrOpponentKD(bool bIsKD)
    {
        BoxerControlState = BoxerState.KnockedOut; // this has to come first
    }

    /// <summary>
    /// Refreshes the health display, sets Ready, refills the stagger counter, zeroes knockdowns,
    /// fades every clip out and Idle in. GetCurrentPunch must be non-null here, or the last line
    /// throws.
    /// </summary>
    public virtual void ResumeFightAfterRound()
    {
        GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, this.GetType());
        BoxerControlState = BoxerState.Ready;
        ResetStagger();
        nKnockdowns = 0;
        AnimController.BlendAllActiveToWeight(0.0F, FADE_LENGTH);
        AnimController.Blend(Idle, 1.0F, FADE_LENGTH);
        GetCurrentPunch().bInControl = false;
    }

    public virtual void ResumeFightAfterKD()
    {
        // Outside the InGame match state nothing happens and the boxer stays in its current state.
        if (Game.Instance.GetBattleLevelManager.GetMatchState() == BattleLevelManager.eMatchEnum.InGame)
        {
            GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, this.GetType());
            BoxerControlState = BoxerState.Ready;
            ResetStagger();
            AnimController.CrossFade(Idle);
            GetCurrentPunch().bInControl = false;
        }
    }

    /// <summary>
    /// Heals one damage level per round, then forces KnockedOut through EndRoundOrOpponentKD.
    /// </summary>
    public virtual void RoundOver()
    {
        if (currentDamage > 0)
            currentDamage--;

        AnimController.CrossFade(Idle, FADE_LENGTH);
        EndRoundOrOpponentKD(false);
    }
    // Determine how to handle getting up
    public virtual void TryToGetUp() { }

    // Actually get up after the game has checked happiness and stuff...
    public virtual void HandleGetUp()
    {
        // Set this out of recovery
        TurnOff(BoxerState.InRecovery);
        // Passes the GetUp clip length minus 2.0 as the camera call's last argument, so a 3.5 s
        // get-up gives 1.5.
        ResetStagger();
        Cam.GotoCam("Normal", 2.0F, iTween.EaseType.easeInOutSine, GetAnimTime(GetUp) - 2.0F);
        GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, this.GetType());
    }

    #endregion Virtual functions

    #region Monobehavior Members
    public virtual void Start()
    {
        // From here on UpdateLoop runs on CoroutineMaster's fixed loop, so the clock and every
        // timer only advance after Start.
        CoroutineMaster.RegisterFixedLoopLogic(UpdateLoop, this);
        GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, this.GetType());
        BoxerControlState = BoxerState.Ready;
    }
    #endregion

    /// <summary>
    /// Writes the backing field directly, so any other flags (including Paused) are wiped, and the
    /// animation queue is cleared before the knockdown plays.
    /// </summary>
    protected virtual void HandleKnockdown() 
    {
        ClearAnimQueue();
        boxerControlState = BoxerState.KnockedOut;
        //	Remove one and play the knockdown animation
        nKnockdowns++;

        currentDamage++;

        // With no Knockdown clip, the count jumps straight to 3 and the stats, countdown and
        // knockdown GUI are triggered here instead of through the animation.
        if (AnimController.GetClipHolder(Knockdown) != null)
            AnimController.CrossFade(Knockdown);
        else
        {
            // Player doesn't have a knockdown animation so manually cause the third knockdown
            nKnockdowns = 3;
            Stats.Instance.SetKnockdown(GetType());
            GuiListener.Instance.StartCountDown();
            GuiListener.Instance.KnockDownChange(GetType());
        }
    }

    /// <summary>
    /// 0 or less gives no suffix, 1 gives "_M", and 2 or more gives "_H".
    /// </summary>
    protected string GetDamageTexSuffix()
    {
        if (currentDamage < 1)
            return string.Empty;
        else if (currentDamage == 1)
            return "_M";
        return "_H";
    }

    #region Logic

    /// <summary>
    /// Order matters: the clock advances first, so the control, stagger and avoid checks all
    /// compare against this step's time. Control returns only when the boxer is out of control, a
    /// timer is set and it has passed.
    /// </summary>
    protected virtual void UpdateLoop()
    {
        // Update the boxers local clock
		THE_TIME += Time.deltaTime;                                
        AnimController.Update();                                    

        #region control reset
        // We should also make sure that you CAN have control reset (not knocked out)
        if ( !BoxerInControl && fControlReturnTime != 0 && THE_TIME > fControlReturnTime)
            ReturnControl();
        #endregion

        #region Textures
        // This only refills the counter; the Staggered flag itself is cleared by ReturnControl.
        if (GetStateActive(BoxerState.Staggered) && THE_TIME > fStaggerResetTime)
            ResetStagger();
        #endregion Textures

        #region Avoidance
        if (IsAvoiding() && THE_TIME > fAvoidResetTime)
            ReturnFromAvoid();
        #endregion Avoidance
    }

    #endregion

    #region Animation Helpers

    #region wrap anim controller

    protected bool SwapOutAnim(string animToFind, string newAnim)
    {
        return AnimController.SwapOutAnim(animToFind, newAnim);
    }

    protected void ClearAnimQueue()
    {
        AnimController.ClearAnimQueue();
    }

    #endregion wrap anim controller

    #region Time

	// Set control return timer
	protected void SetReturnControlTime(float fTime) { fControlReturnTime = THE_TIME + fTime; }
	
	// Set stagger reset timer
	protected void SetReturnStaggerTime(float fTime) { if (THE_TIME + fTime > fStaggerResetTime) fStaggerResetTime = THE_TIME + fTime; }

	// Set avoid reset timer
    protected void SetReturnAvoidTime(float fTime) { if (THE_TIME + fTime > fAvoidResetTime) fAvoidResetTime = THE_TIME + fTime; }

    #endregion Time

    #endregion animation helpers

    #region Switching the idles

    #region Game Controls

    /// <summary>
    /// Also sets the inherited isPaused flag; UnPause undoes the steps in reverse order.
    /// </summary>
    public void Pause()
    {
        isPaused = true;
        TurnOn(BoxerState.Paused);
        AnimController.Pause(null);
    }
		
    public void UnPause()
    {
        AnimController.UnPause(null);
        TurnOff(BoxerState.Paused);
        isPaused = false;
    }
	
    #endregion

    #region Attack Recieving

    public virtual void OpponentStartingAttack(BlockBitmask location) 
    {
    }

	/// <summary>
	/// Example: health 30 and a 10-damage punch at mod 1 leave 20, with the stagger counter going
	/// 20 to 10. Health 20 and a 16-damage punch gives 4, which snaps to -1 and knocks the boxer
	/// down.
	/// </summary>
	protected virtual void RecieveDamage(Punch incomingPunch, float fDmgMod = 1.0F)
	{
        fHealth -= incomingPunch.Damage * fDmgMod;

        // Make sure we're not super close
        if (fHealth <= 5.0F)
            fHealth = -1.0F;

        StaggerCounter -= incomingPunch.Damage * fDmgMod;

        Stats.Instance.SetPunchHit(GetType());
        GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, GetType());

        // Knockdown wins over stagger, and stagger wins over a plain hit. Heavy and Special
        // punches always stagger, whatever the counter.
        if (fHealth <= 5.0F)
            HandleKnockdown();
        else if (StaggerCounter <= 0.0F || incomingPunch.PunchType == AttackSoundType.Heavy || incomingPunch.PunchType == AttackSoundType.Special)
        {
            // Have the boxer get staggered
            Stagger(incomingPunch);
        }
        else
            PlayHitAnimation(incomingPunch);
	}

    /// <summary>
    /// returns the hit animation length;
    /// </summary>
    protected virtual float PlayHitAnimation(Punch incomingPunch)
    {
        float fDamageMod = 0.0F;
        if (GetStateActive(BoxerState.Staggered))
        {
            // Changes the caller's Punch object, so that later readers of it also see Heavy; this
            // makes an already staggered boxer play a stagger clip.
            incomingPunch.PunchType = AttackSoundType.Heavy;
            fDamageMod = 0.0F;
        }
        string strAnim = GetRecieveHitAnimation(incomingPunch.AttackLocation, incomingPunch.PunchType);
        // With no clip, control returns after 0.3 s and FADE_LENGTH is reported as the length.
        if(!AnimController.HasClip(strAnim))
        {
            SetReturnControlTime(0.3F);
            return FADE_LENGTH;
        }
        
        ClearAnimQueue();

        // Rewinding lets a repeated hit replay from the start.
        AnimController.SetTime(strAnim, 0.0F);
        float retVal = GetAnimTime(strAnim);
        
        AnimController.CrossFade(strAnim, FADE_LENGTH);
        // Idle is queued to start 0.1 s before the hit clip ends, so a 0.8 s clip hands over at
        // 0.7 s.
        AnimController.CrossFadeQueued(Idle, retVal + fDamageMod - 0.1F, FADE_LENGTH);
        // Control returns after the clip plus a random 0.1 to 0.2 s, for example 0.8 s plus 0.15 s
        // gives 0.95 s.
        SetReturnControlTime(retVal + GetLargeRecoveryTime() + fDamageMod);
        return retVal;
    }

    public float GetAnimTime(string animClip)
    {
        return AnimController.GetClipTimeFromSpeed(animClip);
    }

    protected virtual float GetLargeRecoveryTime() { return UnityEngine.Random.Range(0.1f, FADE_LENGTH); }
    protected virtual float GetAvoidRecoveryTime() { return 0.0F; }
    protected virtual float GetSmallRecoveryTime() { return UnityEngine.Random.Range(0.1f, 0.15f); }

    /// <summary>
    /// Calls CrowdControl.Cheer(3), which counts as a long cheer and so plays the crowd reaction.
    /// Because Staggered is set first, PlayHitAnimation picks a stagger clip, and its length
    /// extends the stagger reset time.
    /// </summary>
    protected virtual void Stagger(Punch incomingPunch)
    {
        // Cheer for three seconds before switching back to idle
        CrowdControl.Cheer(3);

        TurnOn(BoxerState.Staggered);
        SetReturnStaggerTime(PlayHitAnimation(incomingPunch));
    }

	/// <summary>
	/// Only refills the counter; it leaves the Staggered flag as it is.
	/// </summary>
	protected void ResetStagger() 
    {
        StaggerCounter = STAGGER_RESET;
    }

    /// <summary>
    /// Does nothing when the idle is unchanged; otherwise it swaps the clip in the controller and
    /// cross-blends new in and old out over FADE_LENGTH.
    /// </summary>
    protected void SwitchIdles(string newIdle)
    {
        string oldIdle = Idle;
        if (newIdle != Idle)
        {
            Idle = newIdle;
            SwapOutAnim(oldIdle, Idle);
            AnimController.Blend(Idle, 1.0F, FADE_LENGTH);
            AnimController.Blend(oldIdle, 0.0F, FADE_LENGTH);
        }
    }

    #endregion

    public static float GetSeconds(float frames) { return frames / FRAMES_PER_SECOND; }

    /// <summary>
    /// BlockUp picks a high clip, otherwise low; BlockLeft picks left, otherwise right. Heavy picks
    /// a stagger clip, and Medium picks a "Big" clip only when the runtime type is exactly Player.
    /// For example, BlockUp with BlockLeft and a Medium hit on a Player gives "HitHighLeftBig".
    /// </summary>
    protected string GetRecieveHitAnimation(BlockBitmask punchLocation, AttackSoundType hitType)
    {
        string tempAnim;
        if ((punchLocation & BlockBitmask.BlockUp) > 0)
        {
            if ((punchLocation & BlockBitmask.BlockLeft) > 0)
            {
                if(hitType == AttackSoundType.Heavy)
                    tempAnim = StaggerHighLeft;
                else if(hitType == AttackSoundType.Medium && GetType() == typeof(Player))
                    tempAnim = "HitHighLeftBig";
                else
                    tempAnim = HitHighLeftSmall;
            }
            else
            {
                if(hitType == AttackSoundType.Heavy)
                    tempAnim = StaggerHighRight;
                else if(hitType == AttackSoundType.Medium && GetType() == typeof(Player))
                    tempAnim = "HitHighRightBig";
                else
                    tempAnim = HitHighRightSmall;
            }
        }
        else
        {
            if ((punchLocation & BlockBitmask.BlockLeft) > 0)
            {
                if(hitType == AttackSoundType.Heavy)
                    tempAnim = StaggerLowLeft;
                else if(hitType == AttackSoundType.Medium && GetType() == typeof(Player))
                    tempAnim = "HitLowLeftBig";
                else
                    tempAnim = HitLowLeftSmall;
            }
            else
            {
                if(hitType == AttackSoundType.Heavy)
                    tempAnim = StaggerLowRight;
                else if(hitType == AttackSoundType.Medium && GetType() == typeof(Player))
                    tempAnim = "HitLowRightBig";
                else
                    tempAnim = HitLowRightSmall;
            }
        }
        return tempAnim;
    }
    #endregion

    #region InitFunctions

    /// <summary>
    /// Runs once, when the controller is created, using the Idle name current at that moment. Right
    /// jabs, uppercut and special share layer 2, left jabs use 3, small hits 5, staggers 7,
    /// knockdown 8 and get-up 9.
    /// </summary>
    protected virtual void CustomLayerAssign() 
    {
        AnimController.SetLayer(Idle, 0);
        AnimController.SetLayer(JabLowRight, 2);
        AnimController.SetLayer(JabHighRight, 2);
        AnimController.SetLayer(JabLowLeft, 3);
        AnimController.SetLayer(JabHighLeft, 3);
        AnimController.SetLayer(Uppercut, 2);
        AnimController.SetLayer(Special, 2);
        AnimController.SetLayer(HitLowRightSmall, 5);
        AnimController.SetLayer(HitLowLeftSmall, 5);
        AnimController.SetLayer(HitHighRightSmall, 5);
        AnimController.SetLayer(HitHighLeftSmall, 5);
        AnimController.SetLayer(StaggerHighLeft, 7);
        AnimController.SetLayer(StaggerHighRight, 7);
        AnimController.SetLayer(StaggerLowLeft, 7);
        AnimController.SetLayer(StaggerLowRight, 7);
        AnimController.SetLayer(Knockdown, 8);
        AnimController.SetLayer(GetUp, 9);
    }

    /// <summary>
    /// Initialize Events for the animation
    /// </summary>
	public void InitEvents() 
    {
		// Needs myBoxer set. With no BoxerAnimEvent component, myAnimEvents stays null and no
		// back-link is made.
		myAnimEvents = myBoxer.GetComponent<BoxerAnimEvent>();
		if (myAnimEvents) myAnimEvents.myBoxer = this;
	}
	
    #endregion

    #region Boxer Controls

    /// <summary>
    /// XOR flips each given bit, turning it on if off and off if on.
    /// </summary>
    protected void Toggle(BoxerState whatToToggle)
    {
        BoxerControlState ^= whatToToggle;
    }
    /// <summary>
    /// Sets the bits with OR; clears them by subtraction only when GetStateActive reports one of
    /// them active, which for a single flag is the same as removing it.
    /// </summary>
    protected void Toggle(BoxerState whatToToggle, bool stateToChangeTo)
    {
        if (!stateToChangeTo && GetStateActive(whatToToggle))
            BoxerControlState -= whatToToggle;
        else if (stateToChangeTo)
            BoxerControlState |= whatToToggle;
    }

    /// <summary>
    /// True when any bit of the mask is set, so passing a combined mask tests "any of these".
    /// </summary>
    public bool GetStateActive(BoxerState stateToCheck)
    {
        if ((stateToCheck & BoxerControlState) != 0)
            return true;
        return false;
    }

    protected void TurnOff(BoxerState whatToTurnOff)
    {
        BoxerControlState &= ~whatToTurnOff;
    }

    protected void TurnOn(BoxerState whatToTurnOn)
    {
        BoxerControlState |= whatToTurnOn;
    }
    #endregion // Controls

    /// <summary>
    /// Found once in myBoxer's children and cached; the Unity null check looks it up again if the
    /// cached component was destroyed.
    /// </summary>
    private Animation theAnimation
    {
        get
        {
            if (!myAnimation)
            {
                myAnimation = myBoxer.GetComponentInChildren<Animation>();
            }
            return myAnimation;
        }
    }

}

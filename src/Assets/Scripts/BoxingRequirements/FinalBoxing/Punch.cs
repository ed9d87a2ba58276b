/*
 * Tracks a boxer's punch through a PunchState flag set and routes the animation's hitting point to
 * a swappable handler. StartPunch resets the flags, restarts the clip, queues a return to idle and
 * schedules ReleaseControlOfPunch for the clip's length. When the animation event reaches
 * CallEvent while the punch is still in control, the stored handler runs. HandleHit has the boxer
 * resolve the attack, then plays sounds, effects, camera shots and crowd reactions according to
 * the result. Subclasses can swap in HandleMiss instead.
 */
using System;
using UnityEngine;

public abstract class Punch : CoroutineObject
{
    #region Variables
    protected float fDamage;
    /// <summary>
    /// This is the handler that CallEvent runs at the hitting point. StartPunch resets it to
    /// HandleHit, so a miss set before the punch starts is discarded.
    /// </summary>
    protected AttackEvent theEventToUse;
    protected Boxer theBoxerClass;
    protected BlockBitmask attackLocation;

    public AttackSoundType PunchType;
    public PunchResult PunchResult;



    public abstract bool WasInterrupted();
    public abstract void YourPunchIsGoingToMiss();

    protected Sound.eSoundID eSpecialSound = Sound.eSoundID.eSoundID_NULL;

    

    protected delegate void AttackEvent(AttackSoundType soundType);
    /// <summary>
    /// Read only in StartPunch. A value of false leaves CanBeInterrupted out of the new state, so
    /// WasInterrupted in both subclasses returns false for that whole punch.
    /// </summary>
    public bool bCanBeInterrupted = true;



    /// <summary>
    /// These are bit flags. A punch starts interruptable but is not in control until StartPunch
    /// runs.
    /// </summary>
    PunchState currentPunchState = PunchState.CanBeInterrupted | PunchState.CurrentlyInterruptable;
    #endregion
    //properties
    protected Punch()
    {
    }

    public virtual float Damage
    {
        get
        {
            return fDamage;
        }
    }
    public string myClip
    {
        get;
        protected set;
    }
    public BlockBitmask AttackLocation
    {
        get
        {
            return attackLocation;
        }
    }
    public PunchState GetPunchState
    {
        get
        {
            return currentPunchState;
        }
    }
    public bool bInControl
    {
        get
        {
            return GetStateActive(PunchState.InControl);
        }
        set
        {
            Toggle(PunchState.InControl, value);
        }
    }

    //public functions for starting and ending the punch
    public Punch StartPunch(AnimationController theAnim)
    {

        ClipHolder theClip = theAnim.GetClipHolder(myClip);
        // Returns without restarting when the clip is missing, when this punch already holds
        // control, or when the clip is playing with non-zero weight. Because && binds tighter than
        // ||, a playing clip at zero weight can still be restarted.
        if (theClip == null || bInControl || theClip.IsPlaying() && theClip.Weight != 0)
            return this;

        // Replaces the whole state, which clears HavePunched left from an earlier throw.
        currentPunchState = (bCanBeInterrupted ? PunchState.CanBeInterrupted : 0) | PunchState.CurrentlyInterruptable | PunchState.InControl;

        theAnim.SetTime(myClip, 0);

        theAnim.CrossFade(myClip, Boxer.FADE_LENGTH);
        theEventToUse = HandleHit;


        // Control is released after the clip's full length, the same delay used for the idle
        // crossfade queued next. A CallEvent after that point does nothing.
        CoroutineMaster.RegisterCoroutine(ReleaseControlOfPunch, theBoxerClass.GetAnimTime(myClip));
        theBoxerClass.AnimController.CrossFadeQueued(theBoxerClass.Idle, theBoxerClass.GetAnimTime(myClip), Boxer.FADE_LENGTH);

        return this;
    }

    //this is for the actual animation events to call when they get to the "hitting point"
    public void CallEvent(AttackSoundType theSoundType)
    {
        // Runs only while in control and only when the boxer's current punch shares this attack
        // location. An event from another punch's clip is therefore ignored unless its location
        // matches.
        if (bInControl && theBoxerClass.GetCurrentPunch().attackLocation == attackLocation)
        {
            theBoxerClass.ReturnControl();
            theEventToUse(theSoundType);
            TurnOn(PunchState.HavePunched);
        }

    }
    public void SetNoLongerInterruptable()
    {
        TurnOff(PunchState.CurrentlyInterruptable);
    }
    public void ReleaseControlOfPunch()
    {
        TurnOff(PunchState.InControl);
    }

    public void ReturnTimeScale()
    {
        // Runs in a loop registered on a knockout. Each call adds 0.012 to timeScale, so from 0.25
        // it takes 63 calls to pass 1 (0.25 + 63 × 0.012 = 1.006). It then clamps to 1 and stops
        // the loop.
        if (Time.timeScale < 1f) Time.timeScale += .012f;
        if (Time.timeScale >= 1f)
        {
            Time.timeScale = 1f;
            StopLooping();
        }
    }

    #region Static Methods
    public static void PlayHitSound(AttackSoundType theSound, AudioSource context, Boxer boxer)
    {
        // The exact-type test means a subclass of Player takes the sound-type branch. Player hits
        // ignore theSound and pick a sound by power meter stage, with stage 0 or any stage above 3
        // playing nothing. For other boxers, Special and None play nothing here.
        if (boxer != null && boxer.GetType() == typeof(Player))
        {

            switch (((Player)boxer).GetPowerMeterStage())
            {
                case 0:
                    break;
                case 1:
                    Sound.PlaySound(Sound.eSoundID.ePlayerSoftPunch);
                    break;
                case 2:
                    Sound.PlaySound(Sound.eSoundID.ePlayerMediumPunch);
                    break;
                case 3:
                    Sound.PlaySound(Sound.eSoundID.ePlayerHardPunch);
                    break;
            }
        }
        else
        {
            switch (theSound)
            {
                case AttackSoundType.Heavy:
                    Sound.PlaySound(Sound.eSoundID.ePunch_Heavy);
                    break;
                case AttackSoundType.Medium:
                    Sound.PlaySound(Sound.eSoundID.ePunch_Medium);
                    break;
                case AttackSoundType.Soft:
                    Sound.PlaySound(Sound.eSoundID.ePunch_Soft);
                    break;

            }
        }
    }
    #endregion
    #region PrivateFunctions
    virtual protected void HandleHit(AttackSoundType theSoundType)
    {
        PunchType = theSoundType;
        // The result returned by Attack picks the reaction below.
        PunchResult = theBoxerClass.Attack(this);
        switch (PunchResult)
        {
            case PunchResult.Knockout:
                // Only a Player's knockout slows time to a quarter and registers ReturnTimeScale
                // to ease it back.
                if (theBoxerClass.GetType() == typeof(Player))
                {
                    Time.timeScale = .25f;
                    CoroutineMaster.RegisterLoopLogic(ReturnTimeScale, .02f, this);
                }

                theBoxerClass.EndRoundOrOpponentKD(true);
                CrowdControl.Cheer(10f);

                if (PunchType == AttackSoundType.Special)
                {
                    Sound.PlaySound(eSpecialSound);
                }
                else
                {
                    Sound.PlaySound(Sound.eSoundID.eKnockoutPunch);
                }
                CombatPivot.Reset();
                if (theBoxerClass.GetType() == typeof(Player))
                {
                    // The integer overload of Random.Range excludes its maximum, so the suffix is
                    // 0 to 3.
                    Cam.PlayCam("CutSceneKO_" + UnityEngine.Random.Range(0, 4), false);
                }      
                else
                {
                    Cam.PlayCam("CutScenePlayerKO_" + UnityEngine.Random.Range(0, 4), false);
                }

                Cam.DoShake(0.1f, 0.25f);
                break;

            case PunchResult.Hit:
                CrowdControl.Cheer(2f);
                switch (theSoundType)
                {
                    case AttackSoundType.None:
                        break;
                    case AttackSoundType.Special:
                        Sound.PlaySound(eSpecialSound);
                        break;
                    default:
                        PlayHitSound(theSoundType, theBoxerClass.myBoxer.audio, theBoxerClass);
                        break;
                }

                break;

            case PunchResult.Block:
                Sound.PlaySound(Sound.eSoundID.eBlock);
                // Block effects follow the side of the boxer's current punch. A location with
                // neither side bit plays only the sound.
                if ((theBoxerClass.GetCurrentPunch().AttackLocation & BlockBitmask.BlockLeft) != 0)
                {
                    Fx.PlayGroup(Fx.eGroup.Block, new Fx.FxInfo(theBoxerClass, theBoxerClass.myAnimEvents, Fx.eSideFilter.Left));
                }
                else if ((theBoxerClass.GetCurrentPunch().AttackLocation & BlockBitmask.BlockRight) != 0)
                {
                    Fx.PlayGroup(Fx.eGroup.Block, new Fx.FxInfo(theBoxerClass, theBoxerClass.myAnimEvents, Fx.eSideFilter.Right));
                }
                break;
            case PunchResult.HalfBlock:
                Sound.PlaySound(Sound.eSoundID.eBlock);
                break;
        }
    }
    virtual protected void HandleMiss(AttackSoundType theSoundType)
    {
        Debug.Log("miss");
    }
    #endregion
    #region Toggle Attributes
    //Toggle attributes to a punch
    protected void Toggle(PunchState whatToToggle)
    {
        // XOR flips each given flag, turning set flags off and clear flags on.
        currentPunchState = currentPunchState ^ whatToToggle;
    }
    //Specify a state attribute
    protected void Toggle(PunchState whatToToggle, bool stateToChangeTo)
    {
        //you are attempting to turn the state off
        if (!stateToChangeTo && GetStateActive(whatToToggle))
        {
            // Callers shown pass single flags here, and subtracting a bit that is set clears just
            // that bit.
            currentPunchState -= whatToToggle;
        }
        //you are attempting to toggle the state on
        else if (stateToChangeTo)
        {
            currentPunchState |= whatToToggle;
        }
    }
    public bool GetStateActive(PunchState stateToCheck)
    {
        // Returns true when any of the given flags is set, not only when all are set.
        if ((stateToCheck & currentPunchState) != 0)
        {
            return true;
        }
        return false;
    }
    protected void TurnOff(PunchState whatToTurnOff)
    {
        if (GetStateActive(whatToTurnOff))
        {
            currentPunchState -= whatToTurnOff;
        }
    }
    protected void TurnOn(PunchState whatToTurnOn)
    {
        currentPunchState |= whatToTurnOn;
    }
    #endregion
}

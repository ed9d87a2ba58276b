/*
 * Drives a computer-controlled boxer that keeps its guard on one area and counters when an attack
 * lands on that guard. It drops the guard low after enough of its own punches are dodged. The
 * constructor builds the punch set. UpdateLoop then spends a queue of pending punches, where the
 * value 20 is a marker set by SwitchBlockingAreaTo that fires the special punch instead. Dodges,
 * received damage and expired timers all go through SwitchBlockingAreaTo, which changes the idle
 * animation, the hit markers and currentBlockingArea together. Timer fields hold absolute times on
 * THE_TIME, and 0 means nothing is pending.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This is based on Pete
/// </summary>
public class Butcher : AIBoxer {

    #region Const
    /// <summary>
    /// Points left before the guard drops; each dodged punch subtracts 1 to 3 in PunchWasDodged.
    /// </summary>
    const int DODGE_TILL_REST = 4;
    /// <summary>
    /// Seconds the guard stays low before UpdateLoop raises it again.
    /// </summary>
    const int DROP_GUARD_DURATION = 8;

    protected const string IDLE_NORM = "Idle";
    protected const string IDLE_LOW = "IdleLow";
    #endregion

    #region Private Member Vars
    //Custom Vars
    private int nPunchesQueued = 0;
    private float fStartBlockTime = 0;
    /// <summary>
    /// Time after which UpdateLoop may queue a new punch; it is pushed forward whenever Butcher
    /// attacks or is hit.
    /// </summary>
    private float fEndHitOpeningTime = 0;
    private float fNextEventTime = 0;

    /// <summary>
    /// Area Butcher guards. Attacks overlapping it are blocked and take reduced damage, and the
    /// other area is the one suggested to the opponent.
    /// </summary>
    private BlockBitmask currentBlockingArea = BlockBitmask.BlockUp;

    /// <summary>
    /// Damage Butcher can absorb while the guard is low before raising it; reset to 20 each time
    /// the guard drops.
    /// </summary>
    private float fDamageThreshold = 20.0f;
    /// <summary>
    /// Absolute time at which a low guard is raised again, set to now plus DROP_GUARD_DURATION.
    /// </summary>
    private float fTimeThreshold = 5.0f;

    private int nDodgesTillRest = DODGE_TILL_REST;
    #endregion

    //*** Override Functions
    #region Inherited Base Class Functions

    #region Initialization Functions
    public Butcher(GameObject butcher)
    {
        myBoxer = butcher;
        RigRootPath = "_:Pete_Rig/";

        InitEvents();

        //Punches
        CreateLeftHigh(18.0f);
        CreateRightHigh(10.0f);
        CreateLeftLow(13.0f);
        CreateRightLow(24.0f);

        //Special
        CreateSpecial(40.0f, Sound.eSoundID.eSHitPete);

        ModifyClipSpeeds();
        SkinnedMeshCombine.CombineThisSkinnedMeshes(ref butcher);

        SetNextEventTime(3.0f);
        SetDamageTexture();
    }//End Initialization Functions

    protected override void CustomLayerAssign()
    {
        base.CustomLayerAssign();

        AnimController.SetLayer(IDLE_LOW, 0);
    }
    /// <summary>
    /// Empty, so Butcher keeps the default clip speeds.
    /// </summary>
    protected override void ModifyClipSpeeds()
    {
    }

    public override void Start()
    {
        //Give him a nice 1.5 seconds to catch up to player before attacking.
        SetEndHitOpening(1.5f);
        base.Start();
    }
    #endregion

    #region Common Functions
    protected void SetStartBlockTime(float fTime)
    {
        // A zero start time means no block is pending, and a block that is already pending is not
        // pushed back.
        if (fStartBlockTime == 0)
            fStartBlockTime = THE_TIME + fTime;
    }
    protected void SetEndHitOpening(float fTime)
    {
        fEndHitOpeningTime = THE_TIME + fTime;
    }
    protected void SetNextEventTime(float fTime)
    {
        fNextEventTime = THE_TIME + fTime;
    }
    protected override void UpdateLoop()
    {
        base.UpdateLoop();
        // Runs one random block once its scheduled time passes, then clears the schedule.
        if (BoxerInControl && fStartBlockTime > 0 && THE_TIME > fStartBlockTime)
        {
            DoRandomBlock();
            fStartBlockTime = 0;
        }

        if (Idle == IDLE_LOW)
        {
            // While the guard is low, it is raised once DROP_GUARD_DURATION has run out, and
            // raising it also queues the special punch.
            if (fTimeThreshold < THE_TIME)
            {
                SwitchBlockingAreaTo(BlockBitmask.BlockUp);
            }
        }

        //Punch!
        if (BoxerInControl && currentPunch.bInControl == false && nPunchesQueued > 0)
        {
            // Range with int arguments excludes the maximum, so this is 0 or 1.
            int nRandNum = UnityEngine.Random.Range(0, 2);
            // 20 is set only by raising the guard, so this fires the special punch and empties the
            // queue instead of spending 20 jabs.
            if (nPunchesQueued == 20)
            {
                //Drop Guard
                UseSpecialPunch();
                nPunchesQueued = 0;
                ShowHitMarker(false);
            }
            else if (nPunchesQueued >= 2 && nRandNum > 0)
            {
                //dont punch, too many lead up punches
            }
            else
            {
                // With two or more queued, about half the frames skip punching, which spaces out
                // the follow-ups; otherwise one queued punch is spent here.
                nPunchesQueued--;
                Punch(GetPunch());
            }
        }

        //Queue some punches
        if (nPunchesQueued == 0 && fEndHitOpeningTime != 0 && BoxerInControl && fEndHitOpeningTime < THE_TIME)
        {
            // Refills to a single punch, and only after the hit opening set by attacks or damage
            // has expired.
            nPunchesQueued = nPunchesQueued + 1;
        }
    }

    public override BlockBitmask GetSuggestedUpDownDirection(BlockBitmask leftOrRight)
    {
        // Suggests the area Butcher is not guarding, combined with the given side.
        if (currentBlockingArea == BlockBitmask.BlockUp)
        {
            return leftOrRight | BlockBitmask.BlockDown;
        }
        else
        {
            return leftOrRight | BlockBitmask.BlockUp;
        }
    }

    public void SwitchBlockingAreaTo(BlockBitmask direction)
    {
        // Raising the guard restores the normal idle, hides the markers and queues 20, which
        // UpdateLoop turns into the special punch.
        if (direction == BlockBitmask.BlockUp)
        {
            SwitchIdles(IDLE_NORM);
            nPunchesQueued = 20;

            currentBlockingArea = BlockBitmask.BlockUp;

            ShowHitMarker(false);
        }
        else
        {
            // Lowering the guard switches to the low idle and marks both upper areas as open
            // targets.
            SwitchIdles(IDLE_LOW);
            BlockBitmask[] aBitmask = { BlockBitmask.BlockUp | BlockBitmask.BlockRight, BlockBitmask.BlockUp | BlockBitmask.BlockLeft };
            PlaceHitMarker(false, aBitmask);

            currentBlockingArea = BlockBitmask.BlockDown;
        }
    }

    public override PunchResult Attack(Punch myPunch)
    {
        // Each attack delays the next queued punch by 2 s.
        SetEndHitOpening(2.0f);
        PunchResult retPunchResult = base.Attack(myPunch);

        if (retPunchResult == PunchResult.Dodge)
        {
            // Only a dodge of Butcher's own punch counts toward dropping the guard.
            PunchWasDodged(myPunch.AttackLocation);
        }
        return retPunchResult;
    }

    private void PunchWasDodged(BlockBitmask thePunchLocation)
    {
        // Dodges count only while the guard is in its normal up position.
        if (Idle == IDLE_NORM)
        {
            // Up-left costs 2, up-right 1, down-left 1 and down-right 3, so starting from 4, a
            // down-right dodge followed by an up-right dodge reaches 0.
            if ((thePunchLocation & BlockBitmask.BlockUp) > 0)
            {
                if ((thePunchLocation & BlockBitmask.BlockLeft) > 0)
                {
                    nDodgesTillRest = nDodgesTillRest - 2;
                }
                else
                {
                    nDodgesTillRest--;
                }
            }
            else if ((thePunchLocation & BlockBitmask.BlockLeft) > 0)
            {
                nDodgesTillRest--;
            }
            else
            {
                nDodgesTillRest = nDodgesTillRest - 3;
            }

            // On reaching 0 the counter resets, a fresh 20-point damage allowance and an 8 s timer
            // are set, and the guard drops low.
            if (nDodgesTillRest <= 0)
            {
                nDodgesTillRest = DODGE_TILL_REST;
                fDamageThreshold = 20.0f;
                fTimeThreshold = THE_TIME + DROP_GUARD_DURATION;
                SwitchBlockingAreaTo(BlockBitmask.BlockDown);
            }
        }
    }

    public override void ReturnControl()
    {
        base.ReturnControl();
    }

    public override void ResumeFightAfterRound()
    {
        base.ResumeFightAfterRound();
        nPunchesQueued = 0;
    }

    public override void OpponentStartingAttack(BlockBitmask location)
    {
        // Attacks into the guarded area are blocked and, when nothing is queued, answered with two
        // queued punches. With the guard up, other attacks get a random block, but with the guard
        // low they go unblocked.
        if ((currentBlockingArea & location) > 0)
        {
            if (!currentPunch.bInControl && BoxerInControl)
            {
                Block(location);
                if (nPunchesQueued == 0)
                    nPunchesQueued = 2;
            }
        }else if(BoxerInControl && (currentBlockingArea & BlockBitmask.BlockUp) > 0)
        {
            DoRandomBlock();
        }
    }

    protected override void RecieveDamage(Punch incomingPunch, float fDmgMod = 1.0f)
    {
        // While the guard is low the open-area markers stay visible.
        if (currentBlockingArea != BlockBitmask.BlockDown)
        {
            ShowHitMarker(false);
        }

        // Being hit delays the next queued punch by 1 s.
        SetEndHitOpening(1.0f);

        //Block blocked punch
        if ((currentBlockingArea & incomingPunch.AttackLocation) > 0)
        {
            // Hits on the guarded area take 0.8 of the damage and others 1.25, so a 10-damage
            // punch does 8 or 12.5.
            fDmgMod *= 0.8f;
        }
        else
        {
            fDmgMod *= 1.25f;
        }

        Stats.Instance.SetPunchHit(this.GetType());

        float fDamage = incomingPunch.Damage * fDmgMod;
        fHealth = fHealth - fDamage;

        // Health at or below 5 counts as a knockdown and is clamped to -1 before being reported.
        if (fHealth <= 5.0f)
        {
            fHealth = -1.0f;
        }
        GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, this.GetType());

        StaggerCounter = StaggerCounter - fDamage;

        // While the guard is low, damage eats into the allowance; when it runs out the guard comes
        // back up, which queues the special punch.
        if (Idle == IDLE_LOW)
        {
            fDamageThreshold = fDamageThreshold - fDamage;

            if (fDamageThreshold <= 0)
            {
                SwitchBlockingAreaTo(BlockBitmask.BlockUp);
            }
        }

        if (fHealth <= 5.0f)
        {
            HandleKnockdown();
        }
        else if (StaggerCounter <= 0 || incomingPunch.PunchType == AttackSoundType.Heavy)
        {
            // A stagger, caused by a used-up counter or a heavy punch, also raises the guard
            // before the stagger plays.
            SwitchBlockingAreaTo(BlockBitmask.BlockUp);
            Stagger(incomingPunch);
        }
        else
        {
            PlayHitAnimation(incomingPunch);
        }
    }
    public override BlockBitmask GetPunch()
    {
        float fRandVal = UnityEngine.Random.Range(0.0f, 100.0f);
        float fRandValAlt = UnityEngine.Random.Range(0.0f, 100.0f);

        //Set Up / Down
        BlockBitmask maskUpDown = BlockBitmask.BlockUp;
        // About 65% of punches go low, and left or right is an even split.
        if (fRandVal <= 65.0f)
            maskUpDown = BlockBitmask.BlockDown;

        //Set Right/ Left
        BlockBitmask maskLeftRight = BlockBitmask.BlockRight;
        if (fRandValAlt <= 50.0f)
            maskLeftRight = BlockBitmask.BlockLeft;


        return (maskUpDown | maskLeftRight);
    }
    #endregion
    #endregion
}

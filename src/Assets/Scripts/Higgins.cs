/*
 * Drives a computer-controlled boxer whose head is its weak spot until three consecutive head hits
 * open a short vulnerable window. During that window, body hits deal extra damage. UpdateLoop
 * fires two-punch combos while the head is the weak spot and closes the window with EndVulnerable
 * once its time runs out. RecieveDamage moves Weakspot between up and down and sets the window.
 * ReturnControl and DoPunchCombo share FirstPunch so that the second punch of a combo follows
 * shortly after the first. Timer fields hold absolute times on THE_TIME, with 0 meaning nothing is
 * pending.
 */
using UnityEngine;

/// <summary>
/// This is based on Higgins
/// </summary>
public class Higgins : AIBoxer {

    #region Const
    const string NeckCrack = "NeckCrack";
    /// <summary>
    /// Seconds the body stays open after the third head hit.
    /// </summary>
    const float VULNERABLE_DURATION = 1.75f;
    /// <summary>
    /// Seconds added to the open window for each body hit landed in it.
    /// </summary>
    const float PUNCH_VUL_ADDITION = 0.15f;
    const int HITS_TO_HEAD_REQ = 3;
    /// <summary>
    /// Body hits allowed in one window before EndVulnerable closes it early.
    /// </summary>
    const int NUM_HITS_ALLOWED_WEAK = 4;
    #endregion

    #region Member Vars
    //Custom Vars
    private int nHitsToHeadConsec = 0;
    private int nNumHitsToBot = 0;

    /// <summary>
    /// First punch of a combo in progress, or None when the next combo punch starts a new combo.
    /// </summary>
    private BlockBitmask FirstPunch = BlockBitmask.None;
    private float fStartBlockTime = 0;
    private float fEndHitOpeningTime = 0;
    private float fNextEventTime = 0;

    /// <summary>
    /// Area that takes bonus handling: BlockUp normally, BlockDown during the vulnerable window.
    /// </summary>
    private BlockBitmask Weakspot = BlockBitmask.BlockUp;
    #endregion

    //*** Override Functions
    #region Inherited Base Class Functions

    #region Initialization Functions
    public Higgins(GameObject higgins)
    {
        myBoxer = higgins;
        RigRootPath = "_:Higgins_Rig/";

        InitEvents();

        //Punches
        CreateLeftHigh(19.0f);
        CreateRightHigh(19.0f);
        CreateLeftLow(19.0f);
        CreateRightLow(19.0f);

        //Special
        CreateSpecial(30.0f, BlockBitmask.BlockUp, Sound.eSoundID.eSHitHiggens);

        ModifyClipSpeeds();
        SkinnedMeshCombine.CombineThisSkinnedMeshes(ref higgins);

        SetNextEventTime(2.0f);
    }//End Initialization Functions

    protected override void CustomLayerAssign()
    {
        base.CustomLayerAssign();

        AnimController.SetLayer(NeckCrack, 2);
    }
    protected override void ModifyClipSpeeds()
    {
        // The special plays at 1.2 speed and all four blocks at 1.5.
        AnimController.SetSpeed(Special, 1.2f);
        AnimController.SetSpeed(BlockHighLeft, 1.5f);
        AnimController.SetSpeed(BlockHighRight, 1.5f);
        AnimController.SetSpeed(BlockLowRight, 1.5f);
        AnimController.SetSpeed(BlockLowLeft, 1.5f);
    }

    public override void Start()
    {
        base.Start();
    }
    #endregion

    #region Common Functions
    protected void SetStartBlockTime(float fTime)
    {
        // A zero start time means no block is pending.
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

        // Random blocks are skipped during the vulnerable window.
        if (BoxerInControl && fStartBlockTime > 0 && THE_TIME > fStartBlockTime && Weakspot != BlockBitmask.BlockDown)
        {
            DoRandomBlock();
            fStartBlockTime = 0;
        }

        //trigger event
        if (fNextEventTime > 0 && THE_TIME > fNextEventTime && Weakspot == BlockBitmask.BlockUp && BoxerInControl && currentPunch.bInControl == false)
        {
            // Combos start only while the head is the weak spot and Higgins is free to act.
            DoPunchCombo();
        }

        if (fEndHitOpeningTime != 0 && BoxerInControl && fEndHitOpeningTime < THE_TIME && Weakspot == BlockBitmask.BlockDown)
        {
            // Once the window's end time passes, the window closes and Higgins answers with his
            // special.
            EndVulnerable();
        }
    }

    private void EndVulnerable()
    {
        // Closing the window fires the special, holds control for its length, schedules the next
        // combo 2 s out and drops any block.
        UseSpecialPunch();

        ShowHitMarker(false);
        SetNextEventTime(2.0f);
        SetReturnControlTime(GetAnimTime(Special));

        Weakspot = BlockBitmask.BlockUp;
        blockingState = BlockBitmask.None;
        fEndHitOpeningTime = 0;
    }

    private void DoPunchCombo()
    {
        ShowHitMarker(false);
        // The first punch of a combo is random, and the second mirrors its side.
        if (FirstPunch == BlockBitmask.None)
        {
            FirstPunch = GetPunch();
            Punch(FirstPunch);
        }
        else
        {
            BlockBitmask otherSide = FirstPunch;
            // Toggling both side flags swaps left and right when exactly one is set, so Up|Left
            // becomes Up|Right.
            otherSide = otherSide ^ (BlockBitmask.BlockRight);
            otherSide = otherSide ^ (BlockBitmask.BlockLeft);

            FirstPunch = BlockBitmask.None;
            Punch(otherSide);
            // After the pair, the next combo waits 1 to 3 s.
            SetNextEventTime(UnityEngine.Random.Range(1.0f, 3.0f));
        }
    }

    public override BlockBitmask GetSuggestedUpDownDirection(BlockBitmask leftOrRight)
    {
        // Suggests the given side combined with the current weak spot.
        return leftOrRight | Weakspot;
    }

    public override void ReturnControl()
    {
        // Whether the first combo punch just ended is captured before the base call runs.
        bool bWasP1 = false;
        if (GetCurrentPunch().bInControl && FirstPunch != BlockBitmask.None)
        {
            bWasP1 = true;
        }

        base.ReturnControl();

        if (bWasP1)
        {
            // Brings the second combo punch 0.5 s later rather than after the longer gap between
            // combos.
            SetNextEventTime(0.5f);
        }
    }

    public override void ResumeFightAfterRound()
    {
        base.ResumeFightAfterRound();
        // A new round restores the head as the weak spot and drops any half-finished combo.
        nHitsToHeadConsec = 0;
        Weakspot = BlockBitmask.BlockUp;
        FirstPunch = BlockBitmask.None;
    }

    public override void OpponentStartingAttack(BlockBitmask location)
    {
        // This test fails only when the weak spot is down and the attack is low, so body attacks
        // during the window go unblocked.
        if ((location & Weakspot) != BlockBitmask.BlockDown)
        {
            if (Weakspot != BlockBitmask.None)
            {
                // Attacks away from the weak spot are blocked when Higgins is not punching, so
                // hits to the weak spot get through.
                if ((Weakspot & location) == 0)
                {
                    if (currentPunch.bInControl == false)
                        Block(location);
                }
            }
            else if (BoxerInControl)
            {
                Block(location);
            }
        }
    }

    protected override void RecieveDamage(Punch incomingPunch, float fDmgMod = 1.0f)
    {
        // All damage is halved before any bonus.
        fDmgMod *= 0.5f;
        Stats.Instance.SetPunchHit(this.GetType());

        bool bHeadShot = false;

        if (Weakspot == BlockBitmask.BlockUp && (incomingPunch.AttackLocation & BlockBitmask.BlockUp) > 0)
        {
            // The third consecutive head hit opens the window: the weak spot moves down, the
            // window ends 1.75 s from now and both counters reset.
            nHitsToHeadConsec++;
            if (nHitsToHeadConsec >= HITS_TO_HEAD_REQ)
            {
                ShowHitMarker(false);
                Weakspot = BlockBitmask.BlockDown;
                bHeadShot = true;
                fEndHitOpeningTime = THE_TIME + VULNERABLE_DURATION;
                nHitsToHeadConsec = 0;
                nNumHitsToBot = 0;
            }
        }
        else if (Weakspot == BlockBitmask.BlockDown && (incomingPunch.AttackLocation & BlockBitmask.BlockDown) > 0)
        {
            // Each body hit in the window cuts back to idle, takes 1.5 times more (0.75 overall,
            // so a 20-damage punch does 15) and extends the window by 0.15 s. The fourth such hit
            // ends the window.
            AnimController.CrossFade(Idle);
            fDmgMod *= 1.5f;
            fEndHitOpeningTime = fEndHitOpeningTime + PUNCH_VUL_ADDITION;
            nNumHitsToBot++;

            if (nNumHitsToBot >= NUM_HITS_ALLOWED_WEAK)
            {
                EndVulnerable();
            }
            
            nHitsToHeadConsec = 0;
        }
        else
        {
            // Any other hit breaks the head streak and delays the next combo by 1 s.
            SetNextEventTime(1.0f);
            nHitsToHeadConsec = 0;
        }

        float fDamage = incomingPunch.Damage * fDmgMod;
        fHealth = fHealth - fDamage;

        // Health at or below 5 is clamped to -1 and ends in a knockdown below.
        if (fHealth <= 5.0f)
        {
            fHealth = -1.0f;
        }

        GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, this.GetType());
        
        StaggerCounter = StaggerCounter - incomingPunch.Damage * fDmgMod;

        if (fHealth <= 5.0f)
        {
            HandleKnockdown();
        }
        else if (StaggerCounter <= 0 || incomingPunch.PunchType == AttackSoundType.Heavy)
        {
            ShowHitMarker(false);
            Stagger(incomingPunch);
        }
        else
        {
            float fLength = PlayHitAnimation(incomingPunch);

            // On the head hit that completes the streak, NeckCrack is queued after the hit
            // animation and low targets are marked. Idle follows both animations, and control
            // returns after their combined length.
            if (bHeadShot)
            {
                AnimController.CrossFadeQueued(NeckCrack, fLength, FADE_LENGTH);
                BlockBitmask[] aBitmask = { BlockBitmask.BlockDown | BlockBitmask.BlockRight, BlockBitmask.BlockDown | BlockBitmask.BlockLeft };
                PlaceHitMarker(false, aBitmask);
                float fLength2 = GetAnimTime(NeckCrack);
                AnimController.CrossFadeQueued(Idle, fLength2 + fLength, FADE_LENGTH);

                SetReturnControlTime(fLength2 + fLength);
            }
        }
    }

    public override BlockBitmask GetPunch()
    {
        float fRandVal = UnityEngine.Random.Range(0.0f, 100.0f);
        float fRandValAlt = UnityEngine.Random.Range(0.0f, 100.0f);

        //Set Up / Down
        BlockBitmask maskUpDown = BlockBitmask.BlockUp;
        // Up or down and left or right are each an even split.
        if (fRandVal <= 50.0f)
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

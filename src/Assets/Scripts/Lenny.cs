/*
 * Drives a computer-controlled boxer that slows down as it punches and is hit, then bursts back
 * with a special once it reaches its slowest speed. It alternates between blocking the next attack
 * and counterpunching on the opposite side when control returns. After a hit, it takes up to three
 * punches in a row before blocking again. RecieveAttack replaces the base hit resolution, so full
 * blocks are reported as half blocks and a block at the wrong height only halves the damage. Speed
 * changes go through ChangeAllAnimSpeeds and ChangeTheseAnims, which blend between the normal and
 * slow idles.
 */
using UnityEngine;
using System.Collections;

public class Lenny : AIBoxer {

    /// <summary>
    /// States are assigned and compared whole, one at a time, rather than combined as flags.
    /// </summary>
    enum LennyStates
    {
        eTakeIt = 0,
        eShouldDodgeNextPunch = (1 << 0),
        eShouldPunchOnReturnLeft = (1 << 1),
        eShouldPunchOnReturnRight = (1 << 2),
        eShouldEnrageUponReturn = (1 << 3)
    };

    #region Const
    const string IdleSlow = "IdleSlow";

    /// <summary>
    /// Length of a run of hits Lenny takes in a row, counting the hit that starts it, before he
    /// goes back to blocking.
    /// </summary>
    const int PUNCH_IN_ROW = 3;

    /// <summary>
    /// Slowest jab speed; reaching it triggers the special.
    /// </summary>
    const float LOW_SPEED = 0.65f;
    const float MAX_SPEED = 1.2f;
    #endregion

    #region Member Vars
    //Custom Vars
    private int nPunchesToTake = 0;

    private BlockBitmask Weakspot = BlockBitmask.None;

    /// <summary>
    /// Absolute end of the window for taking punches in a row; UpdateLoop clears the run when it
    /// passes.
    /// </summary>
    private float fEndPunchTime = 0;
    private float fEndHitOpeningTime = 0;
    private float fNextEventTime = 0;

    /// <summary>
    /// Starts ready to block the first attack.
    /// </summary>
    private LennyStates lennyState = LennyStates.eShouldDodgeNextPunch;

    /// <summary>
    /// Current jab speed, lowered by punches and hits and restored to MAX_SPEED by the special.
    /// </summary>
    float fCurrentAnimSpeed = MAX_SPEED;
    bool bSlowable = true;
    #endregion

    #region Inherited Base Class Functions

    #region Initialization Functions
    public Lenny(GameObject lenny)
    {
        myBoxer = lenny;
        RigRootPath = "_:Lenny_Rig/";


        InitEvents();

        //Punches
        CreateLeftHigh(7.0f);
        CreateRightHigh(7.0f);
        CreateLeftLow(7.0f);
        CreateRightLow(7.0f);

        //Special
        CreateSpecial(25.0f, Sound.eSoundID.eSHitLenny);

        ModifyClipSpeeds();
        SkinnedMeshCombine.CombineThisSkinnedMeshes(ref lenny);

        SetDamageTexture();
    }//End Initialization Functions

    protected override void ModifyClipSpeeds()
    {
        AnimController.SetSpeed(JabLowLeft, MAX_SPEED);
        AnimController.SetSpeed(JabLowRight, MAX_SPEED);
        AnimController.SetSpeed(JabHighLeft, MAX_SPEED);
        AnimController.SetSpeed(JabHighRight, MAX_SPEED);
    }
    protected override void CustomLayerAssign()
    {
        base.CustomLayerAssign();

        AnimController.SetLayer(IdleSlow, 1);
    }

    private void ChangeAllAnimSpeeds(float fNewSpeed)
    {
        //Cannot go below this speed
        if (bSlowable)
        {
            // Clamps to LOW_SPEED. At the floor with no event pending, it schedules one for now so
            // that UpdateLoop fires the special on a following frame.
            fCurrentAnimSpeed = Mathf.Max(LOW_SPEED, fNewSpeed);
            ChangeTheseAnims(fCurrentAnimSpeed);

            if (fCurrentAnimSpeed <= LOW_SPEED && fNextEventTime == 0)
            {
                SetNextEventTime(0);
            }
        }
    }

    private void ChangeTheseAnims(float fNewSpeed)
    {
        fCurrentAnimSpeed = fNewSpeed;
        // Maps speed to a 0 to 1 slowness: 1.2 gives 0 (all normal idle), 0.925 gives 0.5, and
        // 0.65 gives 1 (all slow idle).
        float fInterpVal = (MAX_SPEED - fNewSpeed) / (MAX_SPEED - LOW_SPEED);

        AnimController.Blend(Idle, 1.0f - fInterpVal, FADE_LENGTH);
        AnimController.Blend(IdleSlow, fInterpVal, FADE_LENGTH);

        AnimController.SetSpeed(JabLowLeft, fNewSpeed);
        AnimController.SetSpeed(JabLowRight, fNewSpeed);
        AnimController.SetSpeed(JabHighLeft, fNewSpeed);
        AnimController.SetSpeed(JabHighRight, fNewSpeed);
    }

    public override void Start()
    {
        // Range with int arguments excludes the maximum, so the first attack comes 2 or 3 s after
        // start.
        SetEndHitOpening(UnityEngine.Random.Range(2, 4));
        base.Start();
    }
    #endregion

    #region Common Functions
    protected void SetPunchableEndTime(float fTime)
    {
        // A pending window is not extended by later calls.
        if(fEndPunchTime == 0)
            fEndPunchTime = THE_TIME + fTime;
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
        //trigger event
        if (fNextEventTime > 0 && THE_TIME > fNextEventTime && BoxerInControl && currentPunch.bInControl == false)
        {
            // The special fires and speed snaps back to MAX_SPEED, bypassing bSlowable. Clearing
            // the time lets the floor trigger the special again later.
            UseSpecialPunch();
            ChangeTheseAnims(MAX_SPEED);

            fNextEventTime = 0;
        }

        // When the window for taking punches ends, the run is abandoned and blocking resumes.
        if (fEndPunchTime > 0 && THE_TIME > fEndPunchTime)
        {
            fEndPunchTime = 0;
            nPunchesToTake = 0;

            if(lennyState == LennyStates.eTakeIt)
                lennyState = LennyStates.eShouldDodgeNextPunch;
        }

        //Queue some punches
        if (fEndHitOpeningTime > 0 && THE_TIME > fEndHitOpeningTime && BoxerInControl && currentPunch.bInControl == false)
        {
            // Attacks every 2 or 3 s while free to act.
            Punch(GetPunch());
            SetEndHitOpening(UnityEngine.Random.Range(2, 4));
        }
    }

    public override BlockBitmask GetSuggestedUpDownDirection(BlockBitmask leftOrRight)
    {
        return base.GetSuggestedUpDownDirection(leftOrRight);
    }

    public override PunchResult Attack(Punch myPunch)
    {
        return base.Attack(myPunch);
    }

    public override Texture2D SetDamageTexture()
    {
        Texture2D tempTex = base.SetDamageTexture();
        // The glasses child also gets the damage texture, but only when the base returns one.
        if (tempTex)
        {
            myBoxer.transform.FindChild("_:_:Lenny/_:_:Glasses").renderer.material.SetTexture("_MainTex", tempTex);
        }

        return tempTex;
    }

    public override void ReturnControl()
    {
        base.ReturnControl();

        // After a block, Lenny counters at a random height on the side chosen in
        // OpponentStartingAttack.
        if (lennyState == LennyStates.eShouldPunchOnReturnLeft || lennyState == LennyStates.eShouldPunchOnReturnRight)
        {
            BlockBitmask punchLocation = UnityEngine.Random.Range(0, 2) > 0 ? BlockBitmask.BlockUp : BlockBitmask.BlockDown;

            if (lennyState == LennyStates.eShouldPunchOnReturnLeft)
            {
                punchLocation = punchLocation | BlockBitmask.BlockLeft;
            }
            else
            {
                punchLocation = punchLocation | BlockBitmask.BlockRight;
            }
            Punch(punchLocation);

            // The counter returns Lenny to blocking unless he is partway through a run of taken
            // punches.
            if (nPunchesToTake <= 0)
            {
                lennyState = LennyStates.eShouldDodgeNextPunch;
            }
        }
    }

    public void AlertTrigger()
    {
        // Marks all four areas as targets.
        BlockBitmask[] aBitmask = { BlockBitmask.BlockUp | BlockBitmask.BlockLeft, BlockBitmask.BlockUp | BlockBitmask.BlockRight,
                                     BlockBitmask.BlockDown | BlockBitmask.BlockLeft, BlockBitmask.BlockDown | BlockBitmask.BlockRight };
        PlaceHitMarker(false, aBitmask);
    }

    public override void ResumeFightAfterRound()
    {
        base.ResumeFightAfterRound();
    }

    public override PunchResult RecieveAttack(Punch attackingPunch)
    {
        PunchResult retPunch = RecieveAttackAlteredLogic(attackingPunch);
        // Any result other than a full block pushes Lenny's next attack back by 2 or 3 s.
        if (retPunch != PunchResult.Block)
        {
            SetEndHitOpening(UnityEngine.Random.Range(2, 4));
        }

        ShowHitMarker(false);
        // Full blocks are reported to the caller as HalfBlock.
        return retPunch == PunchResult.Block ? PunchResult.HalfBlock : retPunch;
    }
    private PunchResult RecieveAttackAlteredLogic(Punch attackingPunch)
    {
        // A staggered or knocked-out Lenny, or one with health at or below 5, cannot be hit.
        if (GetStateActive(BoxerState.Staggered) ||
            GetStateActive(BoxerState.KnockedOut) || fHealth <= 5.0f)
        {
            return PunchResult.Miss;
        }
        //Block
        if (blockingState != BlockBitmask.None &&
            (blockingState & BlockBitmask.BlockUp) == (attackingPunch.AttackLocation & BlockBitmask.BlockUp) && attackingPunch.PunchType != AttackSoundType.Special)
        {
            // A full block compares only the up bit, so a high block stops any high non-special
            // punch on either side. It resets the stagger and costs the opponent 1.5 stamina.
            ResetStagger();
            myOpponent.ReduceStamina(1.5f);
            return PunchResult.Block;
        }
        else if ((blockingState & attackingPunch.AttackLocation) > 0)
        {
            //This block blocks it, but only half way due to blocking in an incorrect direction.

            //Stagger Counter
            ResetStagger();
            // A half block is any overlap without a height match, such as a low-left block against
            // a high-left punch. It blends the block and hit animations equally, returns to idle
            // after the longer one, costs the opponent 1 stamina and deals half damage.
            TurnOn(BoxerState.InHit);

            //Reduce oppenents stamina
            string pBlockingAnim = GetBlockAnimByBitmask(blockingState);
            myOpponent.ReduceStamina(1.0f);

            //Get the blocking and hit animation.
            AnimController.BlendAllActiveToWeight(0.0f, FADE_LENGTH);

            //Blocking Animation
            AnimController.Blend(pBlockingAnim, 0.5f, FADE_LENGTH);

            //Hitting Animation
            string pHitAnim = GetRecieveHitAnimation(attackingPunch.AttackLocation, AttackSoundType.Soft);
            AnimController.Blend(pHitAnim, 0.5f, FADE_LENGTH);

            //Path back to stand
            AnimController.CrossFadeQueued(Idle, Mathf.Max(GetAnimTime(pHitAnim), GetAnimTime(pBlockingAnim)), FADE_LENGTH);
            RecieveDamage(attackingPunch, 0.5f);

            if (fHealth <= 5.0f)
                return PunchResult.Knockout;

            return PunchResult.HalfBlock;
        }
        else
        {
            //Punched
            bool bHit = true;
            // If Lenny is mid-punch and has not yet landed it, WasInterrupted decides whether the
            // hit counts.
            if (currentPunch.bInControl && !currentPunch.GetStateActive(PunchState.HavePunched))
            {
                bHit = currentPunch.WasInterrupted(); //Interrupt a current punch
            }

            //Hit!
            if (bHit)
            {
                TurnOn(BoxerState.InHit);
                RecieveDamage(attackingPunch);
                // A landed hit takes away control of his current punch.
                currentPunch.bInControl = false;
                if (fHealth <= 5.0f)
                    return PunchResult.Knockout;

                return PunchResult.Hit;
            }
            if (fHealth <= 5.0f)
                return PunchResult.Knockout;
        }

        return PunchResult.Miss;

    }

    public override void OpponentStartingAttack(BlockBitmask location)
    {
        // In the blocking state, Lenny blocks the attack and sets a counter on the opposite side,
        // so a right-side attack sets a left counter.
        if (lennyState == LennyStates.eShouldDodgeNextPunch)
        {
            if ((location & BlockBitmask.BlockRight) > 0)
            {
                lennyState = LennyStates.eShouldPunchOnReturnLeft;
            }
            else
            {
                lennyState = LennyStates.eShouldPunchOnReturnRight;
            }

            Block(location);
        }
        else if (nPunchesToTake <= 0)
        {
            // Otherwise, once no run of taken punches remains, the next attack is blocked again,
            // though this one is not.
            lennyState = LennyStates.eShouldDodgeNextPunch;
        }
        
    }

    public override bool Punch(BlockBitmask punchLocation)
    {
        // Punches only while free to act and while the opponent is neither staggered nor knocked
        // out.
        if (BoxerInControl && currentPunch.bInControl == false && myOpponent.GetStateActive(BoxerState.Staggered) == false && 
            myOpponent.GetStateActive(BoxerState.KnockedOut) == false)
        {
            ShowHitMarker(false);
            // Each punch slows Lenny by 0.05.
            ChangeAllAnimSpeeds(fCurrentAnimSpeed - 0.05f);
            return PunchLogic(punchLocation);
        }

        return false;
    }

    protected override void RecieveDamage(Punch incomingPunch, float fDmgMod = 1.0f)
    {
        //Queue a punch and get the three punches out of the way in a row
        if(lennyState != LennyStates.eTakeIt && nPunchesToTake <= 0)
        {
            // The first hit outside a run starts a new one, with three hits to take within 1.5 s.
            lennyState = LennyStates.eTakeIt;
            nPunchesToTake = PUNCH_IN_ROW;
            SetPunchableEndTime(1.5f);
        }

        // Hits 1, 2 and 3 take the count from 3 down to 0, which returns Lenny to blocking.
        nPunchesToTake--;
        if (nPunchesToTake <= 0)
        {
            lennyState = LennyStates.eShouldDodgeNextPunch;
        }

        Stats.Instance.SetPunchHit(this.GetType());
        
        ShowHitMarker(false);
        float fDamage = incomingPunch.Damage * fDmgMod;
        fHealth = fHealth - fDamage;
        // Health at or below 5 is clamped to -1 and ends in a knockdown below.
        if (fHealth <= 5.0f)
            fHealth = -1.0f;

        GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, this.GetType());

        
        StaggerCounter = StaggerCounter - fDamage;
        // Each hit slows Lenny by 0.12, so from 1.2, one punch followed by one hit leaves 1.03.
        ChangeAllAnimSpeeds(fCurrentAnimSpeed - 0.12f);

        if (Weakspot != BlockBitmask.None)
        {
            // Losing the weak spot schedules the special 1 to 3 s out.
            Weakspot = BlockBitmask.None;
            SetNextEventTime(UnityEngine.Random.Range(1.0f, 3.0f));
        }

        if (fHealth <= 5.0f)
        {
            HandleKnockdown();
        }
        else if (StaggerCounter <= 0 || incomingPunch.PunchType == AttackSoundType.Heavy)
        {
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

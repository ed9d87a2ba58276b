/*
 * Drives an AI boxer that alternates between exposing itself and counterpunching. When an opening
 * is due, QueuePunch picks a random exposed quadrant (weakSpot), plays look and hands clips and
 * shows a hit marker. UpdateLoop then throws a punch on the same side but at the other height,
 * unless the window lapses first. Opponent punches aimed at the exposed quadrant go unblocked and
 * deal 1.3x damage; other punches are auto-blocked and deal 0.8x. Round end, knockdown and any
 * damage taken clear the queued punch, and damage also moves the next opening to 1 s later.
 */
using System;
using UnityEngine;

public class Martin : AIBoxer
{
	private const string LookLeft = "LookLeft";
	private const string LookRight = "LookRight";
	private const string HandsUp = "ArmsUp";
	private const string HandsDown = "ArmsDown";
	
	
	private bool bPunchQueued;
	/// <summary>
	/// Exposed quadrant with one side bit and one height bit. It stays set after the queue clears,
	/// so GetSuggestedUpDownDirection keeps using it.
	/// </summary>
	private BlockBitmask weakSpot;
	
	private float fTimeToPunch;
	/// <summary>
	/// Absolute time of a pending random block; 0 means none is pending.
	/// </summary>
	private float fStartBlockTime;
	/// <summary>
	/// Absolute time after which the next opening may be queued; 0 disables queuing.
	/// </summary>
	private float fEndHitOpeningTime;
	/// <summary>
	/// Absolute time at which a queued opening lapses. It is never reset to 0, so once it has
	/// passed, UpdateLoop clears bPunchQueued every frame until QueuePunch moves it forward.
	/// </summary>
	private float fNextEventTime;

	public Martin(GameObject martin) 
	{		
		myBoxer = martin;
		RigRootPath = "_:Martin_Rig/";
		
		InitEvents();
		
		// Punch damages: 13 for left high, 25 for right high, 13 for left low, 20 for right low,
		// and 40 for the special.
		CreateLeftHigh(13);
		CreateRightHigh(25);
		CreateLeftLow(13);
		CreateRightLow(20);
		
		CreateSpecial(40, Sound.eSoundID.eSHitMartin);
		
		ModifyClipSpeeds();
		
		SkinnedMeshCombine.CombineThisSkinnedMeshes(ref martin);
		
	}
	
	protected override void ModifyClipSpeeds()
	{
		AnimController.SetSpeed(JabLowLeft, 1.3f);
		AnimController.SetSpeed(JabLowRight, 1.3f);
		AnimController.SetSpeed(JabHighLeft, 1.3f);
		AnimController.SetSpeed(JabHighRight, 1.3f);
		AnimController.SetSpeed(Special, 1.3f);
		
		AnimController.SetSpeed(BlockHighLeft, 1.95f);
		AnimController.SetSpeed(BlockHighRight, 1.95f);
		AnimController.SetSpeed(BlockLowRight, 1.35f);
		AnimController.SetSpeed(BlockLowLeft, 1.95f);
		
		
		
		AnimController.SetSpeed(LookRight, 0.7f);
		AnimController.SetSpeed(LookLeft, 0.7f);
		AnimController.SetSpeed(HandsUp, 1.2f);
		AnimController.SetSpeed(HandsDown, 1.2f);
		
		
		// Look clips go on layer 15 and hands clips on layer 16, both in Blend mode, because
		// QueuePunch plays one of each back to back.
		var anim = AnimController.GetAnimComponent();
		anim[HandsDown].blendMode = AnimationBlendMode.Blend;
		anim[HandsDown].layer = 16;
		anim[HandsUp].blendMode = AnimationBlendMode.Blend;
		anim[HandsUp].layer = 16;
		anim[LookLeft].blendMode = AnimationBlendMode.Blend;
		anim[LookRight].blendMode = AnimationBlendMode.Blend;
		anim[LookRight].layer = 15;
		anim[LookLeft].layer = 15;
		
		
	}
	
	public override void Start()
	{
		base.Start();
		
		// The first opening comes 2 s after the fight starts.
		SetEndHitOpening(2.0f);
		
	}
	
	
	protected void SetStartBlockTime(float fTime)
	{
		// Arms the timer only if none is pending, so repeated calls never push an armed block
		// later.
		if (fStartBlockTime == 0)
		{
			fStartBlockTime  = THE_TIME + fTime;
		}
	}
	protected void SetEndHitOpening(float fTime)
	{
		fEndHitOpeningTime  = THE_TIME + fTime;
	}
	protected void SetNextEventTime(float fTime)
	{
		fNextEventTime  = THE_TIME + fTime;
	}
	
	protected override void UpdateLoop()
	{
		base.UpdateLoop();
		
		// Fires a pending block once, then resets the timer to 0.
		if ((BoxerInControl) && fStartBlockTime > 0 && THE_TIME > fStartBlockTime)
		{
			DoRandomBlock();
			fStartBlockTime = 0;
		}
		
		// This check runs before the punch check. If both times pass in the same frame, the queue
		// is cleared and no punch is thrown.
		if ((BoxerInControl) && fNextEventTime > 0 && THE_TIME > fNextEventTime)
		{
			bPunchQueued = false;
		}
		
		if (BoxerInControl && currentPunch.bInControl == false && bPunchQueued && fTimeToPunch < THE_TIME)
		{
			// Flips both height bits and keeps the side. For example, weakSpot Left|Up gives
			// Left|Down, so the counter goes to the height Martin is not exposing.
			BlockBitmask wrongSide = weakSpot;
			wrongSide = wrongSide ^ BlockBitmask.BlockUp;
			wrongSide = wrongSide ^ BlockBitmask.BlockDown; 
			Punch(wrongSide);
			
			bPunchQueued = false;
			SetEndHitOpening(2.0f);
		}
		
		// If the window lapsed without a punch, fEndHitOpeningTime is still in the past, so a new
		// opening is queued in that same frame.
		if (bPunchQueued == false && fEndHitOpeningTime != 0 && BoxerInControl && fEndHitOpeningTime < THE_TIME)
		{
			QueuePunch();
		}
	}
	
	public override BlockBitmask GetSuggestedUpDownDirection(BlockBitmask leftOrRight)
	{
		
		// If the side asked about matches the exposed side, the whole exposed quadrant is
		// suggested. For example, Left with weakSpot Left|Down returns Left|Down.
		if ((leftOrRight & weakSpot) > 0)
		{
			return weakSpot;
		}
		else
		{
			return base.GetSuggestedUpDownDirection(leftOrRight);
		}
				
	}
	
	
	private void QueuePunch()
	{
		
		// The integer Range(0,100) returns 0 to 99, so 18 rolls in 100 throw the special instead
		// of opening up.
		if (UnityEngine.Random.Range(0,100) < 18)
		{
			//Martin cheats
			bPunchQueued = false;
			UseSpecialPunch();
			SetEndHitOpening(2.0f);
			return;
		}
		
		string animation = string.Empty;
		float animTimeToBlock = 0;
		weakSpot = BlockBitmask.None;
		
		// The integer Range(0,2) returns 0 or 1, an even split.
		if (UnityEngine.Random.Range(0,2) == 1)
		{
			//hands left
			weakSpot = weakSpot | BlockBitmask.BlockLeft;
			animation = LookLeft;
		}
		else
		{
			//hands right
			weakSpot = weakSpot | BlockBitmask.BlockRight;
			animation = LookRight;
		}
		
		AnimController.Play(animation, PlayMode.StopAll);	
		animTimeToBlock = GetAnimTime(animation) + 0.3f;
				
		if (UnityEngine.Random.Range(0,2) == 1)
		{
			//head up
			weakSpot = weakSpot | BlockBitmask.BlockUp;
			animation = HandsDown;
		}
		else
		{
			//head down
			weakSpot = weakSpot | BlockBitmask.BlockDown;
			animation = HandsUp;
		}
		
		PlaceHitMarker(false, weakSpot);
		
		AnimController.Play(animation, PlayMode.StopAll);	
		// Worked timing: a 0.5 s look clip and a 0.4 s hands clip give max(0.8, 0.7) = 0.8. The
		// punch is then due at +0.9 s and the window closes at +1.1 s.
		animTimeToBlock = Mathf.Max(animTimeToBlock, GetAnimTime(animation) + 0.3f);
		
		AnimController.CrossFadeQueued(Idle, animTimeToBlock + FADE_LENGTH, FADE_LENGTH);
		
		
		bPunchQueued = true;
		SetNextEventTime(animTimeToBlock + 0.3f);
		fTimeToPunch = THE_TIME + animTimeToBlock + 0.1f;
		
	}
	
	
	public override PunchResult RecieveAttack(Punch attackingPunch)
	{
		PunchResult retVal = RecieveAttackAlteredLogic(attackingPunch);
			
		ShowHitMarker(false);
		
		// A full block is reported as HalfBlock, so the opponent never gets a plain Block result
		// from Martin.
		return retVal == PunchResult.Block ? PunchResult.HalfBlock : retVal;
	}
	
	
	private PunchResult RecieveAttackAlteredLogic(Punch attackingPunch)
	{
		// Health at or below 5 counts as down; RecieveDamage forces it to -1 at that point.
		if (GetStateActive(BoxerState.Staggered) || GetStateActive(BoxerState.KnockedOut) || fHealth <= 5)	
			return PunchResult.Miss;
		
		// A clean block needs blockingState and the punch to share the same BlockUp bit (both high
		// or both low) and the punch not to be a special. The opponent then loses 1.5 stamina.
		if (blockingState != BlockBitmask.None && (blockingState & BlockBitmask.BlockUp) == (attackingPunch.AttackLocation & BlockBitmask.BlockUp) && attackingPunch.PunchType != AttackSoundType.Special)
		{
			ResetStagger();
			myOpponent.ReduceStamina(1.5f);
			return PunchResult.Block;
		}
		else if ((blockingState & attackingPunch.AttackLocation) > 0)
		{
			ResetStagger();
			
			TurnOn(BoxerState.InHit);
			
			string animBlock = GetBlockAnimByBitmask(blockingState);
			
			myOpponent.ReduceStamina(1.0f);
			
			AnimController.BlendAllActiveToWeight(0.0f, FADE_LENGTH);
			AnimController.Blend(animBlock, 0.5f, FADE_LENGTH);
			
			string animation = GetRecieveHitAnimation(attackingPunch.AttackLocation, AttackSoundType.Soft);
			AnimController.Blend(animation, 0.5f, FADE_LENGTH);
			
			AnimController.CrossFadeQueued(Idle, Mathf.Max(GetAnimTime(animation), GetAnimTime(animBlock)), FADE_LENGTH);
			
			RecieveDamage(attackingPunch, 0.5f);
			
			if (fHealth <= 5)
			{
				return PunchResult.Knockout;
			}
			else
			{
				return PunchResult.HalfBlock;
			}
		}
		else 
		{
		
			bool interruptCheck = true;
			
			// A punch of Martin's that has not landed yet may survive the hit. If WasInterrupted
			// says no, the result is Miss and no damage is taken.
			if (currentPunch.bInControl && currentPunch.GetStateActive(PunchState.HavePunched) == false)
			{
				interruptCheck = currentPunch.WasInterrupted();
			}
			
			if (interruptCheck)
			{	
				TurnOn(BoxerState.InHit);		
				
				RecieveDamage(attackingPunch);
				
				currentPunch.bInControl = false;
				
				if (fHealth <= 5)
				{
					return PunchResult.Knockout;
				}
				else
				{
					return PunchResult.Hit;
				}
				
			}
			else
			{
				if (fHealth <= 5)
				{
					return PunchResult.Knockout;
				}
				else
				{
					return PunchResult.Miss;
				}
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
		ClearAnimQueue();
		SetEndHitOpening(2.0f);
		bPunchQueued = false;
	}
	
	public override void RoundOver()
	{
		base.RoundOver();		
		bPunchQueued = false;
	}
	protected override void HandleKnockdown()
	{
		base.HandleKnockdown();
		bPunchQueued = false;
	}
	
	public override void OpponentStartingAttack(BlockBitmask location)
	{
		// A punch aimed at the exposed quadrant is left unblocked so it can land.
		if (PunchHitWeakSpot(location))
		{
			return;
		}
		
		// Leaves an active block or dodge in place.
		if (BoxerControlState != BoxerState.InBlockDodge)
		{
			BoxerControlState = BoxerState.Ready;
			
			AutoBlock(location, false);			
		}
	}	
	
	private bool PunchHitWeakSpot(BlockBitmask location)
	{
		
		// Compares only the BlockUp and BlockRight bits, which identify a quadrant when it has one
		// height bit and one side bit. It counts only while an opening is queued.
		if (bPunchQueued
			&& (location & BlockBitmask.BlockUp) == (weakSpot & BlockBitmask.BlockUp)
			&& (location & BlockBitmask.BlockRight) == (weakSpot & BlockBitmask.BlockRight))
		{
			return true;
		}
				
		return false;
	}
	
	public override bool Punch(BlockBitmask punchLocation)
	{
		// Returns false without punching while already punching, or while the opponent is
		// staggered or knocked out.
		if (BoxerInControl && currentPunch.bInControl == false
			&& myOpponent.GetStateActive(BoxerState.Staggered) == false
			&& myOpponent.GetStateActive(BoxerState.KnockedOut) == false)
		{
			ShowHitMarker(false);
			return PunchLogic(punchLocation);
		}
		return false;
	}
	
	
	
	private void InterruptQueue()
	{
		// Called for every hit taken: cancels the opening and schedules the next one 1 s later.
		bPunchQueued = false;
		SetEndHitOpening(1.0f);
	}
	
	
	protected override void RecieveDamage(Punch incomingPunch, float fDmgMod = 1.0f)
	{
		// This check must run before InterruptQueue, which clears bPunchQueued and would make
		// every hit miss the weak spot. Example: a partial block passes 0.5 and is off the weak
		// spot, giving 0.5 x 0.8 = 0.4 of the punch damage.
		if (PunchHitWeakSpot(incomingPunch.AttackLocation))
		{
			fDmgMod *= 1.3f;
		}
		else
		{
			fDmgMod *= 0.8f;
		}
		
		InterruptQueue();
		Stats.Instance.SetPunchHit(GetType());
		float fDamage = incomingPunch.Damage * fDmgMod;
		
		fHealth -= fDamage;
		// Any result at or below 5 is forced to -1, and that value is what the GUI receives.
		if (fHealth <= 5)
		{
			fHealth = -1;
		}
		
		GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, GetType());
		
		StaggerCounter -= fDamage;
		if (fHealth  <= 5)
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
		
	//This is the algorithm that picks which side we will punch
	public override BlockBitmask GetPunch()
	{
		// Two independent rolls pick height and side. A value of exactly 50 counts toward low or
		// left.
		float rand = UnityEngine.Random.Range(0.0f, 100.0f);
		float rand2 = UnityEngine.Random.Range(0.0f, 100.0f);
		
		BlockBitmask upDown = BlockBitmask.BlockUp;
		BlockBitmask leftRight = BlockBitmask.BlockRight;
	
		if (rand <= 50)
		{
			upDown = BlockBitmask.BlockDown;
		}
		
		if (rand2 <= 50)
		{
			leftRight = BlockBitmask.BlockLeft;
		}
		
		return upDown | leftRight;
	}
}

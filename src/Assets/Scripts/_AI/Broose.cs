/*
 * A boss AI that only takes damage in stages. It shows one allowed quadrant with a marker; punches
 * elsewhere are blocked and answered with a queued counter. Each attack on the allowed quadrant
 * counts down nHitsToStagger, while damage builds up in fDamageAccumulated without touching
 * health. When the count reaches zero, or a special lands, the stored damage is applied at once
 * and Broose enrages for ten seconds, ignoring non-special hits and punching whenever free. When
 * the rage ends, UpdateLoop throws the special punch.
 */
using UnityEngine;

public class Broose : AIBoxer
{
	private const float ENRAGE_TIME = 10.0f;
	/// <summary>
	/// Attack starts on the allowed quadrant still needed before stored damage is applied;
	/// ResetSequence sets it to 4 plus the round number.
	/// </summary>
	private int	nHitsToStagger = 4;
	private float fDamageAccumulated;
	private bool bPunchQueued;
	private float fEndEnrageTimeLeft;
	private bool bEnraged;
	
	private float fStartBlockTime = 0.0f;
	
	private float fEndHitOpeningTime = 0.0f;
	
	/// <summary>
	/// The one quadrant the opponent may hit without being blocked, re-picked after each allowed
	/// attack.
	/// </summary>
	private BlockBitmask allowedHitLocation;
	
	private bool bHammerTime;
	
	public Broose(GameObject broose)
	{
		this.myBoxer = broose;
		
		RigRootPath = "_:Broose_Rig/";
		
		InitEvents();

		CreateLeftHigh(14.0f);
		// None of Broose's punches can be interrupted by incoming hits.
		LeftHigh.bCanBeInterrupted = false;
		
		CreateRightHigh(16.0f);
		RightHigh.bCanBeInterrupted = false;
		
		CreateLeftLow(13.0f);
		LeftLow.bCanBeInterrupted = false;
		
		CreateRightLow(17.0f);
		RightLow.bCanBeInterrupted = false;
		
		CreateSpecial(30.0f, Sound.eSoundID.eSHitBroose);
		specialPunch.bCanBeInterrupted = false;
		
		ModifyClipSpeeds();
				
		SkinnedMeshCombine.CombineThisSkinnedMeshes(ref broose);
	}
	
	protected override void ModifyClipSpeeds()
	{
		AnimController.SetSpeed(AIBoxer.JabLowLeft, 1.0f);
		AnimController.SetSpeed(AIBoxer.JabLowRight, 0.9f);
		AnimController.SetSpeed(AIBoxer.JabHighLeft, 1.0f);
		AnimController.SetSpeed(AIBoxer.JabHighRight, 1.0f);
	}
	
	public override void Start()
	{
		base.Start();
		bEnraged = false;
		GetNextAllowable();
		// The opening before Broose punches scales with health: 100 health gives 2.5 seconds, 40
		// gives 1.6 seconds.
		SetEndHitOpening((fHealth/100f * 1.5f)+1);
	}
	
	protected void SetStartBlockTime(float fTime)
	{
		if(fStartBlockTime == 0.0f)
			fStartBlockTime = THE_TIME + fTime;
	}

	protected void SetEndHitOpening(float fTime)
	{
		fEndHitOpeningTime = THE_TIME + fTime;
	}
		
	protected override void UpdateLoop()
	{
		base.UpdateLoop();
		
		// The rage timer counts down in real frame time; EndEnrage runs on the first update after
		// it reaches zero.
		if(bEnraged && fEndEnrageTimeLeft > 0)
		{
			fEndEnrageTimeLeft -= Time.deltaTime;
		}
		else if(bEnraged)
			EndEnrage();
		
		// Priority order: the pending special, then nonstop punching while enraged, then the
		// regular block, counter and opening logic.
		if(bHammerTime && BoxerInControl && !currentPunch.bInControl)
		{
			UseSpecialPunch();
			bPunchQueued = false;
			bHammerTime = false;
		}
		else if(bEnraged && BoxerInControl && !currentPunch.bInControl)
		{
			Punch(GetPunch());
		}
		else //Regular state
		{
			if(BoxerInControl && fStartBlockTime > 0.0f && THE_TIME > fStartBlockTime)
			{
				DoRandomBlock();
				fStartBlockTime = 0.0f;
			}
			
			if(!currentPunch.bInControl && BoxerInControl && bPunchQueued)
			{
				if(Punch(GetPunch()))
					bPunchQueued = false;
			}
			
			if(BoxerInControl && !currentPunch.bInControl && fEndHitOpeningTime != 0.0f && fEndHitOpeningTime < THE_TIME)
			{
				// Only a punch that actually starts clears the opening and the hit count.
				if(Punch(GetPunch()))
				{
					fEndHitOpeningTime = 0.0f;
					ResetSequence();
				}
				ShowHitMarker(false);
			}
		}
	}
	
	private void EndEnrage()
	{
		bEnraged = false;
		// Ending the rage always arms the special punch for the next free update.
		bHammerTime = true;
		bPunchQueued = true;
	}
	
	public override void RoundOver()
	{
		base.RoundOver();
		ShowHitMarker(false);
		if(bEnraged)
			EndEnrage();
	}
	
	public override void EndRoundOrOpponentKD(bool bIsKD)
	{
		base.EndRoundOrOpponentKD(bIsKD);
		ShowHitMarker(false);
		if(bEnraged)
			EndEnrage();
	}
	
	public override BlockBitmask GetSuggestedUpDownDirection (BlockBitmask leftOrRight)
	{
		if((leftOrRight & allowedHitLocation) > 0)
			return allowedHitLocation;
		
		return base.GetSuggestedUpDownDirection(leftOrRight);
	}
	
	public override void ReturnControl()
	{
		// Outside a rage, returning control restarts the punch opening unless Broose was blocking
		// or dodging. A new allowed quadrant is chosen when its own punch is still in control and
		// no counter is waiting.
		if(!bEnraged)
		{
			if(!GetStateActive(BoxerState.InBlockDodge))
				SetEndHitOpening((fHealth/100f * 1.5f)+1);
									
			if(GetCurrentPunch().bInControl && !bPunchQueued)
			{
				GetNextAllowable();
			}
		}
		
		base.ReturnControl();
	}
	
	private void GetNextAllowable()
	{
		allowedHitLocation = GetPunch();
		PlaceHitMarker(true, allowedHitLocation);
	}
	
	public override void ResumeFightAfterRound()
	{
		base.ResumeFightAfterRound();
			
		ResetSequence();
		GetNextAllowable();
		fEndEnrageTimeLeft = 0.0f;
		bPunchQueued = false;
		SetEndHitOpening((fHealth/100f * 1.5f)+1);	
	}
	
	public override void OpponentStartingAttack(BlockBitmask location)
	{
		if(GetStateActive(BoxerState.KnockedOut))
			return;
		
		ShowHitMarker(false);
		
		if(!bEnraged)
		{
			// An attack off the allowed quadrant forces Broose into Ready, unless he is knocked
			// out or staggered. He blocks, loses all progress toward the stagger and queues a
			// counter.
			if(allowedHitLocation != location)
			{
				if(!GetStateActive(BoxerState.KnockedOut) && !GetStateActive(BoxerState.Staggered))
					BoxerControlState = BoxerState.Ready;
				
				Block(location);
				ResetSequence();
				bPunchQueued = true;
			}
			else
			{
				// The count drops at the start of an allowed attack, so by the time the last
				// allowed punch lands, RecieveDamage sees zero.
				nHitsToStagger--;
				
				if(nHitsToStagger > 0 && !bEnraged)
					GetNextAllowable();
			}
		}
	}
	
	private void ResetSequence()
	{
		// Round 1 needs 5 allowed hits, round 2 needs 6, and so on; stored damage is discarded.
		nHitsToStagger = 4 + ((BattleLevelManager)Game.Instance.GetLevelManager).nRoundNumber;
		fDamageAccumulated = 0;
	}
	
	public override PunchResult RecieveAttack (Punch attackingPunch)
	{
		// While enraged, only specials get through.
		if(bEnraged && attackingPunch.PunchType != AttackSoundType.Special)
			return PunchResult.Miss;
				
		return base.RecieveAttack (attackingPunch);
	}
	
	protected override void RecieveDamage (Punch incomingPunch, float fDmgMod = 0.7f)
	{
		Stats.Instance.SetPunchHit(this.GetType());
		
		// Every hit adds Damage times the modifier to the stored total. Health changes only when
		// the count is zero or the hit is a special. For example, in round 1 with a 0.7 modifier
		// and 10-damage punches, five allowed hits apply 35 at once.
		fDamageAccumulated += incomingPunch.Damage * fDmgMod;
		
		if(nHitsToStagger == 0 || incomingPunch.PunchType == AttackSoundType.Special)
		{
			fHealth -= fDamageAccumulated;
			
			if(fHealth <= 5)
				fHealth = -1;
			
			// Zeroing StaggerCounter makes the check below stagger Broose whenever the applied
			// damage leaves him above 5 health.
			StaggerCounter = 0;
			
			if(fHealth > 0)
			{
				// Enraging happens only if the applied damage leaves health above zero.
				fEndEnrageTimeLeft = ENRAGE_TIME;
				CrowdControl.Cheer(ENRAGE_TIME);
				bEnraged = true;
			
			}
			
			ShowHitMarker(false);
			GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, this.GetType());
			
			ResetSequence();
		}
		
		if(fHealth <= 5)
			HandleKnockdown();
		else if(StaggerCounter <= 0 || incomingPunch.PunchType == AttackSoundType.Heavy)
			Stagger(incomingPunch);
		else
			PlayHitAnimation(incomingPunch);
	}
	
	protected override void HandleKnockdown()
	{
		base.HandleKnockdown();
		ShowHitMarker(false);
	}
	
	public override BlockBitmask GetPunch()
	{	
		float fRandomNumber = Random.Range(0.0f, 100f);
		float fRandomNumber2 = Random.Range(0.0f, 100f);
		
		BlockBitmask maskUpDown = BlockBitmask.BlockUp;
		BlockBitmask maskLeftRight = BlockBitmask.BlockRight;
			
		if(fRandomNumber <= 50.0f)
			maskUpDown = BlockBitmask.BlockDown;
		
		if(fRandomNumber2 <= 50.0f)
			maskLeftRight = BlockBitmask.BlockLeft;
		
		return maskUpDown | maskLeftRight;
	}
}

/*
 * A boss AI that exposes one random quadrant at a time as a weak spot, shown by the colour of its
 * goggle lens and by a hit marker. UpdateLoop drives a timer: when it fires with no weak spot, it
 * either picks a new one through PickNextColor or throws a jab. When it fires with a weak spot
 * still open, it closes the spot and queues two counter punches. Punches aimed elsewhere than the
 * weak spot are blocked and also queue counters. RecieveDamage scales damage heavily toward the
 * weak spot and closes the spot on any hit. Queued punches are spent in UpdateLoop, with two at a
 * time sometimes traded for the special.
 */
using UnityEngine;


public class Bomber : AIBoxer
{
	private Color red = new Color(1.0f, 0.0f, 0.0f, 1.0f);
	private Color blue = new Color(0.0f, 0.0f, 1.0f, 1.0f);
	private Color black = new Color(0.0f, 0.0f, 0.0f, 1.0f);
	private Color white = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	/// <summary>
	/// The lens material, whose colour shows the current weak spot; normal is its starting colour,
	/// used to reset it.
	/// </summary>
	private Material goggles;
	private Color normal;
	
	/// <summary>
	/// Counter punches waiting to be thrown once the boxer is in control and idle.
	/// </summary>
	private int nPunchesQueued = 0;
	
	private float fStartBlockTime = 0.0f;
	
	private float fEndHitOpeningTime = 0.0f;
	private float fNextEventTime = 0.0f;
	
	/// <summary>
	/// The exposed quadrant; None means no weak spot is showing.
	/// </summary>
	private BlockBitmask Weakspot;

	public Bomber(GameObject bomber)
	{
		this.myBoxer = bomber;
		
		RigRootPath = "_:BomberBill_Rig/";
		
		InitEvents();
		
		// All four jabs deal 13; the special deals 40.
		CreateLeftHigh(13f);
		CreateRightHigh(13f);
		CreateLeftLow(13f);
		CreateRightLow(13f);
		
		CreateSpecial(40.0f, Sound.eSoundID.eSHitBill);
		
		ModifyClipSpeeds();
				
		SkinnedMeshCombine.CombineThisSkinnedMeshes(ref bomber);
		
		goggles = myBoxer.transform.FindChild("_:_:Bomber_Bill/_:_:Face_Mesh/_:_:Lens").renderer.material;
		// The lens colour is read before any weak-spot colour is applied, so normal holds the
		// default.
		normal = goggles.color;
		
		SetDamageTexture();
		
		// The first weak-spot or punch decision comes 3 seconds after construction.
		SetNextEventTime(3.0f);
	}
	
	protected override void ModifyClipSpeeds()
	{
		AnimController.SetSpeed(AIBoxer.JabLowLeft, 1.2f);
		AnimController.SetSpeed(AIBoxer.BlockHighLeft, 1.5f);
		AnimController.SetSpeed(AIBoxer.BlockHighRight, 1.5f);
		AnimController.SetSpeed(AIBoxer.BlockLowRight, 1.5f);
		AnimController.SetSpeed(AIBoxer.BlockLowLeft, 1.5f);
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	protected void SetStartBlockTime(float fTime)
	{
		// Only arms the deferred block if none is pending; 0 means unset.
		if(fStartBlockTime == 0.0f)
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
		
		if(BoxerInControl && fStartBlockTime > 0.0f && THE_TIME > fStartBlockTime)
		{
			DoRandomBlock();
			fStartBlockTime = 0.0f;
		}
				
		// If the weak spot is still open when the timer fires, no hit landed on it in time. The
		// spot is closed, and two counters are queued unless some are already waiting.
		if(fNextEventTime > 0.0f && THE_TIME > fNextEventTime && BoxerInControl && !currentPunch.bInControl)
		{
			if(Weakspot == BlockBitmask.None)
			{
				// Roughly even odds between showing a new weak spot and throwing a random jab.
				if(Random.Range(0.0f, 10.0f) > 5.0f)
					PickNextColor();
				else
					Punch(GetPunch());
			}
			else
			{
				if(nPunchesQueued == 0)
					nPunchesQueued = 2;
				
				Weakspot = BlockBitmask.None;
				goggles.color = normal;
			}
		}
			
		if(BoxerInControl && !currentPunch.bInControl && nPunchesQueued > 0)
		{
			int nRandomSpecial = Random.Range(0, 2);
			
			// With two or more queued punches, a coin flip spends both on the special punch;
			// otherwise one jab is thrown.
			if(nPunchesQueued >= 2 && nRandomSpecial != 0)
			{
				nPunchesQueued -= 2;	
				UseSpecialPunch();
				ShowHitMarker(false);
            }
			else
			{
				nPunchesQueued--;
				Punch(GetPunch());
			}
		}
		
		if(fEndHitOpeningTime != 0.0f && BoxerInControl && fEndHitOpeningTime < THE_TIME)
		{
			// Once the opening time has passed, this adds one more queued punch on every update
			// while the boxer is in control.
			nPunchesQueued++;
		}
		
	}
	
	private void PickNextColor()
	{
		if(GetStateActive(BoxerState.KnockedOut))
			return;
		
		Color newColor;
		
		// The integer Range gives 0 to 3, covering the four cases.
		int nRandomColor = Random.Range(0, 4);
		
		switch (nRandomColor)
		{
		case 0:
			Weakspot = BlockBitmask.BlockUp |BlockBitmask.BlockRight;
			newColor = red;
			break;
		case 1:
			Weakspot = BlockBitmask.BlockUp | BlockBitmask.BlockLeft;
			newColor = blue;
			break;
		case 2:
			Weakspot = BlockBitmask.BlockDown | BlockBitmask.BlockLeft;
			newColor = black;
			break;
		case 3:
			Weakspot = BlockBitmask.BlockDown | BlockBitmask.BlockRight;
			newColor = white;
			break;
		default:
			Weakspot = BlockBitmask.None;
			newColor = normal;
			break;
		}
		
		if(Weakspot != BlockBitmask.None)
			PlaceHitMarker(false, Weakspot);
		else
			ShowHitMarker(false);
		
		goggles.color = newColor;
		// The next timer event follows 1 to 3 seconds after showing a spot.
		fNextEventTime = THE_TIME + Random.Range(1.0f, 3.0f);
	}
	
	public override BlockBitmask GetSuggestedUpDownDirection (BlockBitmask leftOrRight)
	{
		// If the weak spot is on the requested side, the whole weak-spot quadrant is suggested;
		// otherwise the choice is random.
		if((this.Weakspot & leftOrRight) > 0)
			return Weakspot;
		
		return base.GetSuggestedUpDownDirection(leftOrRight);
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
	
	public override Texture2D SetDamageTexture ()
	{
		Texture2D damageTexture = base.SetDamageTexture();
		
		if(damageTexture)
		{    
	    	myBoxer.transform.FindChild("_:_:Bomber_Bill/_:_:Face_Mesh/_:_:Lens").renderer.material.SetTexture("_MainTex", damageTexture);
		}
		
		return damageTexture;
	}
	
	public override void OpponentStartingAttack(BlockBitmask location)
	{
		// With a spot open, an attack on any other quadrant is blocked and answered with two
		// queued counters. An attack on the spot itself is left unblocked. With no spot, a random
		// block is tried, which may not match the attack.
		if(Weakspot != BlockBitmask.None)
		{
			if(Weakspot != location && !currentPunch.bInControl && BoxerInControl)
			{
				Block(location);
				
				if(nPunchesQueued == 0)
					nPunchesQueued = 2;
			}
		}
		else if(BoxerInControl)
			DoRandomBlock();
	}
	
	public override bool Punch(BlockBitmask punchLocation)
	{
		// Stricter than the base version: it never chains a second punch while one is in control,
		// and it hides the marker.
		if(BoxerInControl && !currentPunch.bInControl && !this.myOpponent.GetStateActive(BoxerState.Staggered) && !this.myOpponent.GetStateActive(BoxerState.KnockedOut))
		{
			ShowHitMarker(false);
			return PunchLogic(punchLocation);
		}
		
		return false;
	}
	
	protected override void RecieveDamage (Punch incomingPunch, float fDmgMod = 1.0f)
	{
		// The modifier passed in, including 0.5 from a half block, is replaced. Specials count
		// 1.25, an exact weak-spot match 2.0 and anything else 0.3. A 10-damage punch therefore
		// does 20 on the weak spot and 3 elsewhere.
		if(incomingPunch.PunchType == AttackSoundType.Special)
			fDmgMod = 1.25f;
		else if(incomingPunch.AttackLocation == Weakspot)
			fDmgMod = 2.0f;
		else 
			fDmgMod = 0.3f;
		
		Stats.Instance.SetPunchHit(this.GetType());
		
		fHealth -= incomingPunch.Damage * fDmgMod;
			
		// Health at 5 or below is forced to -1 before it is reported to the GUI.
		if(fHealth <= 5)
			fHealth = -1;
		
		GuiListener.Instance.HealthChange((int)fHealth, (int)MAX_HEALTH, this.GetType());
		StaggerCounter -= incomingPunch.Damage * fDmgMod;
		
		// Any damage closes the weak spot and schedules the next event 1 to 3 seconds out.
		if(Weakspot != BlockBitmask.None)
		{
			Weakspot = BlockBitmask.None;
			ShowHitMarker(false);
			goggles.color = normal;
			
			fNextEventTime = THE_TIME + Random.Range(1.0f, 3.0f);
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
		goggles.color = normal;
		base.HandleKnockdown();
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

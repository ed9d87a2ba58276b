/*
 * Drives a computer-controlled boxer on top of the shared Boxer base by choosing punches, blocking
 * and resolving incoming hits against its current block. Incoming attacks go through
 * RecieveAttack, which compares the punch location with blockingState to pick a full block, half
 * block, hit or miss. Outgoing punches go from Punch to PunchLogic, which warns the opponent
 * through OpponentStartingAttack and then starts one of the four AIPunch objects. Subclasses must
 * call the Create methods before any fight logic runs, because they fill currentPunch, which most
 * methods read without a null check. On-screen hit markers are pooled and only shown or hidden
 * after creation.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AIBoxer : Boxer
{
	/// <summary>
	/// Holds the quadrant currently being blocked; None means not blocking. It is set at the end of
	/// Block and cleared in ReturnFromAvoid.
	/// </summary>
	public BlockBitmask	blockingState;
	
	public Player		myOpponent;
	public AIPunch		currentPunch;

	/// <summary>
	/// The four directional punches, built by the Create methods and restarted by the matching
	/// Punch method.
	/// </summary>
	protected AIPunch	LeftHigh;
	protected AIPunch	RightHigh;
	protected AIPunch	LeftLow;
	protected AIPunch	RightLow;

	public const string BlockHighLeft = "BlockHighLeft";
	public const string BlockHighRight = "BlockHighRight";
	public const string BlockLowLeft = "BlockLowLeft";
	public const string BlockLowRight = "BlockLowRight";
		
	protected const float AI_UPDATERATE = 0.5f;

	protected List<HitMarker> myHitMarker = new List<HitMarker>();
	
	protected Transform face;
	protected Transform spine;

	/// <summary>
	/// Local offsets for hit markers: the top offsets are applied from the head bone, the bottom
	/// offsets from the spine bone.
	/// </summary>
	protected Vector3 offsetTopLeft = new Vector3(0.58f, 0.25f, 0.0f);
	protected Vector3 offsetBottomLeft = new Vector3(0.44f, -0.28f, 0.51f);
	protected Vector3 offsetTopRight = new Vector3(-0.48f, 0.4f, 0.0f);
	protected Vector3 offsetBottomRight = new Vector3(-0.47f, -0.306f, -0.42f);

	/// <summary>
	/// The opponent may start this many attacks before the next one triggers a forced block; see
	/// OpponentStartingAttack.
	/// </summary>
	protected int NUM_HITS_TILL_BLOCKS = 4;
	protected int		nCurHitCount;
	/// <summary>
	/// Time until which every opponent attack is auto-blocked; while THE_TIME is below it,
	/// OpponentStartingAttack keeps blocking.
	/// </summary>
	protected float		fBlockTimeTimeout;
	protected AIPunch	specialPunch;

	private bool bAbleToGetUp = true;

	protected override void CustomLayerAssign()
	{
		base.CustomLayerAssign();
		// Each of the four block clips is put on animation layer 4.
		AnimController.SetLayer(BlockHighLeft, 4);
    	AnimController.SetLayer(BlockHighRight, 4);
        AnimController.SetLayer(BlockLowLeft, 4);
		AnimController.SetLayer(BlockLowRight, 4);
	}
	
	/// <summary>
	/// Sum of round number, knockdown count and a random -1, 0 or 1 from the integer Range. For
	/// example, round 3 with one knockdown gives 3 to 5. TryToGetUp uses this as the delay before
	/// the getup clip.
	/// </summary>
	public virtual int GetRecoveryTime()
	{
		int nReturnVal = 0;
		nReturnVal += ((BattleLevelManager)Game.Instance.GetLevelManager).nRoundNumber;
		nReturnVal += nKnockdowns;
		nReturnVal += Random.Range(-1, 2);
		return nReturnVal; 
	}
			
	public override void ResumeFightAfterRound()
	{
		base.ResumeFightAfterRound();
		nCurHitCount = 0;
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	protected override bool IsAvoiding()
	{
		if (blockingState != BlockBitmask.None)
			return true;
		return false;
	}
	
	public override void TryToGetUp ()
	{
		base.TryToGetUp ();
		
		// After StayDownBitch has been called, the getup is queued 999999 away, so the boxer does
		// not rise within a normal count.
		int nCountout = bAbleToGetUp ? GetRecoveryTime() : 999999;
		
		ClearAnimQueue();
		AnimController.CrossFadeQueued(GetUp, nCountout, FADE_LENGTH);
		// The camera goes back to "Normal" two units after the getup delay.
		Cam.GotoCam("Normal", 2, iTween.EaseType.easeInOutSine, nCountout+2);
	}
		
	public override void EndRoundOrOpponentKD(bool bIsKD)
	{
		// Markers are hidden before the base end-of-round handling runs.
		ShowHitMarker(false);
		
		base.EndRoundOrOpponentKD(bIsKD);
		
		if(bIsKD)
			myOpponent.SetDamageTexture();
	}
	
	protected override void HandleKnockdown()
	{
		ShowHitMarker(false);
		base.HandleKnockdown();
	}
		
	/// <summary>
	/// Ignores leftOrRight and returns BlockUp or BlockDown with equal odds. Bomber and Broose
	/// override it to point at their exposed quadrant.
	/// </summary>
	public virtual BlockBitmask GetSuggestedUpDownDirection(BlockBitmask leftOrRight)
	{
		BlockBitmask maskReturn = BlockBitmask.BlockDown;
		
		float fRange = Random.RandomRange(0.0f, 1.0f);
		
		if(fRange < 0.5f)
			maskReturn = BlockBitmask.BlockUp;
		
		return maskReturn;
	}
	
	public override Texture2D SetDamageTexture()
	{
		// The texture path is built from the opponent's ToString plus the damage suffix. If the
		// load yields nothing, the material is left unchanged and null is returned.
		string strTextureName = "Textures/Characters/Textures/"+Stats.Instance.GetOpponent().ToString() + GetDamageTexSuffix();
		
		Texture2D damageTexture = (Texture2D)ResourceCache.Load(strTextureName);
		
		if(damageTexture)
		{    
	    	myBoxer.renderer.material.SetTexture("_MainTex", damageTexture);
		}
		
		return damageTexture;
	}
		
	public override void HandleGetUp()
	{
		base.HandleGetUp();
		
		// Health after a getup is recomputed rather than restored.
		fHealth = GetHealthForAI();
	}

	/// <summary>
	/// 70, plus an integer from -5 to 4, minus 5 per round, minus 10 per knockdown. Round 1 with no
	/// knockdowns gives 60 to 69; round 2 after one knockdown gives 50 to 59.
	/// </summary>
	protected virtual float GetHealthForAI()
	{
		return (70 + Random.Range(-5, 5)) - (((BattleLevelManager)Game.Instance.GetLevelManager).nRoundNumber * 5) - (nKnockdowns * 10);
	}
	
	protected override void ReturnFromAvoid()
	{
		blockingState = BlockBitmask.None;		
	}
	
	public override PunchResult Attack(Punch myPunch)
	{
		return myOpponent.RecieveAttack(myPunch);
	}
	
	protected override void UpdateLoop()
	{
		base.UpdateLoop();
	}
	
	public void StayDownBitch()
	{
		bAbleToGetUp = false;
	}
	
	public override PunchResult RecieveAttack(Punch attackingPunch)
	{
		// While staggered, knocked out or at 5 health or below, every punch counts as a miss.
		if(GetStateActive(BoxerState.Staggered) || GetStateActive(BoxerState.KnockedOut) || fHealth <= 5 )
			return PunchResult.Miss;
		
		bool bActuallyBlock = false;
		
		// A full block needs every bit of blockingState to appear in the punch location, so a
		// high-left block stops only a high-left punch. Special punches are never fully blocked.
		if(blockingState != BlockBitmask.None && (blockingState & attackingPunch.AttackLocation) == blockingState)
		{
			if(attackingPunch.PunchType != AttackSoundType.Special)
				bActuallyBlock = true;
		}
		
		if(bActuallyBlock)
		{
			ResetStagger();
			
			// A clean block costs the attacker 1.5 stamina.
			myOpponent.ReduceStamina(1.5f);
			return PunchResult.Block;
		}
			
		// Partial overlap, for example a high-left block against a high-right punch, shares the
		// BlockUp bit. It gives a half block: both the block and the soft hit clips blend at 0.5
		// weight, the attacker loses 1 stamina, and damage is applied with a 0.5 modifier.
		if((blockingState & attackingPunch.AttackLocation) > 0)
		{
			ResetStagger();
			
			TurnOn(BoxerState.InHit);
			
			string sBlockAnim = GetBlockAnimByBitmask(blockingState);
			
			myOpponent.ReduceStamina(1.0f);
			
			AnimController.BlendAllActiveToWeight(0.0f, FADE_LENGTH);
			AnimController.Blend(sBlockAnim, 0.5f, FADE_LENGTH);
			
			string sHitAnim = GetRecieveHitAnimation(attackingPunch.AttackLocation, AttackSoundType.Soft);
			AnimController.Blend(sHitAnim, 0.5f, FADE_LENGTH);
			// Idle is queued after whichever of the two blended clips is longer.
			AnimController.CrossFadeQueued(Idle, Mathf.Max(GetAnimTime(sHitAnim), GetAnimTime(sBlockAnim)), FADE_LENGTH);
			
			RecieveDamage(attackingPunch, 0.5f);
			
			if(fHealth <= 5)
				return PunchResult.Knockout;
			
			return PunchResult.HalfBlock;
		}
		
		bool bPunchHit = true;
		
		// If this boxer's own punch is under way and has not landed yet, whether the incoming
		// punch connects is decided by WasInterrupted.
		if(currentPunch.bInControl && !currentPunch.GetStateActive(PunchState.HavePunched))
			bPunchHit = currentPunch.WasInterrupted();
		
		if(bPunchHit)
		{
			TurnOn(BoxerState.InHit);
			
		    RecieveDamage(attackingPunch);
			
			// A landed hit takes this boxer's punch out of control.
			currentPunch.bInControl = false;
			
			if(fHealth <= 5)
				return PunchResult.Knockout;
			
			return PunchResult.Hit;
		}
			
		if(fHealth <= 5)
			return PunchResult.Knockout;
	
        return PunchResult.Miss;
	}
	
	/// <summary>
	/// Each requested quadrant gets one marker, reusing pooled markers by index. The marker is
	/// attached to the head for up quadrants and the spine for down quadrants. At National rank
	/// nothing is placed unless overrideDiff is true.
	/// </summary>
	public virtual void PlaceHitMarker(bool overrideDiff, params BlockBitmask[] blockBitmask)
	{
		if(overrideDiff || Stats.Instance.GetRank() != eRank.National)
		{
			// The bones are looked up once and then cached in face and spine.
			if(this.face == null)
			{
				spine = myBoxer.transform.FindChild(RigRootPath + "_:Root/_:Spine");
				face = spine.FindChild("_:Chest/_:Neck/_:Head");
			}
			
			for(int i = 0; i < blockBitmask.Length; ++i)
			{
				// The pool grows by exactly one marker whenever the loop index reaches its size.
				if(myHitMarker.Count == i)
				{
					GameObject go = (GameObject)GameObject.Instantiate(ResourceCache.Load("Prefabs/Effects/HitMarker"));
					myHitMarker.Add(go.GetComponent<HitMarker>());	
				}
				
				// The marker animation is rewound and played at half speed each time the marker is
				// placed.
				myHitMarker[i].theAnimation["HitMarkerAnim"].time = 0.0f;
		        myHitMarker[i].theAnimation["HitMarkerAnim"].speed = 0.5f;
	    	    myHitMarker[i].theAnimation.Play("HitMarkerAnim");
				
				if((blockBitmask[i] & BlockBitmask.BlockUp) > 0)
				{
					if((blockBitmask[i] & BlockBitmask.BlockLeft) > 0)
						myHitMarker[i].Init(face, offsetTopLeft, -2.3561945f);
					else
						myHitMarker[i].Init(face, offsetTopRight, -0.5235988f);
				}
				else
				{
					if((blockBitmask[i] & BlockBitmask.BlockLeft) > 0)
						myHitMarker[i].Init(spine, offsetBottomLeft, 2.3561945f);
					else
						myHitMarker[i].Init(spine, offsetBottomRight, 0.7853982f);
				}
			}
			
			ShowHitMarker(true);
		}
	}
	
	protected void ShowHitMarker(bool show)
	{
		for(int i = 0; i < myHitMarker.Count; ++i)
		{
			// Hiding only disables the child mesh, so pooled markers keep their placement for
			// reuse.
			myHitMarker[i].GetComponent<HitMarker>().childMesh.enabled = show;
		}
	}
	
	/// <summary>
	/// Counts attack starts. On the fifth start in a row (the count goes above 4), it opens a
	/// random 3 to 6 second window, resets the count and forces a block. During that window every
	/// further start also forces a block and resets the count.
	/// </summary>
	public override void OpponentStartingAttack(BlockBitmask location)
	{
		nCurHitCount++;
		
		if(nCurHitCount > NUM_HITS_TILL_BLOCKS || fBlockTimeTimeout > THE_TIME)
		{
			if(nCurHitCount > NUM_HITS_TILL_BLOCKS)
				fBlockTimeTimeout = THE_TIME + Random.Range(3f, 6f);
			
			nCurHitCount = 0;
			
			AutoBlock(location, true);
		}	
	}
		
	/// <summary>
	/// Blocks a random quadrant from GetPunch, only when not paused, in control and not punching.
	/// </summary>
	protected void DoRandomBlock()
	{
		if(!isPaused && BoxerInControl && !currentPunch.bInControl)
			Block(GetPunch());
	}
	
	protected string GetBlockAnimByBitmask(BlockBitmask blockDirection)
	{
		if((blockDirection & BlockBitmask.BlockUp) > 0)
		{
			if((blockDirection & BlockBitmask.BlockLeft) > 0)
				return BlockHighLeft;
			
			return BlockHighRight;
		}
		
		if((blockDirection & BlockBitmask.BlockLeft) > 0)
			return BlockLowLeft;
		
		return BlockLowRight;
	}
	
	protected void Block(BlockBitmask blockDirection)
	{
		if (isPaused)
			return;
			
		// Operator precedence groups this as BoxerInControl OR (side test AND not staggered AND
		// not knocked out). When out of control, the block goes ahead only if the new direction's
		// left bit matches the current block's right bit.
		if(BoxerInControl || ((blockDirection & BlockBitmask.BlockLeft) > 0) == ((blockingState & BlockBitmask.BlockRight) > 0) && !GetStateActive(BoxerState.Staggered) && !GetStateActive(BoxerState.KnockedOut))
		{
			if(currentPunch.bInControl)
				return;
			
			string strAnim = GetBlockAnimByBitmask(blockDirection);
			
			// If the rig has no clip for this quadrant, the call does nothing and blockingState is
			// unchanged.
			if(!AnimController.HasClip(strAnim))
				return;
			
			TurnOn(BoxerState.InBlockDodge);
			
			float fTime = GetAnimTime(strAnim);
					
			AnimController.CrossFade(strAnim, FADE_LENGTH);
			AnimController.CrossFadeQueued(Idle, fTime, FADE_LENGTH);
			
			// Avoidance ends when the clip does. Control returns after the clip plus the avoid
			// recovery time.
			SetReturnAvoidTime(fTime);
			SetReturnControlTime(fTime + GetAvoidRecoveryTime());
			
			blockingState = blockDirection;
		}
	}
		
	protected void AutoBlock(BlockBitmask attackingPunch, bool bOverride = false)
	{
		if(BoxerInControl || bOverride)
			Block(attackingPunch);
	}
	
	public virtual bool Punch(BlockBitmask punchLocation)
	{
		if(BoxerInControl)
		{
			// While a punch is in control, a new one is allowed only with the other hand: a left
			// request when the current punch is on the right, or the reverse.
			if(!currentPunch.bInControl || ((punchLocation & BlockBitmask.BlockLeft) > 0) == ((currentPunch.AttackLocation & BlockBitmask.BlockRight) > 0))
			{
				if(!myOpponent.GetStateActive(BoxerState.Staggered) && !myOpponent.GetStateActive(BoxerState.KnockedOut))
					return PunchLogic(punchLocation);
			}
		}
		
		return false;
	}
	
	protected bool PunchLogic(BlockBitmask punchLocation)
	{
		// The opponent is told about the attack before the punch starts, so it can block during
		// the windup.
		myOpponent.OpponentStartingAttack(punchLocation);
		
		if((punchLocation & BlockBitmask.BlockUp) > 0)
		{
			if((punchLocation & BlockBitmask.BlockLeft) > 0)
				PunchLeftHigh();
			else
				PunchRightHigh();
		}
		else
		{
			if((punchLocation & BlockBitmask.BlockLeft) > 0)
				PunchLeftLow();
			else
				PunchRightLow();
		}
		
		return true;
	}
	
	public override Punch GetCurrentPunch()
	{
		return currentPunch;
	}
	
	/// <summary>
	/// Two independent 50/50 draws pick up or down and left or right, so each of the four quadrants
	/// comes out about a quarter of the time.
	/// </summary>
	public virtual BlockBitmask GetPunch()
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
	
	public virtual void UseSpecialPunch()
	{
		// Allowed unless the special punch is the one currently in control. BoxerInControl is not
		// checked here.
		if(currentPunch != specialPunch || !currentPunch.bInControl)
		{
			if(!myOpponent.GetStateActive(BoxerState.Staggered) && !myOpponent.GetStateActive(BoxerState.KnockedOut))
			{
				// The special is announced to the opponent as a plain BlockUp attack.
				this.myOpponent.OpponentStartingAttack(BlockBitmask.BlockUp);
				
				currentPunch = (AIPunch)specialPunch.StartPunch(AnimController);
			}
		}
	}
	
	protected override void PunchLeftHigh()
	{
		currentPunch = (AIPunch)LeftHigh.StartPunch(AnimController);
	}
	
	protected override void PunchRightHigh()
	{
		currentPunch = (AIPunch)RightHigh.StartPunch(AnimController);
	}
	
	protected override void PunchLeftLow()
	{
		currentPunch = (AIPunch)LeftLow.StartPunch(AnimController);
	}
	
	protected override void PunchRightLow()
	{
		currentPunch = (AIPunch)RightLow.StartPunch(AnimController);
	}
			
	protected void CreateSpecial(float damage, BlockBitmask AttackLocation, 
		Sound.eSoundID eSpecialSound = Sound.eSoundID.eBell)
	{
		// The special punch does not set currentPunch until UseSpecialPunch starts it.
		specialPunch = new AIPunch(this, Special, AttackLocation, damage, eSpecialSound);
	}
	
	/// <summary>
	/// Overload that places the special punch high right.
	/// </summary>
	protected void CreateSpecial(float damage, 
		Sound.eSoundID eSpecialSound = Sound.eSoundID.eBell)
	{
		specialPunch = new AIPunch(this, Special, BlockBitmask.BlockUp | BlockBitmask.BlockRight, damage, eSpecialSound);
	}
			
	protected void CreateLeftHigh(float damage)
	{	
		// Each Create method also assigns currentPunch, so after construction currentPunch is the
		// last punch created and is not null.
		currentPunch = LeftHigh = new AIPunch(this, JabHighLeft, BlockBitmask.BlockUp | BlockBitmask.BlockLeft, damage, Sound.eSoundID.eSoundID_NULL);
	}
		
	protected void CreateRightHigh(float damage)
	{
		currentPunch = RightHigh = new AIPunch(this, JabHighRight, BlockBitmask.BlockUp | BlockBitmask.BlockRight, damage, Sound.eSoundID.eSoundID_NULL);
	}
	
	protected void CreateLeftLow(float damage)
	{	
		currentPunch = LeftLow = new AIPunch(this, JabLowLeft, BlockBitmask.BlockDown | BlockBitmask.BlockLeft, damage, Sound.eSoundID.eSoundID_NULL);
	}
		
	protected void CreateRightLow(float damage)
	{
		currentPunch = RightLow = new AIPunch(this, JabLowRight, BlockBitmask.BlockDown | BlockBitmask.BlockRight, damage, Sound.eSoundID.eSoundID_NULL);
	}
}

/*
 * Implements an AI boxer that never blocks and defends only by dodging through dodgeState. When
 * bShouldPunch is set, it throws random low punches on a timer. The constructor builds zero-damage
 * jabs and a 1000-damage special that cannot be interrupted, scales the model up, and sets up
 * character parts from CharacterModel. It then tints and combines the meshes and switches their
 * materials to an unlit grey shader. Low punches show a side-specific effect group, which Attack,
 * knockdown, round end and an interrupting hit hide again. Through ISlowable, other code can slow
 * its animation speeds and restore them later.
 */
using System;
using UnityEngine;

public class Shadow : AIBoxer, ISlowable
{
	public const string DodgeLeft = "DodgeLeft";
	public const string DodgeRight = "DodgeRight";
	public const string DodgeBack = "DodgeBack";
	public const string HitHighLeftBig = "HitHighLeftBig";
	public const string HitHighRightBig = "HitHighRightBig";
	public const string HitLowLeftBig = "HitLowLeftBig";
	public const string HitLowRightBig = "HitLowRightBig";
	
	public const float DODGE_ROTATE = 15;
	/// <summary>
	/// Stamina cap: Start reports fStamina against it, and ResumeFightAfterKD clamps stamina to it.
	/// </summary>
	public const float MAX_STAM = 20;

	/// <summary>
	/// Tint given to each skinned mesh before combining, with alpha 0.88.
	/// </summary>
	public static Color ColorShadow = new Color(0.35f, 0.35f, 0.35f, 0.88f);
	/// <summary>
	/// Non-None while dodging. RecieveAttack turns a punch into a Dodge when this shares a bit with
	/// the punch's whereDodgable.
	/// </summary>
	public DodgeBitmask dodgeState;

	/// <summary>
	/// Damage factor passed to RecieveDamage for every punch this boxer takes.
	/// </summary>
	public float fDmgMod;

	/// <summary>
	/// Gates the timed attack in UpdateLoop. While it is false, no punch is thrown and the timer is
	/// not moved.
	/// </summary>
	public bool bShouldPunch;
	/// <summary>
	/// Starts as the absolute time 1.0; SetNextEventTime later stores THE_TIME plus a delay.
	/// </summary>
	private float fNextEventTime = 1.0f;
	
	/// <summary>
	/// Together with fPowerMeterMult, this scales GetPowerDamage.
	/// </summary>
	private float fPowerMeter = 1.0f;
	private float fPowerMeterMult = 1.0f;
	
	private float fRecoveryEndTime;

	protected float fStamina = MAX_STAM;
	
	protected float fStaminaRegenRate;	
	
	private float fLerpColorProgress;
	private float fTimeToStartPunch;
	
	private BlockBitmask thePunchDirection;
	
	private Color originalColor;
	private Color targetColor;
	private Color startColor;	

	bool bCanUseStarpower = true;
	
	eStar theTutorialStarOverride = eStar.None;
	
	public Shadow(GameObject inBoxer)
	{
		myBoxer = inBoxer;
		InitEvents();

		// These call this class's own Create methods, which use no hit sound and here get 0
		// damage. Each one also makes its punch current, so the last punch created is current
		// after construction.
		CreateLeftHigh(0);
		CreateRightHigh(0);
		CreateLeftLow(0);
		CreateRightLow(0);

		inBoxer.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
		
		// Without a Special clip the constructor stops here. The special punch, clip speeds, part
		// setup, tint and shader changes are then all skipped.
		if (AnimController.HasClip(Special) == false)
		{
			return;
		}
		
		// Hits high right for 1000 and cannot be interrupted.
		specialPunch = new AIPunch(this, Special, BlockBitmask.BlockUp | BlockBitmask.BlockRight, 1000, Sound.eSoundID.eSpecialPlayerHit);
		specialPunch.bCanBeInterrupted = false;
		
		ModifyClipSpeeds();
		
		CustomizeMesh.ActivateCurrentCharParts(inBoxer, CharacterModel.Instance.GetCharacterStructure());
		
		
		//This is with the hair
		SkinnedMeshRenderer [] skinnedMeshes =  myBoxer.GetComponentsInChildren<SkinnedMeshRenderer>();
		// The first pass sets every skinned mesh to white. The second pass copies the primary UVs
		// into uv2 and applies ColorShadow, before the meshes are combined.
		foreach(SkinnedMeshRenderer m in skinnedMeshes)
		{
			m.renderer.material.color = new Color(1.0f, 1.0f,1.0f);
		}

						   
		//This is for the shadow one
		skinnedMeshes =  myBoxer.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach(SkinnedMeshRenderer m in skinnedMeshes)
		{
			m.sharedMesh.uv2 = m.sharedMesh.uv;
			m.renderer.material.color = ColorShadow;
		}
		
		SkinnedMeshCombine.CombineThisSkinnedMeshes(ref inBoxer);
		
		// Shader and color are set on shared materials, so in Unity they change every renderer
		// using those materials, both on the combined object and on each child MeshRenderer.
		Shader shader = Shader.Find("Unlit/Colored");
		Color color = new Color(0.51953125f, 0.51953125f, 0.51953125f, 1.0f);

		inBoxer.renderer.sharedMaterial.shader = shader;
		inBoxer.renderer.sharedMaterial.color = color;
		
		MeshRenderer [] meshCollection = inBoxer.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer meshs in meshCollection)
		{
			meshs.sharedMaterial.shader = shader;
			meshs.sharedMaterial.color = color;
		}

	}
	
	protected override void CustomLayerAssign()
	{
		base.CustomLayerAssign();
		
		// Dodges go on layer 4 and the big hit reactions on layer 6.
		AnimController.SetLayer(DodgeLeft, 4);
		AnimController.SetLayer(DodgeBack, 4);
		AnimController.SetLayer(DodgeRight, 4);
		
		AnimController.SetLayer(HitHighLeftBig, 6);
		AnimController.SetLayer(HitHighRightBig, 6);
		AnimController.SetLayer(HitLowLeftBig, 6);
		AnimController.SetLayer(HitLowRightBig, 6);
	}
	protected void SetNextEventTime(float fTime)
	{
		fNextEventTime  = THE_TIME + fTime;
	}
	
	
	
	public override void Start()
	{
		base.Start();
		GuiListener.Instance.StaminaChange((int)fStamina, (int)MAX_STAM, GetType());		
	}
	
	public bool IsItAHairMesh(string sMeshName)
	{
		// True only for the seven listed mesh names; any other name, null included, gives false.
		bool retVal = false;
		
		switch (sMeshName)
		{
			case "_:_:CurlyBob":
			case "_:_:PiggyTails":
			case "_:_:SideBun":
			case "_:_:Bowl":
			case "_:_:BroomStache":
			case "_:_:Flip":
			case "_:_:MuttonChop":
			retVal = true;
			break;
			
			default:
			break;
		}	

		return retVal;
	}
	
	
	/// <summary>
	/// Empty, so the base get-up logic is not run for this boxer.
	/// </summary>
	public override void TryToGetUp()
	{
	}
	
	protected float GetRoundMod()
	{
		float fRoundMod = 0;
		// The cast throws if the level manager is not a BattleLevelManager. Round 2 gives -10,
		// round 3 gives -25, and round 1 or any other number gives 0.
		switch(((BattleLevelManager)Game.Instance.GetLevelManager).nRoundNumber)
		{
			case 1:
			break;
			
			case 2:
			{
				fRoundMod = -10.0f;
			}
			break;
			
			case 3:
			{
				fRoundMod = -25.0f;
			}
			break;
			
			default:
			break;			
		}
		
		return fRoundMod;
	}

	
	public override void ReturnControl()
	{
		base.ReturnControl();
	}
	
	protected override void ModifyClipSpeeds()
	{
		
		// Low small-hit reactions are pointed at the big low clips, so playing HitLowLeftSmall or
		// HitLowRightSmall plays the big versions.
		HitLowLeftSmall = HitLowLeftBig;
		HitLowRightSmall = HitLowRightBig;
		
		{
			
			
			AnimController.SetSpeed(DodgeLeft, 1.2f);
			AnimController.SetSpeed(DodgeBack, 0.65f);
			AnimController.SetSpeed(DodgeRight, 1.2f);

			AnimController.SetSpeed(JabHighLeft, 1.35f);
			AnimController.SetSpeed(JabHighRight, 1.35f);
			
			AnimController.SetSpeed(JabLowRight, 1.0f);
			AnimController.SetSpeed(JabLowLeft, 1.0f);
			
			AnimController.SetSpeed(StaggerHighLeft, 1.40f);
			AnimController.SetSpeed(StaggerHighRight, 1.40f);
			AnimController.SetSpeed(StaggerLowLeft, 1.40f);
			AnimController.SetSpeed(StaggerLowRight, 1.40f);
			
		}
	}
	
	public void SlowAnimationSpeed(float fSpeed)
	{
		AnimController.SetAllSpeeds(fSpeed);
	}
	
	/// <summary>
	/// Restores the speeds saved before slowing and resets the control return time to 0.
	/// </summary>
	public void ResumeAnimationSpeeds()
	{
		AnimController.SetBackAllPreviousSpeeds();
		SetReturnControlTime(0);
	}
	
	
    /// <summary>
    /// Empty: this boxer never auto-blocks and relies on dodgeState instead.
    /// </summary>
    public override void OpponentStartingAttack(BlockBitmask location)
    {
    }
	
	public override void UseSpecialPunch()
	{
		currentPunch = specialPunch.StartPunch(AnimController) as AIPunch;
		
	}	
	
	protected override bool IsAvoiding()
	{
		if (dodgeState != DodgeBitmask.None)
		{
			return true;
		}
		else
		{
			return false;
		}		
	}
	protected override void ReturnFromAvoid()
	{
		dodgeState = DodgeBitmask.None;
	}
			
	public override bool Punch(BlockBitmask punchLocation)
	{
		
		// BlockUp selects high, otherwise low; BlockLeft selects left, otherwise right. Down|Right
		// gives PunchRightLow, and None also falls through to PunchRightLow. Always returns true.
		if ( (punchLocation & BlockBitmask.BlockUp) > 0 )
		{
			if ( (punchLocation & BlockBitmask.BlockLeft) > 0 )
			{
				PunchLeftHigh();
			}
			else
			{
				PunchRightHigh();
			}			
		}
		else
		{
			if ( (punchLocation & BlockBitmask.BlockLeft) > 0 )
			{
				PunchLeftLow();
			}
			else
			{
				PunchRightLow();
			}			
		}
		
		
		return true;
	}
	
	protected override void UpdateLoop()
	{
		base.UpdateLoop();
		
		// Runs only when the timer has passed, this boxer is in control and no punch is in
		// progress.
		if (fNextEventTime > 0 
			&& THE_TIME > fNextEventTime
			&& BoxerInControl
			&& currentPunch.bInControl == false)
		{
			if (bShouldPunch)
			{
				// A roll above 50 throws low left, otherwise low right. The next attack is
				// scheduled 2.5 s later.
				float fHit = UnityEngine.Random.Range(0.0f,100.0f);
				if (fHit > 50)
				{
					Punch(BlockBitmask.BlockDown | BlockBitmask.BlockLeft);
				}
				else
				{
					Punch(BlockBitmask.BlockDown | BlockBitmask.BlockRight);
				}
				SetNextEventTime(2.5f);
			}
		}
	}
		
	protected override void HandleKnockdown()
	{
		base.HandleKnockdown();
		Fx.HideGroup(Fx.eGroup.PunchActivatedShadow);
		Fx.HideGroup(Fx.eGroup.PunchActivatedShadowLeft);
		
		// Returns to the original color at full opacity.
		targetColor = originalColor;
		targetColor.a = 1.0f;
	}
		
	public override void EndRoundOrOpponentKD(bool bIsKD)
	{
		base.EndRoundOrOpponentKD(bIsKD);
		
		Fx.HideGroup(Fx.eGroup.PunchActivatedShadow);
		Fx.HideGroup(Fx.eGroup.PunchActivatedShadowLeft);
		
	}
	
	
	
	public override Texture2D SetDamageTexture()
	{
		// Builds a path such as Textures/Characters/Textures/FemaleCharacter followed by the
		// damage suffix. Nothing is loaded when the suffix is empty.
		string str = (CharacterModel.Instance.GetGender() == CharacterModel.eGender.Female) ? "Female" : "Main";
		
		str += "Character";
		
		string textureSuffix = GetDamageTexSuffix();
		if (textureSuffix != string.Empty)
		{
			string path = "Textures/Characters/Textures/" + str + textureSuffix;
			
			// The decal slot is set only when the texture loads. The result, possibly null, is
			// returned either way.
			Texture2D texture = ResourceCache.Load(path) as Texture2D;
			if (texture)
				myBoxer.renderer.material.SetTexture("_Decal", texture);
			
			return texture;
		}
		return null;
	}
	
	public override void ResumeFightAfterKD()
	{
		base.ResumeFightAfterKD();
		bShouldGoToRecovery = false;

		targetColor = originalColor;

		// Adds 10 stamina up to the cap of 20: 14 becomes 20, and 5 becomes 15.
		fStamina = Mathf.Min(MAX_STAM, fStamina + 10);
	
		TurnOff(BoxerState.InRecovery);
	}
	
	public override void ResumeFightAfterRound()
	{
		base.ResumeFightAfterRound();
		targetColor = originalColor;
		
		// Heals 3 per collected star, clamped to the range 0 to MAX_HEALTH. For example, 40 health
		// with 5 stars becomes 55.
		fHealth = Mathf.Clamp(fHealth + Stats.Instance.TotalStarsCollected() * 3, 0, MAX_HEALTH);
	}
	
	
	public float GetPowerDamage()
	{
		// Multiplies the meter, its multiplier and a random factor from 0.8 to 1.2. With both at
		// their initial 1.0, the result lies between 0.8 and 1.2.
		return fPowerMeter * fPowerMeterMult * UnityEngine.Random.Range(0.8f, 1.2f);
	}
	

	protected override void PunchLeftHigh()
	{
		currentPunch = LeftHigh.StartPunch(AnimController) as AIPunch;
	}
	
	protected override void PunchRightHigh()
	{
		currentPunch = RightHigh.StartPunch(AnimController) as AIPunch;
	}
	
	/// <summary>
	/// Only low punches show the charged effect, on the punching hand's side; high punches show
	/// none.
	/// </summary>
	protected override void PunchLeftLow()
	{
		currentPunch = LeftLow.StartPunch(AnimController) as AIPunch;
		Fx.PlayGroup(Fx.eGroup.PunchActivatedShadowLeft, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Left));
	}
	
	protected override void PunchRightLow()
	{
		currentPunch = RightLow.StartPunch(AnimController) as AIPunch;
		Fx.PlayGroup(Fx.eGroup.PunchActivatedShadow, new Fx.FxInfo(this, myAnimEvents, Fx.eSideFilter.Right));
	}

    public override PunchResult Attack(Punch myPunch)
    {
		// The charged effects are hidden as the punch reaches the opponent, whatever the result.
		Fx.HideGroup(Fx.eGroup.PunchActivatedShadow);
		Fx.HideGroup(Fx.eGroup.PunchActivatedShadowLeft);
		
        return myOpponent.RecieveAttack(myPunch);
    }
	
	public override PunchResult RecieveAttack(Punch attackingPunch)
	{
		
		if (GetStateActive(BoxerState.Staggered) || GetStateActive(BoxerState.KnockedOut))
		{
			return PunchResult.Miss;
		}
			
		// During a star-power counter with a punch start time set, the opponent is paused and the
		// hit misses.
		if (GetStateActive(BoxerState.STARPOWER_COUNTER) && fTimeToStartPunch > 0)
		{
			myOpponent.Pause();
			return PunchResult.Miss;
		}
		
		// The cast requires the incoming punch to be an AIPunch. Any overlap between dodgeState
		// and the punch's whereDodgable counts as a dodge.
		if (dodgeState != DodgeBitmask.None && (dodgeState & ((AIPunch)attackingPunch).whereDodgable) > 0)
		{
			ResetStagger();
			
			return PunchResult.Dodge;			
		} 
		
		TurnOn(BoxerState.InHit);

		bool interruptCheck = true;
		
		// An unlanded punch of this boxer's may survive the hit through WasInterrupted; either way
		// its charged effects are hidden.
		if (currentPunch.bInControl && currentPunch.GetStateActive(PunchState.HavePunched) == false)
		{
			interruptCheck = currentPunch.WasInterrupted();
			
			Fx.HideGroup(Fx.eGroup.PunchActivatedShadow);
			Fx.HideGroup(Fx.eGroup.PunchActivatedShadowLeft);            
			
		}
		
		if (interruptCheck)
		{	
			RecieveDamage(attackingPunch, fDmgMod);
			currentPunch.bInControl = false;
		}
		
				
		// Knockout is checked even when no damage was taken. Otherwise the result is Hit,
		// including when the punch was not interrupted and no damage was dealt.
		if (fHealth <= 5)
		{
			return PunchResult.Knockout;
			
		}
		
		return PunchResult.Hit;
	}

	public override Punch GetCurrentPunch()
	{
		return currentPunch;
	}
	protected void CreateLeftHigh(float damage) 
	{
		// Skips creation when the clip is missing, leaving LeftHigh and currentPunch as they were.
		if (AnimController.HasClip(JabHighLeft) == false)
		{
			return;
		}

		currentPunch = LeftHigh = new AIPunch(this, JabHighLeft, BlockBitmask.BlockUp | BlockBitmask.BlockLeft, damage, Sound.eSoundID.eSoundID_NULL);
	}
	
	protected void CreateRightHigh(float damage) 
	{
		if (AnimController.HasClip(JabHighRight) == false)
		{
			return;
		}
		
		currentPunch = RightHigh = new AIPunch(this, JabHighRight,  BlockBitmask.BlockUp | BlockBitmask.BlockRight, damage, Sound.eSoundID.eSoundID_NULL);
	}
	
	protected void CreateLeftLow(float damage)  
	{
		if (AnimController.HasClip(JabLowLeft) == false)
		{
			return;
		}
		
		currentPunch = LeftLow = new AIPunch(this, JabLowLeft, BlockBitmask.BlockDown | BlockBitmask.BlockLeft, damage, Sound.eSoundID.eSoundID_NULL);
	}
	
	protected void CreateRightLow(float damage)  
	{
		if (AnimController.HasClip(JabLowRight) == false)
		{
			return;
		}
		
		currentPunch = RightLow = new AIPunch(this, JabLowRight, BlockBitmask.BlockDown | BlockBitmask.BlockRight, damage, Sound.eSoundID.eSoundID_NULL);
	}

}

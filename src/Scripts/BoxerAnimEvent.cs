/*
 * Turns a boxer's animation events into gameplay: it marks punches uninterruptable, cues the
 * opponent's dodge, resolves hits into effects, stats and camera shake, handles knockdown and
 * getting up, and plays sounds. The handlers are private and nothing here calls them, so they are
 * reached by name from animation clips. Most of them act on myBoxer's current punch, and hit
 * effects pick a side from that punch's AttackLocation bits and whether the matching hand
 * transform is set.
 */
using UnityEngine;

public class BoxerAnimEvent : AnimEvents
{
    /// <summary>
    /// Only NoLongerInterruptable, DodgeQueue and AttackTime check this for null; the other
    /// handlers dereference it directly.
    /// </summary>
    public Boxer myBoxer;
    public string RigRoot;

    /// <summary>
    /// A null hand disables side-specific hit effects for that side, so a hit falls through to the
    /// other side's check or plays no effect.
    /// </summary>
    public Transform HandLeft;
    public Transform HandRight;
	public Transform Head;
	public Transform Body;

    public BoxerAnimEvent()
    {
    }
	
	private void NoLongerInterruptable() 
	{
		if( myBoxer != null )
		{
			myBoxer.GetCurrentPunch().SetNoLongerInterruptable();
		}
	}
	
	private void DodgeQueue()
	{
		// Any boxer whose exact type is not Player is cast to AIBoxer, and its opponent is told
		// where the punch is aimed so it can queue a dodge.
		if( myBoxer != null &&
			myBoxer.GetType() != typeof(Player) )
		{
			((AIBoxer) myBoxer).myOpponent.DodgeQueue( myBoxer.GetCurrentPunch().AttackLocation );
		}
	}

	private void AttackTime( AttackSoundType theAttackSound )
	{
		if( myBoxer != null )
		{
            // don't do hits if the punch is still blending in	
            ClipHolder punchClip = myBoxer.AnimController.GetClipHolder( myBoxer.GetCurrentPunch().myClip );
            // At a weight of 0.6, for example, the method returns before counting the punch,
            // calling its event or playing effects.
            if( punchClip.Weight < 0.85f )
            {
                return;
            }
            
            Stats.Instance.SetPunchThrown( myBoxer.GetType() );

			// The punch event runs before PunchResult is read, so the result reflects whatever
			// that call decided.
			myBoxer.GetCurrentPunch().CallEvent( theAttackSound );
			PunchResult result = myBoxer.GetCurrentPunch().PunchResult;

			if( result == PunchResult.Hit )
			{
				// apply different fxs based on what was hit
				if( (myBoxer.GetCurrentPunch().AttackLocation & BlockBitmask.BlockLeft) != 0 && HandLeft != null )
				{
					if( (myBoxer.GetCurrentPunch().AttackLocation & BlockBitmask.BlockUp) != 0 )
					{
						switch( theAttackSound )
						{
							case AttackSoundType.Heavy:
								Fx.PlayGroup( Fx.eGroup.HitHeadHeavy, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Left) );
								break;
							case AttackSoundType.Special:
								Fx.PlayGroup( Fx.eGroup.HitHeadSpecial, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Left) );
								break;
							default:
								Fx.PlayGroup( Fx.eGroup.HitHeadLight, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Left) );
								break;
						}
					}
					else if( (myBoxer.GetCurrentPunch().AttackLocation & BlockBitmask.BlockDown) != 0 )
					{
						switch( theAttackSound )
						{
							case AttackSoundType.Heavy:
								Fx.PlayGroup( Fx.eGroup.HitBodyHeavy, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Left) );
								break;
							case AttackSoundType.Special:
								Fx.PlayGroup( Fx.eGroup.HitBodySpecial, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Left) );
								break;
							default:
								Fx.PlayGroup( Fx.eGroup.HitBodyLight, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Left) );
								break;
						}
					}
				}
				
				else if( (myBoxer.GetCurrentPunch().AttackLocation & BlockBitmask.BlockRight) != 0 && HandRight != null )
				{
					if( (myBoxer.GetCurrentPunch().AttackLocation & BlockBitmask.BlockUp) != 0 )
					{
						switch( theAttackSound )
						{
							case AttackSoundType.Heavy:
								Fx.PlayGroup( Fx.eGroup.HitHeadHeavy, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Right) );
								break;
							case AttackSoundType.Special:
								Fx.PlayGroup( Fx.eGroup.HitHeadSpecial, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Right) );
								break;
							default:
								Fx.PlayGroup( Fx.eGroup.HitHeadLight, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Right) );
								break;
						}
					}
					else if( (myBoxer.GetCurrentPunch().AttackLocation & BlockBitmask.BlockDown) != 0 )
					{
						switch( theAttackSound )
						{
							case AttackSoundType.Heavy:
								Fx.PlayGroup( Fx.eGroup.HitBodyHeavy, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Right) );
								break;
							case AttackSoundType.Special:
								Fx.PlayGroup( Fx.eGroup.HitBodySpecial, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Right) );
								break;
							default:
								Fx.PlayGroup( Fx.eGroup.HitBodyLight, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Right) );
								break;
						}
					}
				}
                // Every hit shakes the camera once, whichever effect branch ran.
                Cam.DoShake( 0.1f, 0.25f );
            }
		}
		else
		{
			// With no boxer assigned, the hit sound plays on this component's audio source and no
			// punch or stats are touched.
			Punch.PlayHitSound( theAttackSound, audio, null );
		}
	}

	private void PlayFx( Fx.eGroup inGroup )
	{
		// Unlike AttackTime, this falls back to an unsided effect when no side matches.
		if( (myBoxer.GetCurrentPunch().AttackLocation & BlockBitmask.BlockLeft) != 0 && HandLeft != null )
		{
			Fx.PlayGroup( inGroup, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Left) );
		}
		else if( (myBoxer.GetCurrentPunch().AttackLocation & BlockBitmask.BlockRight) != 0 && HandRight != null )
		{
			Fx.PlayGroup( inGroup, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.Right) );
		}
		else
		{
			Fx.PlayGroup( inGroup, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.None) );
		}
	}
	
	private void SetGuiVisible( int inVisible )
	{
		// Animation events pass ints, so any nonzero value shows the GUI cameras and zero hides
		// them.
		Gui.SetGuiCamsEnabled( inVisible != 0 );
	}

	private void HitTheMat()
	{
		Stats.Instance.SetKnockdown( myBoxer.GetType() );
		GuiListener.Instance.StartCountDown();
		myBoxer.TryToGetUp();
		
		// Only a knockdown of the non-player boxer shakes the camera.
		if( myBoxer.GetType() != typeof(Player) )
		{
			Cam.DoShake( 0.2f, 0.5f );
		}

		Fx.PlayGroup( Fx.eGroup.HitTheMat, new Fx.FxInfo(myBoxer,this,Fx.eSideFilter.None) );

		GuiListener.Instance.KnockDownChange( myBoxer.GetType() );
	}

	private void GetUp()
	{
		GuiListener.Instance.RevivedFromCountdown();
		myBoxer.HandleGetUp();
	}

	private void PlayInterruptable( Sound.eSoundID theSound )
	{
		Sound.PlayInterruptableSound( theSound, Sound.eChannels.eInterruptable );
	}

	void ReadyToFight()
	{
		// Both fighters resume: the opponent first, then this boxer.
		if( myBoxer.GetType() == typeof(Player) )
		{
			((Player)myBoxer).myOpponent.ResumeFightAfterKD();
		}
		else
		{
			((AIBoxer)myBoxer).myOpponent.ResumeFightAfterKD();
		}
		myBoxer.ResumeFightAfterKD();
	}

    public void FootstepWorkaround(Sound.eSoundID Clip2Play)
    {
        // Don't let the ai make sound when he gets punched in the head
        if (Clip2Play != Sound.eSoundID.eBillFootstep || myBoxer.BoxerInControl)
        {
            Sound.PlaySound(Clip2Play, Sound.eChannels.eFootSteps);
        }
    }

}

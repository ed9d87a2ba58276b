/// <summary>
/// Builds an opponent's punch by filling the base Punch fields and setting the hit handler, and
/// works out from the attack location which dodge directions avoid it. A successful interruption
/// gives up control, stops the interruptable sound channel and switches the pending event to the
/// miss handler, so a later CallEvent runs HandleMiss instead of HandleHit.
/// </summary>
public class AIPunch : Punch
{
    public readonly DodgeBitmask whereDodgable;

    public AIPunch(Boxer inBoxer, string theClip, BlockBitmask inAttackLocation, float damage, Sound.eSoundID special = Sound.eSoundID.eSoundID_NULL)
    {
        theBoxerClass = inBoxer;
        myClip = theClip;
        eSpecialSound = special;
        attackLocation = inAttackLocation;
        fDamage = damage;
        // Derived once here, so whereDodgable stays tied to the location passed to the
        // constructor.
        whereDodgable = GetWhereDodgable(attackLocation);
        theEventToUse = HandleHit;
    }

    DodgeBitmask GetWhereDodgable(BlockBitmask attackLocation)
    {
        DodgeBitmask dodgeMask = DodgeBitmask.None;

        // Any location with the BlockLeft bit is dodged left, and every other location is dodged
        // right. Example: BlockUp|BlockLeft keeps DodgeLeft only, because the later equality test
        // needs BlockUp alone.
        if ((attackLocation & BlockBitmask.BlockLeft) > 0)
        {
            dodgeMask = DodgeBitmask.DodgeLeft;
        }
        else
        {
            dodgeMask = DodgeBitmask.DodgeRight;

        }

        if (attackLocation == (BlockBitmask.BlockUp))
        {
            dodgeMask = DodgeBitmask.DodgeLeft | DodgeBitmask.DodgeRight;
        }

        return dodgeMask;
    }

    public override void YourPunchIsGoingToMiss()
    {
        theEventToUse = HandleMiss;
    }

    public override bool WasInterrupted()
    {
        bool returnBool = false;

        // Both flags must be set. CanBeInterrupted comes from bCanBeInterrupted at StartPunch, and
        // SetNoLongerInterruptable clears CurrentlyInterruptable.
        if (GetStateActive(PunchState.CanBeInterrupted) && GetStateActive(PunchState.CurrentlyInterruptable))
        {
            returnBool = true;

            bInControl = false;
            Sound.StopChannel(Sound.eChannels.eInterruptable);
            YourPunchIsGoingToMiss();
        }

        return returnBool;
    }
}

public class AIPunch : Punch
{
    public readonly DodgeBitmask whereDodgable;

    public AIPunch(Boxer nBoxer, string theClip, BlockBitmask nAttackLocation, float damage, Sound.eSoundID special = Sound.eSoundID.eSoundID_NULL)
    {
        theBoxerClass = nBoxer;
        myClip = theClip;
        sSpecialSoundPath = special;
        attackLocation = nAttackLocation;
        fDamage = damage;
        whereDodgable = GetWhereDodgable(attackLocation);
        theEventToUse = HandleHit;
    }

    DodgeBitmask GetWhereDodgable(BlockBitmask attackLocation)
    {
        DodgeBitmask returnBottom = DodgeBitmask.None;

        if ((attackLocation & BlockBitmask.BlockLeft) > 0)
        {
            returnBottom = DodgeBitmask.DodgeLeft;
        }
        else
        {
            returnBottom = DodgeBitmask.DodgeRight;

        }

        if (attackLocation == (BlockBitmask.BlockUp))
        {
            returnBottom = DodgeBitmask.DodgeLeft | DodgeBitmask.DodgeRight;
        }

        return returnBottom;
    }

    public override void YourPunchIsGoingToMiss()
    {
        theEventToUse = HandleMiss;
    }

    public override bool WasInterrupted()
    {
        bool returnBool = false;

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

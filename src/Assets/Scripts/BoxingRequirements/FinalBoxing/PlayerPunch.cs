using UnityEngine;

public class PlayerPunch : Punch
{
    public PlayerPunch(Boxer nBoxer, string theClip, BlockBitmask nAttackLocation, float fMeterMult, Sound.eSoundID special = Sound.eSoundID.eSoundID_NULL)
    {
        theBoxerClass = nBoxer;
        myClip = theClip;
        fDamage = fMeterMult;
        sSpecialSoundPath = special;
        theEventToUse = HandleHit;
        attackLocation = nAttackLocation;
    }

    public override float Damage
    {
        get
        {
            return ((Player)theBoxerClass).GetPowerDamage() * fDamage;
        }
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
            YourPunchIsGoingToMiss();
        }

        return returnBool;
    }
}

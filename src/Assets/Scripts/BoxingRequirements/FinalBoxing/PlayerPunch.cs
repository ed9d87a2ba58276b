/*
 * Builds the player's punch, whose stored value is a multiplier that is scaled by the player's
 * power damage each time Damage is read. Interruption works as it does for the opponent's punch,
 * but it leaves sounds alone.
 */
using UnityEngine;

public class PlayerPunch : Punch
{
    public PlayerPunch(Boxer inBoxer, string theClip, BlockBitmask inAttackLocation, float fMeterMult, Sound.eSoundID special = Sound.eSoundID.eSoundID_NULL)
    {
        theBoxerClass = inBoxer;
        myClip = theClip;
        fDamage = fMeterMult;
        eSpecialSound = special;
        theEventToUse = HandleHit;
        attackLocation = inAttackLocation;
    }

    public override float Damage
    {
        get
        {
            // Casts the owner to Player, so a non-Player boxer makes this getter throw
            // InvalidCastException.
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

/*
 * Builds a workout summary for the current game mode and sends it through BGUser.SendWorkout as a
 * JSON string. SlimSetupSchema picks the mode by checking which level manager on Game.Instance is
 * non-null. It records a duration, the equipment type from Stats, and an intensity value that
 * GojiData derives from that manager's Goji record. The per-mode entry builders assemble fuller
 * property tables from Stats counters, and IntensityPropertyItem gives each property its shape.
 */
using UnityEngine;
using System.Collections;

public class FisticuffsBGUser
{
    public FisticuffsBGUser()
    {
    }

    public static void SendHistory()
    {
        // The schema is built at call time, so the summary reflects whichever mode's level manager
        // exists when this runs.
        BGUser.SendWorkout(SlimSetupSchema());
    }

    public static string SlimSetupSchema()
    {
        System.Collections.Hashtable schema = new System.Collections.Hashtable();
        // The checks run in a fixed order, punching then jump rope then jogging, so the first
        // non-null manager wins; when none of the three exists the code falls through to battle
        // mode.
        if (Game.Instance.GetPunchingLevelManager != null)
        {
            // The three mini modes report a fixed 90 seconds rather than a measured time.
            schema.Add("duration", 90);
            schema.Add("peripheral", Stats.Instance.EquipmentType.ToString());
            schema.Add("intensity", GojiData.SetDataForSchema(Game.Instance.GetPunchingLevelManager.GetGojiRecord));
        }
        else if (Game.Instance.GetJumpRopeLevelManager != null)
        {
            schema.Add("duration", 90);
            schema.Add("peripheral", Stats.Instance.EquipmentType.ToString());
            schema.Add("intensity", GojiData.SetDataForSchema(Game.Instance.GetJumpRopeLevelManager.GetGojiRecord));
        }
        else if (Game.Instance.GetJoggingLevelManager != null)
        {
            schema.Add("duration", 90);
            schema.Add("peripheral", Stats.Instance.EquipmentType.ToString());
            schema.Add("intensity", GojiData.SetDataForSchema(Game.Instance.GetJoggingLevelManager.GetGojiRecord));
        }
        else
        {
            // Battle duration is three rounds of the configured round length, for example a 60
            // second round gives 180.
            schema.Add("duration", Settings.Instance.GetTimeDurationForBoxingRound * 3);
            schema.Add("peripheral", Stats.Instance.EquipmentType.ToString());
            schema.Add("intensity", GojiData.SetDataForSchema(Game.Instance.GetBattleLevelManager.GetGojiRecord));
        }

        // Each branch adds the same three keys exactly once, which matters because Hashtable.Add
        // throws on a duplicate key.
        return MiniJSON.JsonEncode(schema);

    }

    /// <summary>
    /// Describes the punching session as named properties whose minimum holds that mode's Stats
    /// counter, with seconds fixed at 90 as in SlimSetupSchema.
    /// </summary>
    static System.Collections.Hashtable PunchingSchemaEntry()
    {
        System.Collections.Hashtable punchingSchema = new System.Collections.Hashtable();
        punchingSchema.Add("seconds", IntensityPropertyItem(90, "number", "The number of seconds elapsed since the beginning of this session at the time this counter was recorded", true));
        punchingSchema.Add("punches", IntensityPropertyItem(Stats.Instance.nCurrentMiniPunchCount, "number", "The punches hit on the punching bag", true));
        punchingSchema.Add("steps", IntensityPropertyItem(Stats.Instance.nStepsTotalMiniPunchingBag, "number", "The number of steps taken", true));
        return punchingSchema;
    }

   static System.Collections.Hashtable JumpRopeSchemaEntry()
    {
        System.Collections.Hashtable jumpSchema = new System.Collections.Hashtable();
        jumpSchema.Add("seconds", IntensityPropertyItem(90, "number", "The number of seconds elapsed since the beginning of this session at the time this counter was recorded", true));
        jumpSchema.Add("jumps", IntensityPropertyItem(Stats.Instance.nCurrentMiniJumpCount, "number", "The number of jumps", true));
        jumpSchema.Add("steps", IntensityPropertyItem(Stats.Instance.nStepsTotalMiniJumprope, "number", "The number of steps taken", true));
        return jumpSchema;
    }

   static System.Collections.Hashtable JoggingSchemaEntry()
    {
        System.Collections.Hashtable joggingSchema = new System.Collections.Hashtable();
        joggingSchema.Add("seconds", IntensityPropertyItem(90, "number", "The number of seconds elapsed since the beginning of this session at the time this counter was recorded", true));
        // The float distance is cast to int, so the fraction is dropped, for example 2.7 becomes
        // 2.
        joggingSchema.Add("miles", IntensityPropertyItem((int)Stats.Instance.fCurrentMiniDistCount, "number", "The miles ran in the jogging mode", true));
        joggingSchema.Add("steps", IntensityPropertyItem(Stats.Instance.nStepsTotalMiniTreadmill, "number", "The number of steps taken", true));     
        return joggingSchema;
    }

 static System.Collections.Hashtable BoxingSchemaEntry()
    {
        System.Collections.Hashtable boxingSchema = new System.Collections.Hashtable();
        // Boxing uses the same three-round duration as the battle branch and splits punches into
        // hit and missed.
        boxingSchema.Add("seconds", IntensityPropertyItem(Settings.Instance.GetTimeDurationForBoxingRound * 3, "number", "The number of seconds elapsed since the beginning of this session at the time this counter was recorded", true));
        boxingSchema.Add("puncheshit", IntensityPropertyItem(Stats.Instance.GetPunchesHit, "number", "The punches hit on the opponent", true));
        boxingSchema.Add("punchesmissed", IntensityPropertyItem(Stats.Instance.GetPunchesMissed, "number", "The punches missed on the opponent", true));
        boxingSchema.Add("steps", IntensityPropertyItem(Stats.Instance.nStepsTotalFighting, "number", "The number of steps taken", true));
        return boxingSchema;
    }

    /// <summary>
    /// Wraps one value in a table with minimum, type, description and required keys, putting the
    /// amount under minimum.
    /// </summary>
    static System.Collections.Hashtable IntensityPropertyItem(int nAmount, string sType, string sDescription, bool bRequired)
    {
        System.Collections.Hashtable item = new System.Collections.Hashtable();
        item.Add("minimum", nAmount);
        item.Add("type", sType);
        item.Add("description", sDescription);
        item.Add("required", bRequired);
        return item;
    }
}

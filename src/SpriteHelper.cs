/*
 * Maps task and reward types to sprite names for display. Each method is a plain switch. Types the
 * switch does not list return an empty string, so the caller gets no sprite name rather than an
 * exception.
 */
using System;

public class SpriteHelper
{
    /// <summary>
    /// The season mode matters only for the two eel task types; every other task type gets the same
    /// sprite in every mode.
    /// </summary>
    public static string GetTaskSpriteName(TaskType type, SpecialSeasonMode mode)
    {
        switch(type)
        {
            case TaskType.anyColor:
                return "taskFishAny";
            case TaskType.package:
                return "taskPackage";
            case TaskType.jar:
                return "taskJar";
            case TaskType.boot:
                return "taskBoot";
            case TaskType.red:
                return "taskFishRed";
            case TaskType.green:
                return "taskFishGreen";
            case TaskType.blue:
                return "taskFishBlue";
            case TaskType.yellow:
                return "taskFishYellow";
            case TaskType.purple:
                return "taskFishPurple";
            case TaskType.orange:
                return "taskFishOrange";
            case TaskType.white:
                return "taskFishWhite";
            case TaskType.anchor:
                return "taskAnchor";
            case TaskType.bottle:
                return "taskBottle";
            case TaskType.wheel:
                return "taskWheel";
            case TaskType.star:
                return "taskStar";
            case TaskType.turtle:
                return "taskTurtle";
            case TaskType.crab:
                return "taskCrab";
            case TaskType.eel:
                // Only this one special season mode value selects the alternate eel sprite; all
                // other modes use the standard eel sprite.
                if(mode == SpecialSeasonMode.March2016)
                    return "taskEelSpecial";
                else
                    return "taskEel";
            // The royal eel follows the same rule as the plain eel, choosing between its special
            // and standard sprite by the same mode value.
            case TaskType.eel_royal:
                if (mode == SpecialSeasonMode.March2016)
                    return "taskEelSpecialRoyal";
                else
                    return "taskEelRoyal";
            case TaskType.bossSpecial:
                return "taskSpecialBoss";
            case TaskType.seaweed:
                return "taskSeaweed";
            default:
                return String.Empty; 
        }
    }

    /// <summary>
    /// Time rewards and any other reward type not listed here return an empty name, which the
    /// caller must handle as having no sprite.
    /// </summary>
    public static string GetRewardSpriteName(RewardType rewardType)
    {
        switch(rewardType)
        {
            case RewardType.Coins: return "coin_reward";
            case RewardType.Hoop: return "hoop_reward";
            case RewardType.Dolphin: return "dolphin_reward";
            case RewardType.Tornado: return "tornado_reward";
            case RewardType.Steps: return "moves_reward";
            default: return string.Empty;
        }
    }
}

/*
 * Thin static front for reward requests. Each public call forwards its arguments and the caller's
 * MonoBehaviour to the shared NetworkInterfaceManager instance, which does the work and reports
 * back through the supplied callback. Only the achievement path changes its input first: it
 * translates a known achievement ID into the achievement_N form before asking for the unlock. The
 * methods read and write no shared state of this class, so they can be called in any order.
 */
using Orion.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GetBonusHelper
{
    private static Dictionary<string, int> ul;

    /// <summary>
    /// Returns achievement_N for each of the 30 IDs listed below, where N is the case's position in
    /// the list. Any other string, or null, comes back unchanged, so the result alone does not tell
    /// a translated ID from an unknown one.
    /// </summary>
    public static string ConvertGPGSAchievementIDtoAppleID(string achievementId)
    {

        // A string switch compares with ordinal, case-sensitive equality, so an ID that differs
        // only in letter case falls through untranslated.
        switch (achievementId)
        {
            case "CgkIluz0nJcMEAIQAQ":
                achievementId = "achievement_1";
                break;
            case "CgkIluz0nJcMEAIQAg":
                achievementId = "achievement_2";
                break;
            case "CgkIluz0nJcMEAIQAw":
                achievementId = "achievement_3";
                break;
            case "CgkIluz0nJcMEAIQBA":
                achievementId = "achievement_4";
                break;
            case "CgkIluz0nJcMEAIQBQ":
                achievementId = "achievement_5";
                break;
            case "CgkIluz0nJcMEAIQBg":
                achievementId = "achievement_6";
                break;
            case "CgkIluz0nJcMEAIQBw":
                achievementId = "achievement_7";
                break;
            case "CgkIluz0nJcMEAIQCA":
                achievementId = "achievement_8";
                break;
            case "CgkIluz0nJcMEAIQCQ":
                achievementId = "achievement_9";
                break;
            case "CgkIluz0nJcMEAIQCg":
                achievementId = "achievement_10";
                break;
            case "CgkIluz0nJcMEAIQCw":
                achievementId = "achievement_11";
                break;
            case "CgkIluz0nJcMEAIQDA":
                achievementId = "achievement_12";
                break;
            case "CgkIluz0nJcMEAIQDQ":
                achievementId = "achievement_13";
                break;
            case "CgkIluz0nJcMEAIQDg":
                achievementId = "achievement_14";
                break;
            case "CgkIluz0nJcMEAIQDw":
                achievementId = "achievement_15";
                break;
            case "CgkIluz0nJcMEAIQEA":
                achievementId = "achievement_16";
                break;
            case "CgkIluz0nJcMEAIQEQ":
                achievementId = "achievement_17";
                break;
            case "CgkIluz0nJcMEAIQEg":
                achievementId = "achievement_18";
                break;
            case "CgkIluz0nJcMEAIQEw":
                achievementId = "achievement_19";
                break;
            case "CgkIluz0nJcMEAIQFA":
                achievementId = "achievement_20";
                break;
            case "CgkIluz0nJcMEAIQFQ":
                achievementId = "achievement_21";
                break;
            case "CgkIluz0nJcMEAIQFg":
                achievementId = "achievement_22";
                break;
            case "CgkIluz0nJcMEAIQFw":
                achievementId = "achievement_23";
                break;
            case "CgkIluz0nJcMEAIQGA":
                achievementId = "achievement_24";
                break;
            case "CgkIluz0nJcMEAIQGQ":
                achievementId = "achievement_25";
                break;
            case "CgkIluz0nJcMEAIQHA":
                achievementId = "achievement_26";
                break;
            case "CgkIluz0nJcMEAIQHQ":
                achievementId = "achievement_27";
                break;
            case "CgkIluz0nJcMEAIQHg":
                achievementId = "achievement_28";
                break;
            case "CgkIluz0nJcMEAIQHw":
                achievementId = "achievement_29";
                break;
            case "CgkIluz0nJcMEAIQIA":
                achievementId = "achievement_30";
                break;
        }

        // Each case reassigns the parameter instead of returning, and there is no default branch,
        // so every unmatched input reaches this line as it arrived.
        return achievementId;
    }

    /// <summary>
    /// Translation must come before the unlock call because the request is sent with whatever ID it
    /// is given. The outcome arrives later through callback, not as a return value.
    /// </summary>
    public static void GetAchievementBonus(MonoBehaviour context, string achievementId, GoldOperationCallBack callback)
    {
        achievementId = ConvertGPGSAchievementIDtoAppleID(achievementId);
        NetworkInterfaceManager.getInstance().UnlockAchievement(context, achievementId, callback);
    }

    /// <summary>
    /// Nothing is checked here, so a zero or negative level is forwarded as is.
    /// </summary>
    public static void GetLevelUpBonus(MonoBehaviour context, int level, LevelUpCallBack callback)
    {
        NetworkInterfaceManager.getInstance().LevelUp(context, level, callback);
    }

    /// <summary>
    /// No check is made that the star count is new or in range; song, level and stars reach
    /// SongReward exactly as given.
    /// </summary>
    public static void GetSongBonus(MonoBehaviour context, String targetSong, int level, int newStar, SongBonusCallBack callback)
    {
        NetworkInterfaceManager.getInstance().SongReward(context, targetSong, level, newStar, callback);
    }

    /// <summary>
    /// Only the context and callback are passed on; the reward amount comes back through callback.
    /// </summary>
    public static void WatchVideoReward(MonoBehaviour context, RewardVideoCallback callback)
    {
        NetworkInterfaceManager.getInstance().WatchVideoReward(context, callback);
    }

}

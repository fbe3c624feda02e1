/*
 * Reports dice-roll milestones to the platform's social services: Awake fills two lookup tables,
 * and AchieveRollingDice uses them to unlock an achievement or post a leaderboard score. It only
 * reports when the local user is signed in. Achievements that have been confirmed as reported are
 * remembered in memory, so later rolls of the same size skip them during this session.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class GAchiveManager : MonoBehaviour
{
    public const string ACHI_ID_ROLL_1_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_1_DICE";
    public const string ACHI_ID_ROLL_2_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_2_DICE";
    public const string ACHI_ID_ROLL_3_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_3_DICE";
    public const string ACHI_ID_ROLL_4_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_4_DICE";
    public const string ACHI_ID_ROLL_5_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_5_DICE";
    public const string ACHI_ID_ROLL_6_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_6_DICE";
    public const string ACHI_ID_ROLL_7_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_7_DICE";
    public const string ACHI_ID_ROLL_8_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_8_DICE";
    public const string ACHI_ID_ROLL_9_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_9_DICE";
    public const string ACHI_ID_ROLL_10_DICE = "YOUR_ACHIEVEMENT_ID_ROLL_10_DICE";

    public const string LEADERBOARD_ID_ROLL_100_DICE = "YOUR_LEADERBOARD_ID_ROLL_100_DICE";
    public const string LEADERBOARD_ID_ROLL_200_DICE = "YOUR_LEADERBOARD_ID_ROLL_200_DICE";

    /// <summary>
    /// Keys are dice counts 1 through 10. Any other count has no achievement.
    /// </summary>
    private Dictionary<int, string> achievementIDs = new Dictionary<int, string>();
    /// <summary>
    /// Keys are the dice counts 100 and 200. A roll of exactly one of these sizes posts its result
    /// as a score.
    /// </summary>
    private Dictionary<int, string> leaderboardIDs = new Dictionary<int, string>();
    /// <summary>
    /// Holds the achievement ids whose unlock the service has confirmed. Only the presence of a key
    /// is checked, and the stored value is always true.
    /// </summary>
    private Dictionary<string, bool> duplicater = new Dictionary<string, bool>();

    void Awake()
    {
        achievementIDs.Add(1, ACHI_ID_ROLL_1_DICE);
        achievementIDs.Add(2, ACHI_ID_ROLL_2_DICE);
        achievementIDs.Add(3, ACHI_ID_ROLL_3_DICE);
        achievementIDs.Add(4, ACHI_ID_ROLL_4_DICE);
        achievementIDs.Add(5, ACHI_ID_ROLL_5_DICE);
        achievementIDs.Add(6, ACHI_ID_ROLL_6_DICE);
        achievementIDs.Add(7, ACHI_ID_ROLL_7_DICE);
        achievementIDs.Add(8, ACHI_ID_ROLL_8_DICE);
        achievementIDs.Add(9, ACHI_ID_ROLL_9_DICE);
        achievementIDs.Add(10, ACHI_ID_ROLL_10_DICE);

        leaderboardIDs.Add(100, LEADERBOARD_ID_ROLL_100_DICE);
        leaderboardIDs.Add(200, LEADERBOARD_ID_ROLL_200_DICE);
    }

    /// <summary>
    /// An achievement is sent only while its id is missing from duplicater, and the id is added
    /// only by a successful callback. Calls made before that callback, or after a failed one, send
    /// it again. Example: diceNum 100 with result 350 sends no achievement and posts the score 350
    /// to the 100-dice board. A diceNum from 11 to 99 sends nothing at all.
    /// </summary>
    public void AchieveRollingDice(int diceNum, int result)
    {
        if (false == Social.localUser.authenticated)
            return;

        string achievementID = string.Empty;
        if (achievementIDs.TryGetValue(diceNum, out achievementID))
        {
            bool duplicate = false;
            if (false == duplicater.TryGetValue(achievementID, out duplicate))
            {
                // The lambda captures achievementID so the callback can record which id succeeded.
                Social.ReportProgress(achievementID, 100.0, success => DuplicateAction(success, achievementID));
            }
        }

        string leaderboardID = string.Empty;
        if (leaderboardIDs.TryGetValue(diceNum, out leaderboardID))
        {
            Social.ReportScore(result, leaderboardID, success => { });
        }
    }

    /// <summary>
    /// Adds the id only on success, and only if it is absent, so Dictionary.Add never throws on a
    /// duplicate key.
    /// </summary>
    public void DuplicateAction(bool success, string id)
    {
        bool dup = false;
        if (success && false == duplicater.TryGetValue(id, out dup))
        {
            duplicater.Add(id, true);
        }
    }
}

/*
 * Special season progress for one mode: five level records plus flags and time strings for the
 * tutorial, the windows, the reward and visits. ReadFormJson and ToJsonObject mirror each other
 * key by key, except MotivationSessionReady, which is never serialized and so is false after every
 * load. ReportLevelStart and ReportLevelWin set and clear NeedResetProgress around a level
 * attempt.
 */
using UnityEngine;
using JsonObject;

public class SpecialSeasonUserData  {

    private const string LEVELS_KEY = "levels";

    private const string RESET_PROGRESS_KEY = "reset_progress";
    private const string TUTORIAL_PASSED_KEY = "tutorial_passed";
    private const string IS_COMPLETE_WINDOW_SHOWED_KEY = "complete_window_showed";
    private const string IS_FIRST_WINDOW_SHOWED_KEY = "first_window_showed";
    private const string ENTER_WINDOW_CLOSE_TIME_KEY = "enter_window_close_time";
    private const string MOTIVATION_WINDOW_SHOW_TIME_KEY = "motivation_window_show_time";
    private const string REWARD_TOKEN_KEY = "reward_token_key";
    private const string IS_ALL_LEVELS_PASSED_KEY = "all_levels_passed";
    private const string VISIT_TIME_KEY = "visit_time";
    
    public SpecialSeasonLevel[] Levels; 

    public bool NeedResetProgress;
    public bool TutorialPassed;
    public bool IsCompleteWindowShow;
    public bool IsAllLevelsPassed;
    public bool IsRewardToken;
    public bool IsFistWindowShowed;
    public string EnterWindowCloseTime;

    public string MotivationWindowShowTime;
    public bool MotivationSessionReady;

    public string VisitTime;

    public SpecialSeasonUserData()
    {   
        // Five slots, each created up front, so Levels[i] can be used without null checks after
        // construction and a missing save yields five zeroed levels.
        Levels = new SpecialSeasonLevel[5];
        for (int i = 0; i < Levels.Length; i++)
        {
            Levels[i] = new SpecialSeasonLevel();
        }
    }

    public void ReadFormJson(JSON inputJson)
    {
        JSON[] levels = inputJson.ToArray<JSON>(LEVELS_KEY);
        // Stored levels fill the slots by position; fewer than five leaves the rest at defaults,
        // and more than five throws IndexOutOfRangeException.
        for (int i = 0; i < levels.Length; i++)
        {
            Levels[i].ReadFromJsonObject(levels[i]);
        }
        NeedResetProgress = inputJson.ToBoolean(RESET_PROGRESS_KEY);

        TutorialPassed = inputJson.ToBoolean(TUTORIAL_PASSED_KEY);
        IsCompleteWindowShow = inputJson.ToBoolean(IS_COMPLETE_WINDOW_SHOWED_KEY);
        IsFistWindowShowed = inputJson.ToBoolean(IS_FIRST_WINDOW_SHOWED_KEY);
        // Time strings are kept as text and are not parsed here.
        EnterWindowCloseTime = inputJson.ToString(ENTER_WINDOW_CLOSE_TIME_KEY);
        MotivationWindowShowTime = inputJson.ToString(MOTIVATION_WINDOW_SHOW_TIME_KEY);
        IsRewardToken = inputJson.ToBoolean(REWARD_TOKEN_KEY);
        IsAllLevelsPassed = inputJson.ToBoolean(IS_ALL_LEVELS_PASSED_KEY);

        VisitTime = inputJson.ToString(VISIT_TIME_KEY);

    }

    public JSON ToJsonObject()
    {
        var result = new JSON();
        // All five levels are written in order, so ReadFormJson restores them to the same slots.
        JSON[] levels = new JSON[Levels.Length];
        for (int i = 0; i < Levels.Length; i++)
        {
            levels[i] = Levels[i].ToJsonObject();
        }
        result.fields.Add(LEVELS_KEY, levels);
        result.fields.Add(RESET_PROGRESS_KEY, NeedResetProgress);

        result.fields.Add(TUTORIAL_PASSED_KEY, TutorialPassed);
        result.fields.Add(IS_COMPLETE_WINDOW_SHOWED_KEY, IsCompleteWindowShow);
        result.fields.Add(IS_FIRST_WINDOW_SHOWED_KEY, IsFistWindowShowed);
        result.fields.Add(ENTER_WINDOW_CLOSE_TIME_KEY, EnterWindowCloseTime);
        result.fields.Add(MOTIVATION_WINDOW_SHOW_TIME_KEY, MotivationWindowShowTime);
        result.fields.Add(REWARD_TOKEN_KEY, IsRewardToken);
        result.fields.Add(IS_ALL_LEVELS_PASSED_KEY, IsAllLevelsPassed);
        result.fields.Add(VISIT_TIME_KEY, VisitTime);

        return result;
    }

    public void ResetWithLoose()
    {
        // Clears only score and stars; attempt counters and all flags keep their values.
        foreach (SpecialSeasonLevel level in Levels)
        {
            level.Score = 0;
            level.Stars = 0;
        }
    }

    public void ReportLevelStart()
    {
        // Marks an attempt in progress. The flag stays set until ReportLevelWin runs or the
        // holder's ResetProgress clears it.
        NeedResetProgress = true;
    }
    public void ReportLevelWin()
    {
        NeedResetProgress = false;
    }

    public bool IsLevelPassed(int levelIndex)
    {
        // A level counts as passed once its best score is above zero; an index of 5 or more
        // returns false.
        if (levelIndex < Levels.Length)
        {
            return Levels[levelIndex].Score > 0;
        }
        return false;
    }
}

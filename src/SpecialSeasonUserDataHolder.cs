/*
 * Static front for the current mode's special season progress: one shared SpecialSeasonUserData,
 * loaded by ReadUserData and written back through PlayerPrefsSaver after most changes.
 * ReadUserData must run before any other member, because every other call dereferences _data. A
 * battle runs StartBattle and then EndBattle; a loss leaves NeedResetProgress set so that
 * ResetProgress can later wipe scores and stars.
 */
using System;
using UnityEngine;
using JsonObject;

public class SpecialSeasonUserDataHolder {

    private static SpecialSeasonUserData _data;

    public SpecialSeasonUserDataHolder()
    {
    }

    public static void ReadUserData()
    {
        _data = PlayerPrefsSaver.ReadSpecialSeasonUserData(Constants.SPECIAL_SEASON_MODE.Key);
    }

    private static void WriteUserData()
    {
        PlayerPrefsSaver.WriteSpecialSeasonUserData(_data, Constants.SPECIAL_SEASON_MODE.Key);
    }

    public static int GetOpenedLevel()
    {
        // Counts levels with a positive score anywhere in the array, not a contiguous run: passing
        // levels 0 and 2 gives 2.
        int result = 0;
        foreach (SpecialSeasonLevel level in _data.Levels)
        {
            if (level.Score > 0)
            {
                result++;
            }
        }        
        return result;
    }

    public static bool IsLevelPassed( int level )
    {
        return _data.IsLevelPassed(level);
    }

    #region BattleData

        public static void StartBattle()
        {
            int currentLevel = AppController.GetInstance().currentLevel;
            // Replaying a passed level leaves the reset flag as it was.
            if (false == _data.IsLevelPassed(currentLevel))
            {
                _data.ReportLevelStart();
            }

            WriteUserData();
        }
        
        public static EndBattleResult EndBattle(LevelEndData levelWinData)
        {
            EndBattleResult result = new EndBattleResult();
            result.levelWinData = levelWinData;
            if (levelWinData.IsWin)
            {
                // LevelNumber indexes Levels directly, so it must be 0 to 4; 4 is the last slot,
                // and winning it marks the whole season passed.
                _data.Levels[levelWinData.LevelNumber].WriteWinLevel(levelWinData);
                _data.ReportLevelWin();

                if (levelWinData.LevelNumber == 4)
                {
                    _data.IsAllLevelsPassed = true;
                }
            }

            

            // Saved on both outcomes; on a loss nothing changes here and the flag from StartBattle
            // stays set.
            WriteUserData();

            return result;
        }
        #endregion

    public static int GetScoreForLevel(int level)
    {
        return _data.Levels[level].Score;
    }

    public static int GetStarsForLevel(int level)
    {
        return _data.Levels[level].Stars;
    }

    public static bool NeedResetProgress()
    {
        return _data.NeedResetProgress;
    }

    public static void ResetProgress()
    {
        // Clears the scores and stars of every level, which also makes GetOpenedLevel return 0,
        // then clears the flag and saves.
        _data.ResetWithLoose();
        _data.NeedResetProgress = false;
        WriteUserData();
    }


    public static bool IsSeasonTutorialPassed()
    {
        return _data.TutorialPassed;
    }

    public static void OnSeasonTutorialPassed()
    {
        _data.TutorialPassed = true;
        WriteUserData();
    }

    public static bool IsCompleteWindowShow()
    {
        return _data.IsCompleteWindowShow;
    }
    public static bool IsRewardToken()
    {
        return _data.IsRewardToken;
    }

    
    public static bool IsAllLevelsPassed()
    {
        return _data.IsAllLevelsPassed;
    }

    public static bool IsEnterWindowShowed()
    {
        return _data.IsFistWindowShowed;
    }

    public static void OnMarhEnterWindowShow()
    {
        _data.IsFistWindowShowed = true;
        WriteUserData();
    }

    public static void OnEnterWindowClosed()
    {
        // Local time as text in year.month.day hour:minute:second form; ReportVisit uses the same
        // format.
        _data.EnterWindowCloseTime = System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        WriteUserData();
    }

    public static void OnMotivationWindowShow()
    {
        // Motivation readiness lives only in memory: nothing is saved here, and because the flag
        // is not serialized it is false after each ReadUserData.
        _data.MotivationSessionReady = false;
    }

    public static void OnMotivationWindowNewSession()
    {
        _data.MotivationSessionReady = true;
    }

    public static bool IsCanShowMotivationWindow()
    {
        // A finished season never shows the motivation window; otherwise the window needs both a
        // ready session and a passed tutorial.
        if (_data.IsAllLevelsPassed)
            return false;

        return _data.MotivationSessionReady && _data.TutorialPassed;
    }

    public static void ReportCompleteWindowShow()
    {
        _data.IsCompleteWindowShow = true;
        WriteUserData();
    }

    public static void ReportRewardToken()
    {
        _data.IsRewardToken = true;
        // Taking the reward also counts as having seen the complete window.
        _data.IsCompleteWindowShow = true;
        WriteUserData();
    }

    public static void ReportVisit()
    {
        _data.VisitTime = System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        WriteUserData();
    }

    public static string GetVisitTime()
    {
        return _data.VisitTime;
    }
}

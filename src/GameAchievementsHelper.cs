/*
 * Tracks how many tiles of each item type are destroyed during a match and reports them as
 * incremental Google Play Games achievements. It also keeps a win streak, saved through
 * PlayerPrefsSaver, and reports streak achievements from it. Tile counts build up in
 * OnTileDestroyed. SendItemsLoop, run as a coroutine, sends one type every two seconds, and
 * EndBattle sends the rest and stops the loop. ReportLevelStart must come before EndBattle: it
 * sets NeedReset, and only a reported win clears it. Nothing is reported unless Play Games is the
 * active, authenticated social platform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GameAchievementsHelper {
    //label - achievement 
    private Dictionary<ItemType, string> _itemsAchievements;
    /// <summary>
    /// Counts destroyed since the last send for each type; SendAchievement zeroes an entry after a
    /// permitted send.
    /// </summary>
    private Dictionary<ItemType, int> _itemProgress;
    private Dictionary<ItemType, int> _itemProgressTotal;
    private Dictionary<ItemType, int> _sended;
    private Dictionary<int, string> _levelAchievemets;
    private GameAchievementsData _data;
    /// <summary>
    /// Set by EndBattle; SendItemsLoop ends on its next pass once this is true.
    /// </summary>
    private bool _isMatchEnds;

    private bool _debug = false;

    public GameAchievementsHelper() {
        _itemProgress = new Dictionary<ItemType, int>();

        _itemsAchievements = new Dictionary<ItemType, string>();
        _itemsAchievements.Add(ItemType.FishRed, "ACHIEVEMENT_ID_FISH_RED");
        _itemsAchievements.Add(ItemType.FishWhite, "ACHIEVEMENT_ID_FISH_WHITE");
        _itemsAchievements.Add(ItemType.FishYellow, "ACHIEVEMENT_ID_FISH_YELLOW");
        _itemsAchievements.Add(ItemType.FishGreen, "ACHIEVEMENT_ID_FISH_GREEN");
        _itemsAchievements.Add(ItemType.FishBlue, "ACHIEVEMENT_ID_FISH_BLUE");
        _itemsAchievements.Add(ItemType.FishPurple, "ACHIEVEMENT_ID_FISH_PURPLE");
        _itemsAchievements.Add(ItemType.FishOrange, "ACHIEVEMENT_ID_FISH_ORANGE");

        _levelAchievemets = new Dictionary<int, string>();
        _levelAchievemets.Add(5, "ACHIEVEMENT_ID_WIN_IN_A_ROW_5");
        _levelAchievemets.Add(10, "ACHIEVEMENT_ID_WIN_IN_A_ROW_10");
        _levelAchievemets.Add(15, "ACHIEVEMENT_ID_WIN_IN_A_ROW_15");
        _levelAchievemets.Add(20, "ACHIEVEMENT_ID_WIN_IN_A_ROW_20");
        _levelAchievemets.Add(30, "ACHIEVEMENT_ID_WIN_IN_A_ROW_30");

        // Streak state is loaded from storage, so a streak carries across sessions.
        _data = PlayerPrefsSaver.ReadGameAchievementsData();
        if (_debug) {
            _itemProgressTotal = new Dictionary<ItemType, int>();
            _sended = new Dictionary<ItemType, int>();
        }
    }

    public void OnTileDestroyed(ItemType type) {
        if (_debug) {
            Debug.Log("[GameAchievementsHelper]: OnTileDestroyed" + type);
        }
        if (!_itemProgress.ContainsKey(type)) {
            _itemProgress.Add(type, 0);
        }

        if (_debug) {
            if (!_itemProgressTotal.ContainsKey(type)) {
                _itemProgressTotal.Add(type, 0);
            }            
            _itemProgressTotal[type]++;
        }
        _itemProgress[type]++;
    }

    public void ReportLevelStart() {
        // If the previous start was not followed by a reported win, the streak is broken: e.g.
        // WinInRow 7, the player quits, and the next start sets it to 0.
        if (_data.NeedReset) {
            if (_debug) {
                Debug.Log("[GameAchievementsHelper]: reset wins in row");
            }
            _data.WinInRow = 0;
        }
        _data.NeedReset = true;

        WriteData();
    }

    public void EndBattle(EndBattleResult result) {
        _isMatchEnds = true;
        // Keys are copied to a list because SendAchievement writes values into the dictionary
        // during the loop.
        List<ItemType> keys = new List<ItemType>(_itemProgress.Keys);
        foreach (ItemType type in keys) {
            if (_itemProgress[type] > 0) {
                SendAchievement(type);
            }
        }

        if (_debug) {
            foreach (ItemType type in keys) {
                Debug.Log(string.Format("{0}: {1}, {2}", type, _itemProgressTotal[type], _sended[type]));
            }
        }

        // When reporting is unavailable the data is left untouched, so NeedReset stays set and the
        // next level start clears the streak.
        if (CanReportAchievement()) {
            //check level win condition
            if (result.levelWinData.IsWin) {
                _data.WinInRow++;
                // Every threshold reached is reported at full progress on each win, e.g. WinInRow
                // 12 reports the 5 and 10 entries.
                foreach (var pair in _levelAchievemets) {
                    if (_data.WinInRow >= pair.Key) {
                        if (_debug) {
                            Debug.Log("[GameAchievementsHelper]: add level achievement : " + pair.Value);
                        }
                        Social.ReportProgress(pair.Value, 100, null);
                    }
                }
                // Clearing NeedReset keeps the streak intact at the next ReportLevelStart.
                _data.NeedReset = false;
            } else {
                _data.WinInRow = 0;
            }
            //write to storage
            WriteData();
        }
    }

    private string GetAchievementNameWithItemType(ItemType type) {
        if (_itemsAchievements.ContainsKey(type)) {
            return _itemsAchievements[type];
        }
        return string.Empty;
    }

    private bool CanReportAchievement() {
        if (Social.Active != null && PlayGamesPlatform.Instance == Social.Active && Social.localUser.authenticated) {
            return true;
        }
        return false;
    }

    private void WriteData() {
        PlayerPrefsSaver.WriteGameAchievementsData(_data);
    }
    public IEnumerator SendItemsLoop() {
     // Sends at most one type with a nonzero count per pass, then waits 2 seconds; the coroutine
     // stops on the first pass after EndBattle.
     while (true) {
          if (!_isMatchEnds) {
                //send one complete achievement    
        
                //enumerate dictionary to find ready progress
                List<ItemType> keys = new List<ItemType>(_itemProgress.Keys);
                foreach (ItemType key in keys) {
                    if (_itemProgress[key] > 0) {
                        SendAchievement(key);
                        break;
                    }
                }
                //wait a little
                yield return new WaitForSeconds(2);
            } else {
                //no more messages
                yield break;               
            }
        }
    }

    private void SendAchievement(ItemType type) {
        // Early return leaves the count pending for a later send.
        if (!CanReportAchievement()) {
            return;
        }
        string name = GetAchievementNameWithItemType(type);
        if (!string.IsNullOrEmpty(name)) {
            // Increments by the whole pending count for that type, e.g. 6 red fish destroyed since
            // the last send adds 6.
            PlayGamesPlatform.Instance.IncrementAchievement(name, _itemProgress[type], null);
        }
        if (_debug) {
            if (!_sended.ContainsKey(type)) {
                _sended.Add(type, 0);
            }
            _sended[type] += _itemProgress[type];
            Debug.Log("[GameAchievementsHelper]: try report achievement: "+type + " - " + _itemProgress[type]); 
        }
        // Zeroed even when the type has no achievement name, so counts for unmapped types are
        // dropped.
        _itemProgress[type] = 0;
    }
}

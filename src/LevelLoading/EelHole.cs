/*
 * Reads a level's eel-hole settings from JSON: whether an eel is present, two spawn chances and a
 * period.
 */
using System;

using UnityEngine;

namespace LevelLoading {
    /// <summary>
    /// Serializable, so Unity can store these fields and show them in the inspector.
    /// </summary>
    [Serializable]
    public class EelHole
    {
        public bool eel_hole;           //has eel
        public int electric_chance;    // chance to spawn EE1
        public int royal_chance;        // chance to TE1

        public int period;
        public EelHole()
        {
        }

        /// <summary>
        /// Each field is read by key with no presence check.
        /// </summary>
        public void ReadFromJson(JsonObject.JSON jsonObject)
        {
            eel_hole    = jsonObject.ToBoolean("eel_hole");
            electric_chance      = jsonObject.ToInt("electric_chance");
            royal_chance = jsonObject.ToInt("royal_chance");
            period      = jsonObject.ToInt("period");
        }
    }
}

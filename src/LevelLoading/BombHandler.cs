/*
 * Reads per-color bomb settings from level JSON. BombFactor holds one BombFactorItem for each
 * entry in Constants.COLOR_NAMES, in the same order.
 */
using LevelLoading;
using UnityEngine;

namespace LevelLoading {
    public class BombFactor
    {
        /// <summary>
        /// The array length is fixed at construction to the number of colors, so its indices line
        /// up with COLOR_NAMES.
        /// </summary>
        public BombFactorItem[] factorItem;
        public BombFactor()
        {
            factorItem = new BombFactorItem[Constants.COLOR_NAMES.Length];
        }

        public void ReadFromJson(JsonObject.JSON jsonObject)
        {
            for (int index = 0; index < Constants.COLOR_NAMES.Length; index++)
            {
                // Each color name is the key of a sub-object that holds that color's count and
                // factor.
                JsonObject.JSON subJason = jsonObject.ToJSON(Constants.COLOR_NAMES[index]);
                BombFactorItem item = new BombFactorItem();
                item.ReadFromJson(subJason);
                factorItem[index] = item;
            }
        }
    }

    public class BombFactorItem
    {
        public int count;
        public float factor;

        public void ReadFromJson(JsonObject.JSON jsonObject)
        {
            count = jsonObject.ToInt("count");
            factor = jsonObject.ToFloat("factor");
        }
    }
}

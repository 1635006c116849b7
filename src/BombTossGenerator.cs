/*
 * Decides when a spawn point may add a bomb and which colour it gets, using settings read once
 * from level data by ReadFromOctopusData. CanGenerate allows a spawn only when the field cap is
 * not reached, items remain and enough items were destroyed since the last spawn.
 * GetRandomizedType picks a colour by a weighted draw over cumulative ranges built while reading.
 * Colour indices 0–6 map both ways to the fish item types, and getMoves reads the move count
 * stored at the same index.
 */
using System;
using UnityEngine;

public class BombTossGenerator
{
    public ItemCoords SpawnPos;

    public int Step;
    public int MaxCount;
    public bool IsInfinityCount;
    public int MaxOnField;

    private int _itemsLeft;

    public int[] PetardMoves = new int[Constants.COLOR_NAMES.Length];
    public float[] Chances = new float[Constants.COLOR_NAMES.Length];

    private float _maxRange;
    private float[] _rangesMax = new float[Constants.COLOR_NAMES.Length];
    private float[] _rangesMin = new float[Constants.COLOR_NAMES.Length];

    private int _startAmountDestroyed;

    /// <summary>
    /// Each check must pass in turn, and a MaxOnField of 0 means there is no cap. A true result
    /// uses up one item and restarts the destruction count. Example with Step 5: destroyed 5
    /// returns true and stores 5, 9 returns false, and 10 returns true.
    /// </summary>
    public bool CanGenerate(int curItemsOnField, int destroyed)
    {
        if ((this.MaxOnField > curItemsOnField) || (this.MaxOnField == 0))
        {
            if ((this._itemsLeft > 0) || this.IsInfinityCount)
            {
                if ((destroyed - this._startAmountDestroyed) >= this.Step)
                {
                    this._itemsLeft--;
                    this._startAmountDestroyed = destroyed;
                    return true;
                }
            }
        }
        return false;
    }

    public ItemCoords GetPos()
    {
        return this.SpawnPos;
    }

    public int getMoves(ItemType itemType)
    {
        return this.PetardMoves[this.GetIndexFromItemType(itemType)];
    }

    /// <summary>
    /// The draw lands in the half-open range of the colour whose chance covers it. Colours with
    /// zero chance keep both bounds at 0, so they can never match. When nothing matches, such as
    /// when every chance is zero or the draw equals the upper bound, the result is FishBlue.
    /// </summary>
    public ItemType GetRandomizedType()
    {
        float draw = UnityEngine.Random.Range(0f, this._maxRange);
        for (int i = 0; i < this.Chances.Length; i++)
        {
            if ((((this._rangesMax[i] >= 0f) && (this._rangesMin[i] >= 0f)) && (draw >= this._rangesMin[i])) && (draw < this._rangesMax[i]))
            {
                return this.GetItemTypeFromIndex(i);
            }
        }
        return ItemType.FishBlue;
    }

    private int GetIndexFromItemType(ItemType type)
    {
        switch (type)
        {
            case ItemType.FishBlue:
                return 0;

            case ItemType.FishGreen:
                return 1;

            case ItemType.FishOrange:
                return 2;

            case ItemType.FishPurple:
                return 3;

            case ItemType.FishRed:
                return 4;

            case ItemType.FishWhite:
                return 5;

            case ItemType.FishYellow:
                return 6;
        }
        // Types outside the seven fish colours fall back to index 0.
        return 0;
    }

    private ItemType GetItemTypeFromIndex(int i)
    {
        switch (i)
        {
            case 0:
                return ItemType.FishBlue;

            case 1:
                return ItemType.FishGreen;

            case 2:
                return ItemType.FishOrange;

            case 3:
                return ItemType.FishPurple;

            case 4:
                return ItemType.FishRed;

            case 5:
                return ItemType.FishWhite;

            case 6:
                return ItemType.FishYellow;
        }
        // Indices outside 0–6 yield FishRed.
        return ItemType.FishRed;
    }

    public void ReadFromOctopusData(LevelLoading.OctopusData data, int i, int j)
    {
        this.Step = data.generationStep;
        this.SpawnPos = new ItemCoords(i, j);
        this.MaxCount = data.bombMaxCount;
        this.MaxOnField = data.bombMaxOnField;
        for (int k = 0; k < this.PetardMoves.Length; k++)
        {
            this.PetardMoves[k] = data.bombFactor.factorItem[k].count;
            this.Chances[k] = data.bombFactor.factorItem[k].factor;
            // Positive chances are laid end to end. For example, chances 2, 0 and 3 for the first
            // three colours give ranges [0,2) and [2,5), with _maxRange 5.
            if (this.Chances[k] > 0f)
            {
                this._rangesMin[k] = this._maxRange;
                this._rangesMax[k] = this._maxRange + this.Chances[k];
                this._maxRange = this._rangesMax[k];
            }
        }
        this._itemsLeft = this.MaxCount;
        this._startAmountDestroyed = 0;
    }
}

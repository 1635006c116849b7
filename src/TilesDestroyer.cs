/*
 * Works out which board items a match, a booster or a direct removal affects, damages them, and
 * fires a callback once every expected item has reported back. StartDestroyAnimation and
 * PrepareDestroySequence feed items through AddToDamageList, which counts each expected report in
 * _tilesToDestoy and spreads the line effects of special fish recursively, using the Get...AndRun
 * scans. Items are damaged through Damage, DamageAsCenter or DamageAsNearItem with this instance.
 * OnSingleTileDamaged counts each report and clears board cells; after the last report it returns
 * fish to the pool and invokes the callback. PureDestroyItems skips damage and removes items
 * directly under the same counters.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TilesDestroyer
{
    /// <summary>
    /// These are the same array objects the caller passed in, so cells cleared here are cleared for
    /// the field too.
    /// </summary>
    private BaseItem[,] _mainField;
    private BaseItem[,] _backField;
    private TilePoolController _poolController;
    private FieldController _fieldController;

    /// <summary>
    /// Expected and received completions for the current run; the callback fires when they meet.
    /// Each run resets both and replaces _callback, so starting a new run while one is in progress
    /// drops the earlier callback.
    /// </summary>
    private int _tilesToDestoy;
    private int _destroyedTiles;
    private Action _callback;
    private bool _isAnimated;
    /// <summary>
    /// Fish and run fish whose destruction was reported, held until the run completes so they all
    /// go back to the pool together.
    /// </summary>
    private List<BaseItem> itemToRelease;
    /// <summary>
    /// While true, reaching the count doesn't clear _isAnimated; only EndDamageSequence does.
    /// </summary>
    private bool _sequenceMode;
    private List<ItemSequenceData> _sequenceDataList;
    
    /// <summary>
    /// Takes the field's own pool, so fish removed here return to the pool the field draws from.
    /// </summary>
    public TilesDestroyer(FieldController fieldController, BaseItem[,] mainField, BaseItem[,] backField)
    {
        _mainField = mainField;
        _backField = backField;
        _poolController = fieldController.PoolController;
        _fieldController = fieldController;
    }

    /// <summary>
    /// The main cell takes priority over the back cell. A run fish that isn't on sand also pulls in
    /// the random colour items the field controller adds, and their count is included in the
    /// result. Returns 0 when both cells are empty.
    /// </summary>
    public int GetSingleAndRun(ItemCoords coords, List<BaseItem> listToAdd)
    {
        int count = 0;
        if (_mainField[coords.I, coords.J] != null)
        {
            listToAdd.Add(_mainField[coords.I, coords.J]);
            if (_mainField[coords.I, coords.J].Type == ItemType.RunFish && !(_mainField[coords.I, coords.J] as Fish).IsOnSand())
            {
                count += _fieldController.GetRandomColorItems(listToAdd);
            }
            count++;
        }
        else if (_backField[coords.I, coords.J] != null)
        {
            listToAdd.Add(_backField[coords.I, coords.J]);
            count++;
        }
        return count;
    }

    /// <summary>
    /// Builds the damage plan without damaging anything. For each item it records only the damage
    /// and centre entries that item newly added, so an entry claimed by an earlier item belongs to
    /// that item alone. _tilesToDestoy totals the whole list. The caller then triggers slices
    /// through DamageItemInSequence or DamageAllItemsInSequence and ends with EndDamageSequence.
    /// </summary>
    public void PrepareDestroySequence(List<BaseItem> itemsList, Action onDestroyAnimationEnds)
    {
        _isAnimated = true;
        _callback = onDestroyAnimationEnds;
        _destroyedTiles = 0;
        _tilesToDestoy = 0;
       
        _sequenceDataList = new List<ItemSequenceData>();

        itemToRelease = new List<BaseItem>();
        _sequenceMode = true;
        List<BaseItem> centerList = new List<BaseItem>();
        List<BaseItem> damageList = new List<BaseItem>();
        List<BaseItem> nearList = new List<BaseItem>();
        foreach (BaseItem item in itemsList)
        {
            // These are the list lengths before this item; everything appended past them is this
            // item's share.
            int startToDamageCount = damageList.Count;
            int startCenterCount = centerList.Count;
            int startNearCount = nearList.Count;
            // With getNear false, and false in every recursive call, no near neighbours are
            // collected, so NearList stays empty in this mode.
            AddToDamageList(item, damageList, centerList, nearList, false, false);
            ItemSequenceData data = new ItemSequenceData();
            data.MainItem = item;
            data.DamageList = new List<BaseItem>();
            data.CenterList = new List<BaseItem>();
            data.NearList = new List<BaseItem>();
            
            for (int i = startToDamageCount; i < damageList.Count; i++)
            {
                data.DamageList.Add(damageList[i]);
            }

            for (int i = startCenterCount; i < centerList.Count; i++)
            {
                data.CenterList.Add(centerList[i]);
            }

            for (int i = startNearCount; i < nearList.Count; i++)
            {
                data.NearList.Add(nearList[i]);
            }
            _sequenceDataList.Add(data);
        }
    }

    /// <summary>
    /// Matches by reference. An item not in the plan does nothing, and an item listed more than
    /// once as MainItem has every one of its slices run.
    /// </summary>
    public void DamageItemInSequence(BaseItem itemInSequence)
    {
        foreach (ItemSequenceData data in _sequenceDataList)
        {
            if (itemInSequence == data.MainItem)
            {
                foreach (BaseItem item in data.DamageList)
                {
                    item.Damage(this);
                }

                foreach (BaseItem item in data.CenterList)
                {
                    item.DamageAsCenter(this);
                }

                foreach (BaseItem item in data.NearList)
                {
                    item.DamageAsNearItem(this);
                }
            }
        }
    }

    /// <summary>
    /// Runs one slice in fixed order: plain damage entries, then centres, then near items.
    /// </summary>
    private void DamageInSequesnce(ItemSequenceData sequenceData)
    {
        foreach (BaseItem item in sequenceData.DamageList)
        {
            item.Damage(this);
        }

        foreach (BaseItem item in sequenceData.CenterList)
        {
            item.DamageAsCenter(this);
        }

        foreach (BaseItem item in sequenceData.NearList)
        {
            item.DamageAsNearItem(this);
        }
    }

    /// <summary>
    /// Runs every slice in plan order. The callback still comes from OnSingleTileDamaged once the
    /// planned count is reached.
    /// </summary>
    public void DamageAllItemsInSequence()
    {
        foreach (ItemSequenceData sequenceData in _sequenceDataList)
        {
            DamageInSequesnce(sequenceData);
        }
    }

    /// <summary>
    /// Only lowers the flags; the plan and counters stay until the next run resets them.
    /// </summary>
    public void EndDamageSequence()
    {
        _isAnimated = false;
        _sequenceMode = false;
    }

    /// <summary>
    /// Removes items without damage. Each item counts as one completion, so the callback fires
    /// after the last item is removed.
    /// </summary>
    public void PureDestroyItems(List<BaseItem> items, Action onDestroyAnimationEnds, bool emitBubbles = true)
    {
        _callback = onDestroyAnimationEnds;
        _tilesToDestoy = items.Count;
        _destroyedTiles = 0;

        // With no items, PureDestroy never runs, so the callback is invoked here instead.
        if (items.Count == 0 && _callback != null)
        {
            _callback.Invoke();
        }

        foreach (BaseItem item in items)
        {
            PureDestroy(item, emitBubbles);
        }
    }

    /// <summary>
    /// Every group is added to the plan before any damage starts, so the Contains checks catch
    /// items shared between groups. Same-colour groups pass getNear false. Every other group passes
    /// true, which collects near neighbours only around fish that can damage the back field.
    /// </summary>
    public void StartDestroyAnimation(ComboInfoContainer comboInfoContainer, Action onDestoyAnimationEnds)
    {

        _isAnimated = true;
        _destroyedTiles = 0;
        _tilesToDestoy = 0;
        _callback = onDestoyAnimationEnds;
        List<BaseItem> damageList = new List<BaseItem>();
        List<BaseItem> centerList = new List<BaseItem>();
        List<BaseItem> nearList = new List<BaseItem>();
        itemToRelease = new List<BaseItem>();
        #region parse_comboInfoContainer
        foreach (CombinationInfo info in comboInfoContainer.SameColor)
        {
            AddToDamageList(info.Center, damageList, centerList, nearList, false, false);
            foreach (BaseItem item in info.Items)
            {
                AddToDamageList(item, damageList, centerList, nearList, false, false);
            }
        }

        foreach (CombinationInfo info in comboInfoContainer.Simple)
        {
            AddToDamageList(info.Center, damageList, centerList, nearList, false,true);
            foreach (BaseItem item in info.Items)
            {
                AddToDamageList(item, damageList, centerList, nearList, false, true);
            }
        }

        foreach (CombinationInfo info in comboInfoContainer.LongHorizontal)
        {
            // The centre goes in as a centre and then gets its new super type. Because the type
            // changes after AddToDamageList, this pass expands the centre by the type it had
            // before.
            AddToDamageList(info.Center, damageList, centerList, nearList,true, true);
            (info.Center as Fish).ChangeSuperType(FigureType.LongHorizontal);
            foreach (BaseItem item in info.Items)
            {
                AddToDamageList(item, damageList, centerList, nearList, false, true);
            }
        }

        foreach (CombinationInfo info in comboInfoContainer.LongVertical)
        {
            AddToDamageList(info.Center, damageList, centerList, nearList, true, true);
            (info.Center as Fish).ChangeSuperType(FigureType.LongVertical);
            foreach (BaseItem item in info.Items)
            {
                AddToDamageList(item, damageList, centerList, nearList, false, true);
            }
        }

        foreach (CombinationInfo info in comboInfoContainer.SuperLong)
        {
            AddToDamageList(info.Center, damageList, centerList, nearList, true, true);
            (info.Center as Fish).ChangeSuperType(FigureType.SuperLong);
            foreach (BaseItem item in info.Items)
            {
                AddToDamageList(item, damageList, centerList, nearList, false, true);
            }
        }

        foreach (CombinationInfo info in comboInfoContainer.Crosses)
        {
            AddToDamageList(info.Center, damageList, centerList, nearList, true, true);
            (info.Center as Fish).ChangeSuperType(FigureType.Cross);
            foreach (BaseItem item in info.Items)
            {
                AddToDamageList(item, damageList, centerList, nearList, false, true);
            }
        }

        // Six-star and eight-star centres go in as plain damage entries and keep their current
        // super type.
        foreach (CombinationInfo info in comboInfoContainer.SixStarsHorizontal)
        {
            AddToDamageList(info.Center, damageList, centerList, nearList, false, true);
            foreach (BaseItem item in info.Items)
            {
                AddToDamageList(item, damageList, centerList, nearList, false, true);
            }
        }

        foreach (CombinationInfo info in comboInfoContainer.SixStarsVertical)
        {
            AddToDamageList(info.Center, damageList, centerList, nearList, false, true);
            foreach (BaseItem item in info.Items)
            {
                AddToDamageList(item, damageList, centerList, nearList, false, true);
            }
        }
        foreach (CombinationInfo info in comboInfoContainer.EightStars)
        {
            AddToDamageList(info.Center, damageList, centerList, nearList, false, true);
            foreach (BaseItem item in info.Items)
            {
                AddToDamageList(item, damageList, centerList, nearList, false, true);
            }
        }

        #endregion

        // Damage runs in three passes: plain entries first, then centres, then near items.
        foreach (BaseItem item in damageList)
        {
            item.Damage(this);
        }

        foreach (BaseItem item in centerList)
        {
            item.DamageAsCenter(this);
        }

        foreach (BaseItem item in nearList)
        {
            item.DamageAsNearItem(this);
        }
    }
     
    /// <summary>
    /// Scans a column both ways from the centre, the centre included once. A coral stops that
    /// direction when isCoralCalc is true. The field is assumed 8 by 8; a cell left empty by a
    /// collected item is passed over.
    /// </summary>
    public int GetVerticalAndRun(ItemCoords centerCoords, List<BaseItem> listToAdd, bool isCoralCalc = true)
    {
        int count = 0;
        for (int j = centerCoords.J; j < 8; j++)
        {
            // The ?. lets an empty cell pass this check instead of stopping the scan.
            if (isCoralCalc && _mainField[centerCoords.I, j]?.Type == ItemType.Coral)
            {
                break;
            }

            if (IsCanTakeInLine(_mainField[centerCoords.I, j]))
            {
                listToAdd.Add(_mainField[centerCoords.I, j]);
                // A run fish adds the random colour items on top of itself. For example, two plain
                // fish plus a run fish whose GetRandomColorItems returns 4 give 2 + 1 + 4 = 7.
                if (_mainField[centerCoords.I, j].Type == ItemType.RunFish)
                {
                    count += _fieldController.GetRandomColorItems(listToAdd);
                }
                count++;
            }
        }
        for (int j = centerCoords.J - 1; j >= 0; j--)
        {
            if (isCoralCalc && _mainField[centerCoords.I, j]?.Type == ItemType.Coral)
            {
                break;
            }

            if (IsCanTakeInLine(_mainField[centerCoords.I, j]))
            {
                listToAdd.Add(_mainField[centerCoords.I, j]);
                if (_mainField[centerCoords.I, j].Type == ItemType.RunFish)
                {
                    count += _fieldController.GetRandomColorItems(listToAdd);
                }
                count++;
            }
        }
        return count;
    }

    public int GetHorizontalAndRun(ItemCoords centerCoords, List<BaseItem> listToAdd, bool isCoralCalc = true)
    {
        int count = 0;
        for (int i = centerCoords.I; i < 8; i++)
        {
            if (isCoralCalc && _mainField[i, centerCoords.J]?.Type == ItemType.Coral)
            {
                break;
            }
            if (IsCanTakeInLine(_mainField[i, centerCoords.J]))
            {
                listToAdd.Add(_mainField[i, centerCoords.J]);
                if (_mainField[i, centerCoords.J].Type == ItemType.RunFish)
                {
                    count += _fieldController.GetRandomColorItems(listToAdd);
                }
                count++;
            }
        }
        for (int i = centerCoords.I - 1; i >= 0; i--)
        {
            if (isCoralCalc && _mainField[i, centerCoords.J]?.Type == ItemType.Coral)
            {
                break;
            }
            if (IsCanTakeInLine(_mainField[i, centerCoords.J]))
            {
                listToAdd.Add(_mainField[i, centerCoords.J]);
                if (_mainField[i, centerCoords.J].Type == ItemType.RunFish)
                {
                    count += _fieldController.GetRandomColorItems(listToAdd);
                }
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Scans four diagonal rays from the centre. Every ray starts at delta 0, so the centre is
    /// visited by all four and can be added up to four times. AddToDamageList filters these repeats
    /// with its Contains checks.
    /// </summary>
    public int GetDiagonalsAndRun(ItemCoords centerCoords, List<BaseItem> listToAdd, bool isCoralCalc = true)
    {
        int count = 0;
        int destI = centerCoords.I;
        int destJ = centerCoords.J;

        int delta = 0;
        // The assignments inside the condition set destI and destJ for each step, and the ray ends
        // as soon as either leaves the 8 by 8 board.
        while ((destI = centerCoords.I + delta) < 8 && (destJ = centerCoords.J + delta) < 8)
        {
            if (isCoralCalc && _mainField[destI, destJ]?.Type == ItemType.Coral)
            {
                break;
            }

            if (IsCanTakeInLine(_mainField[destI, destJ]))
            {
                listToAdd.Add(_mainField[destI, destJ]);
                if (_mainField[destI, destJ].Type == ItemType.RunFish)
                {
                    count += _fieldController.GetRandomColorItems(listToAdd);
                }
                count++;
            }
            delta++;
        }
        destI = centerCoords.I;
        destJ = centerCoords.J;
        int delta2 = 0;
        while ((destI = centerCoords.I - delta2) >= 0 && (destJ = centerCoords.J - delta2) >= 0)
        {
            if (isCoralCalc && _mainField[destI, destJ]?.Type == ItemType.Coral)
            {
                break;
            }

            if (IsCanTakeInLine(_mainField[destI, destJ]))
            {
                listToAdd.Add(_mainField[destI, destJ]);
                if (_mainField[destI, destJ].Type == ItemType.RunFish)
                {
                    count += _fieldController.GetRandomColorItems(listToAdd);
                }
                count++;
            }
            delta2++;
        }

        destI = centerCoords.I;
        destJ = centerCoords.J;
        int delta3 = 0;
        while ((destI = centerCoords.I + delta3) < 8 && (destJ = centerCoords.J - delta3) >= 0)
        {
            if (isCoralCalc && _mainField[destI, destJ]?.Type == ItemType.Coral)
            {
                break;
            }

            if (IsCanTakeInLine(_mainField[destI, destJ]))
            {
                listToAdd.Add(_mainField[destI, destJ]);
                if (_mainField[destI, destJ].Type == ItemType.RunFish)
                {
                    count += _fieldController.GetRandomColorItems(listToAdd);
                }
                count++;
            }
            delta3++;
        }

        destI = centerCoords.I;
        destJ = centerCoords.J;
        int delta4 = 0;
        while ((destI = centerCoords.I - delta4) >= 0 && (destJ = centerCoords.J + delta4) < 8)
        {
            if (_mainField[destI, destJ]?.Type == ItemType.Coral)
            {
                break;
            }

            if (IsCanTakeInLine(_mainField[destI, destJ]))
            {
                listToAdd.Add(_mainField[destI, destJ]);
                if (_mainField[destI, destJ].Type == ItemType.RunFish)
                {
                    count += _fieldController.GetRandomColorItems(listToAdd);
                }
                count++;
            }
            delta4++;
        }
        return count;
    }

    /// <summary>
    /// Adds the in-board orthogonal neighbours that are fish, turtles, run fish or actinias. The
    /// centre and diagonals are excluded. The result is 0 to 4 and is added straight to
    /// _tilesToDestoy by AddToDamageList.
    /// </summary>
    public int GetLittleCross(ItemCoords centerCoords, List<BaseItem> listToAdd)
    {
        int count = 0;
        count += GetItemWithDelta(centerCoords, 1, 0, listToAdd);
        count += GetItemWithDelta(centerCoords, -1, 0, listToAdd);
        count += GetItemWithDelta(centerCoords, 0, 1, listToAdd);
        count += GetItemWithDelta(centerCoords, 0, -1, listToAdd);

        return count;
    }

    /// <summary>
    /// Covers the same four neighbours, but keeps any Fish instance regardless of its type and
    /// returns no count.
    /// </summary>
    public void GetLittleCrossFish(ItemCoords centerCoords, List<Fish> listToAdd)
    {
        GetItemWithDeltaFish(centerCoords, 1, 0, listToAdd);
        GetItemWithDeltaFish(centerCoords, -1, 0, listToAdd);
        GetItemWithDeltaFish(centerCoords, 0, 1, listToAdd);
        GetItemWithDeltaFish(centerCoords, 0, -1, listToAdd);
    }

    private int GetItemWithDelta(ItemCoords center, int iDelta, int jDelta, List<BaseItem> listToAdd)
    {
        int newI = center.I + iDelta;
        int newJ = center.J + jDelta;
        int counter = 0;
        if (newI >= 0 && newI < 8 && newJ >= 0 && newJ < 8 && _mainField[newI, newJ] != null)
        {
            if (IsFish(_mainField[newI, newJ].Type) || IsTurtle(_mainField[newI, newJ].Type) || _mainField[newI, newJ].Type == ItemType.RunFish || _mainField[newI, newJ].Type == ItemType.Actinia)
            {
                listToAdd.Add(_mainField[newI, newJ]);
                counter++;
            }
        }
        return counter;
    }

    private void GetItemWithDeltaFish(ItemCoords center, int iDelta, int jDelta, List<Fish> listToAdd)
    {
        int newI = center.I + iDelta;
        int newJ = center.J + jDelta;

        if (newI >= 0 && newI < 8 && newJ >= 0 && newJ < 8 && _mainField[newI, newJ] != null)
        {
            if (_mainField[newI, newJ] is Fish)
            {
                listToAdd.Add(_mainField[newI, newJ] as Fish);
            }
        }
    }

    /// <summary>
    /// Items that line effects may take: Fish1 to Fish7, run fish, turtles, actinias and boots.
    /// Empty cells and any other type are skipped.
    /// </summary>
    public bool IsCanTakeInLine(BaseItem item)
    {
        return item != null && (IsFish(item.Type) || item.Type == ItemType.RunFish || item.Type == ItemType.Turtle || item.Type == ItemType.Actinia || item.Type == ItemType.Boot);
    }

    private bool IsFish(ItemType type)
    {
        if (type >= ItemType.Fish1 && type <= ItemType.Fish7)
        {
            return true;
        }
        return false;
    }

    private bool IsTurtle(ItemType type)
    {
        if (type == ItemType.Turtle)
        {
            return true;
        }
        return false;
    }

    private bool IsFishOrRun(ItemType type)
    {
        if((type >= ItemType.Fish1 && type <= ItemType.Fish7) || type == ItemType.RunFish)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds one item to the plan and counts each expected report. A non-centre item is added only
    /// if neither list holds it yet, while a centre is always added. A collectable also queues the
    /// back cell under it. A fish that can damage the back field expands by its super type,
    /// recursing with getNear false so chained expansions collect no near neighbours.
    /// </summary>
    private void AddToDamageList(BaseItem item, List<BaseItem> listToDamage, List<BaseItem> centers, List<BaseItem> nearItems, bool asCenter = false, bool getNear = true)
    {
        bool damageItemBackField = false;
        if (!asCenter)
        {
            if (!centers.Contains(item) && !listToDamage.Contains(item))
            {
                _tilesToDestoy++;
                listToDamage.Add(item);
                damageItemBackField = true;
            }
        }
        else
        {
            damageItemBackField = true;
            centers.Add(item);
            _tilesToDestoy++;
        }

        if(item is CollectableItem)
        {
            AddBackField(listToDamage, item.Coords);
        }

        // Long horizontal takes its row, long vertical its column, and cross both. The six-star
        // shapes take the diagonals plus one line, and the eight-star takes all three.
        if (item is Fish && (item as Fish).IsCanDamageBackField())
        {
            List<BaseItem> horizontalItems = new List<BaseItem>();
            List<BaseItem> verticalIems = new List<BaseItem>();
            List<BaseItem> diagonalItems = new List<BaseItem>();
            switch ((item as Fish).GetSuperType())
            {
                case FigureType.LongHorizontal:
                    GetHorizontalAndRun(item.Coords, horizontalItems);
                    // The row scan returns this fish too, but the Contains check skips it because
                    // it was added above.
                    foreach(BaseItem dItem in horizontalItems)
                    {
                        if(!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                break;
                case FigureType.LongVertical:
                    GetVerticalAndRun(item.Coords, verticalIems);
                    foreach (BaseItem dItem in verticalIems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    break;
                case FigureType.Cross:
                    GetVerticalAndRun(item.Coords, verticalIems);
                    foreach (BaseItem dItem in verticalIems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    GetHorizontalAndRun(item.Coords, horizontalItems);
                    foreach (BaseItem dItem in horizontalItems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    break;
                case FigureType.SixStarHorizontal:
                    GetDiagonalsAndRun(item.Coords, diagonalItems);
                    foreach (BaseItem dItem in diagonalItems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    GetHorizontalAndRun(item.Coords, horizontalItems);
                    foreach (BaseItem dItem in horizontalItems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    break;
                case FigureType.SixStarVertical:
                    GetDiagonalsAndRun(item.Coords, diagonalItems);
                    foreach (BaseItem dItem in diagonalItems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    GetVerticalAndRun(item.Coords, verticalIems);
                    foreach (BaseItem dItem in verticalIems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    break;
                case FigureType.EigthStar:
                    GetDiagonalsAndRun(item.Coords, diagonalItems);
                    foreach (BaseItem dItem in diagonalItems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    GetVerticalAndRun(item.Coords, verticalIems);
                    foreach (BaseItem dItem in verticalIems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    GetHorizontalAndRun(item.Coords, horizontalItems);
                    foreach (BaseItem dItem in horizontalItems)
                    {
                        if (!listToDamage.Contains(dItem) && !centers.Contains(dItem))
                        {
                            AddToDamageList(dItem, listToDamage, centers, nearItems, false, false);
                        }
                    }
                    break;
            }

            // Near neighbours are counted here because GetLittleCross returns how many it added.
            if (getNear)
            {
                _tilesToDestoy += GetLittleCross(item.Coords, nearItems);
            }

            // The back cell under the fish is queued only when this call added the fish, or added
            // it as a centre.
            if (damageItemBackField)
            {
                AddBackField(listToDamage, item.Coords);
            }
        }
    }

    /// <summary>
    /// Queues the back cell at coords when it holds an item and the main item there allows
    /// back-field damage, counting one more expected report.
    /// </summary>
    private void AddBackField(List<BaseItem> listToAdd,ItemCoords coords)
    {
        if (_backField[coords.I, coords.J] != null && _mainField[coords.I,coords.J].IsCanDamageBackField()) 
        {
            _tilesToDestoy++;
            listToAdd.Add(_backField[coords.I, coords.J]);
        }
    }

    /// <summary>
    /// Counts the item, clears its cell and hides it at once. Fish go back to the pool, and any
    /// other item is deactivated under the field controller's transform. Bubbles are emitted at the
    /// item's cell unless emitBubbles is false.
    /// </summary>
    private void PureDestroy(BaseItem item, bool emitBubbles = true)
    {
        _destroyedTiles++;
        ClearMainField(item.Coords);
        if (item is Fish)
        {
            _poolController.ReleaseItem(item as Fish);
        }
        else
        {
            (item as MovingItem).Deactivate(_fieldController.transform);
        }
        if (emitBubbles)
        {
            _fieldController.ParticlesController.EmitBubbles(item.Coords);
        }
        if (_callback != null && _tilesToDestoy == _destroyedTiles)
        {
            _callback.Invoke();
        }
    }

    /// <summary>
    /// Called back by damaged items. Every call counts one completion, even with destroyTile false,
    /// where the item stays on the board. Fish and run fish leave the main cell and wait in
    /// itemToRelease. Jars clear the back cell, and bottom items and turtles clear the main cell.
    /// The report that makes the counts equal completes the run.
    /// </summary>
    public void OnSingleTileDamaged(BaseItem item, bool destroyTile = true)
    {
        _destroyedTiles++;
        
        if(destroyTile)
        {
            if (IsFishOrRun(item.Type))
            {
                ClearMainField(item.Coords);
                // A fish reported twice is still released to the pool only once.
                if (!itemToRelease.Contains(item))
                {
                    itemToRelease.Add(item);
                }
            }
            else
            {
                // Jar and Jar2 empty their back cell; other types only reach the bottom-item check
                // below.
                switch (item.Type)
                {
                    case ItemType.Jar:
                    case ItemType.Jar2:
                        _backField[item.Coords.I, item.Coords.J] = null;
                        break;
                }
                if (_fieldController.IsBottomItem(item.Type) || item.Type == ItemType.Turtle)
                {
                    ClearMainField(item.Coords);
                }
            }
        }
        
        if (_destroyedTiles == _tilesToDestoy)
        {
            
            // Waiting fish return to the pool only now, after every expected report has arrived.
            foreach (BaseItem unitem in itemToRelease)
            {
                _poolController.ReleaseItem(unitem as Fish);
            }

            // In sequence mode the flag stays set until EndDamageSequence, since further slices
            // may still be triggered.
            if (!_sequenceMode)
            {
                _isAnimated = false;
            }
            
            if (_callback != null)
            {
                _callback.Invoke();
            } 
        }
    }

    private void ClearMainField(ItemCoords coords)
    {
        _mainField[coords.I, coords.J] = null;
    }

    /// <summary>
    /// True from the start of StartDestroyAnimation or PrepareDestroySequence until the last report
    /// of a normal run, or until EndDamageSequence in sequence mode. PureDestroyItems leaves it
    /// unchanged.
    /// </summary>
    public bool IsAnimated()
    {
        return _isAnimated;
    }
}

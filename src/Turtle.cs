/*
 * Non-selectable obstacle that rises in stages as it is hit, directly or from a neighbor: stages 1
 * and 2 play rise clips, and stage 3 destroys it, reports it once to the task controller if
 * IsGetTask is set, and destroys its GameObject. FastDestroy jumps straight to stage 3. CanPress
 * separately decides whether a given field item qualifies.
 */
using System.Collections;
using UnityEngine;

public class Turtle : SelectableItem
{
    [SerializeField]
    private tk2dSpriteAnimator anim;
    private int _curStage;
    public bool WasUpdate;
    public bool CanMove;
    public bool FastDestroy;
    public bool IsGetTask;

    private bool _canDamage;

    private void Start()
    {
        _curStage = 0;
        WasUpdate = false;
        CanMove = false;
        FastDestroy = false;
        IsGetTask = true;
        _canDamage = true;
    }

    protected override bool IsCanSelect()
    {
        return false;
    }

    public override void Damage(TilesDestroyer destroyer)
    {
        _currentDestroyer = destroyer;
        StartCoroutine(PerformDamage());
    }

    public override void DamageAsNearItem(TilesDestroyer destroyer)
    {
        _currentDestroyer = destroyer;
        StartCoroutine(PerformDamage());
    }

    private IEnumerator PerformDamage()
    {
        // _canDamage gates stage advances: a hit arriving during the 0.1 s wait of an earlier one
        // does not advance the stage but still notifies the destroyer, e.g. two hits in one frame
        // raise the stage by one.
        if (_canDamage)
        {
            NextStage();
        }
        _canDamage = false;
        yield return new WaitForSeconds(0.1f);
        _canDamage = true;

        if (_curStage <= 2)
        {
            _currentDestroyer.OnSingleTileDamaged(this, false);
        }
        else
        {
            _currentDestroyer.OnSingleTileDamaged(this, true);
            if (!_destroyReported)
            {
                if (IsGetTask)
                {
                    MyFieldController.TaskController.ReportTurtleDestroyed(this);
                }
                _destroyReported = true;
            }
            Destroy(gameObject);
        }
    }

    public static bool CanPress( BaseItem item )
    {        
        var itemType = item.Type;
        // Relies on the enum order placing every fish color between FishRed and FishWhite; any
        // item with such a type must be a Fish, since the cast result is used without a null
        // check.
        var isCanPress = itemType == ItemType.RunFish || (itemType >= ItemType.FishRed && itemType <= ItemType.FishWhite);
                
        if(isCanPress)
        {
            var itemFish = item as Fish;
            if( ! itemFish.IsCanDamageBackField() ||
                itemFish.IsInPackage()            ||
                itemFish.IsOnStar()               ||
                itemFish.IsEchinus()
            ){
                isCanPress = false;
            }
        }

        return isCanPress;
    }

    public void NextStage()
    {
        WasUpdate = true;
        _curStage++;
        if (FastDestroy)
        {
            _curStage = 3;
        }
        // Stages 3 and above play no clip; PerformDamage treats them as destroyed.
        switch (_curStage)
        {
            case 1:
                anim.Play("TurtleRiseHalf");
                break;
            case 2:
                anim.Play("TurtleRiseFull");
                break;
        }
    }
}

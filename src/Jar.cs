/*
 * Breakable jar obstacle with one or two levels. SetLevel picks the level and sprite, and each
 * Damage lowers the level and starts a coroutine that, after 0.1 s, plays sound and particles and
 * notifies the destroyer. On the final hit the coroutine also reports the jar once and destroys
 * its GameObject.
 */
using UnityEngine;
using System.Collections;

public class Jar : BaseItem
{
    private int _level;
    private TilesDestroyer _tilesDestroyer;
    private bool _destoyReported;

    protected override void RefreshGraphics()
    {
        if (_level > 1)
        {
            MainSprite.SetSprite("jar_level_2");
        }
        else
        {
            MainSprite.SetSprite("jar_level_1");
        }
    }

    public void SetLevel(bool isDouble)
    {
        if (!isDouble)
        {
            _level = 1;
        }
        else
        {
            _level = 2;
        }
        RefreshGraphics();
    }
    
    public override void Damage(TilesDestroyer tilesDestroyer)
    {
        // A double jar goes from 2 to 1 (not destroyed, sprite redrawn as level 1), then from 1 to
        // 0 (destroyed).
        _level--;
        if(_level <= 0)
        {
            StartCoroutine(PlayAnimation(tilesDestroyer, true));
        }
        else
        {
            StartCoroutine(PlayAnimation(tilesDestroyer, false));
        }
        
    }

    IEnumerator PlayAnimation(TilesDestroyer tilesDestroyer, bool isDestroy)
    {
        yield return new WaitForSeconds(0.1f);
        SoundManager.PlaySound(SoundType.Stone);
        if (isDestroy)
        {

            MyFieldController.ParticlesController.EmmitJar1(Coords);
            MainSprite.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            MyFieldController.ParticlesController.EmmitJar2(Coords);
            RefreshGraphics();
        }

        // The destroyer is notified before the GameObject is destroyed.
        tilesDestroyer.OnSingleTileDamaged(this, isDestroy);

        if(isDestroy)
        {
            if (!_destoyReported)
            {
                MyFieldController.TaskController.ReportJarDestroyed(this);
                _destoyReported = true;
            }
            Destroy(gameObject);
        }
    }
}

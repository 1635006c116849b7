/*
 * Spawns score stars one by one and splits a bonus across them. StartEmmision computes the
 * per-star score from the task terms, then a coroutine instantiates stars at the emission point.
 * Each star reports back through ReportStarFinished, which credits its share and runs the callback
 * once the counter reaches zero.
 */
using System;
using System.Collections;
using UnityEngine;

public class TaskStarEmmiter : MonoBehaviour
{
    public TaskController TaskController;

    private const float FLY_TIME = 2f;
    private Action _callback;
    private bool _isEnded;
    private int _starsCounter;
    private int _scorePerStar;
    private int _scorePerStarLast;

    public GameObject StarPrefab;
    public Transform EmmisionPoint;
    public Transform TargetPoint;

    public void StartEmmision(int starsConut, float timeDelta, Action callback)
    {
        _scorePerStar = 1000;
        _scorePerStarLast = 1000;
        _callback = callback;
        _starsCounter = starsConut;
        InitScoresPerStar();
        StartCoroutine(EmmitStars(starsConut, timeDelta));
    }

    private void InitScoresPerStar()
    {
        int goldCount = TaskController.GetTerms().Gold;
        int steps = TaskController.GetTerms().Moves;
        int perStep = TaskController.GetCurrentMoves();
        // The score is gold × 0.3 / Moves × n + 50 × n × (n - 1), rounded down to hundreds, where
        // n is GetCurrentMoves. n must be above zero because it divides the score. Example: gold
        // 1000, Moves 10, n 6 gives 30 × 6 + 1500 = 1680, rounded to 1600. That is 266 per star
        // and 1600 - 266 × 5 = 270 for the last.
        int score = (int)((goldCount * 0.3f) / ((float)steps) * perStep + perStep * (perStep - 1) * 50);
        score = ((int)(score / 100f)) * 100;
        _scorePerStar = score / perStep;
        _scorePerStarLast = score - _scorePerStar * (perStep - 1);
    }

    private IEnumerator EmmitStars(int starsCount, float timeDelta)
    {
        for (int i = 0; i < starsCount; i++)
        {
            GameObject tmpGO = (GameObject)Instantiate(StarPrefab, EmmisionPoint.position, Quaternion.identity);
            EmmitedStar star = tmpGO.GetComponent<EmmitedStar>();
            star.Init(TargetPoint.position, this);
            TaskController.ReportStarEmmited();
            // Stars come at least 0.2 seconds apart, even when a shorter delta is passed.
            if (timeDelta > 0.2f)
            {
                yield return new WaitForSeconds(timeDelta);
            }
            else
            {
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    public void ReportStarFinished()
    {
        // The star that finishes while one is left gets _scorePerStarLast, which carries the
        // rounding remainder; every other star gets the even share.
        if (_starsCounter == 1)
        {
            TaskController.ReportStarDeleted(_scorePerStarLast);
        }
        else
        {
            TaskController.ReportStarDeleted(_scorePerStar);
        }
        _starsCounter--;
        if (_starsCounter == 0 && !_isEnded)
        {
            _callback.Invoke();
            _isEnded = true;
        }
        SoundManager.PlaySound(SoundType.Star);
    }
}

/*
 * Launches pooled task particles from board cells and plays a landing sound when they arrive. Init
 * must run first: it fills the pool and stores the field scale used to turn cell coordinates into
 * positions. Each finished particle comes back through OnParticleMoveEnded, which throttles the
 * sound and releases the particle to the pool.
 */
using System;
using System.Collections;
using UnityEngine;

public class TaskParticlesController : MonoBehaviour
{
    public TaskParticlesPoolController PoolController;

    private float _scale;
    private Transform _transform;
    private bool _isCanPlayTaskSound = true;

    public void Init(int size, float scale)
    {
        PoolController.Prepare(size, this, scale);
        _scale = scale;
        _transform = transform;
    }

    public void SetFieldScale()
    {
    }

    public void EmmitParticle(ItemCoords coords, TaskType type, Vector3 target, Action<TaskType> callback)
    {
        TaskParticle particle = PoolController.GetFreeItem();
        particle.StartFly(GetPostitionByItemCoords(coords), target, callback);
        particle.SetGraphics(type);
    }

    public void OnParticleMoveEnded(TaskParticle particle)
    {
        // At most one landing sound plays per 0.1 second window. A boot plays the bank sound; any
        // other type plays the target sound.
        if (_isCanPlayTaskSound)
        {
            _isCanPlayTaskSound = false;
            StartCoroutine(WaitTaskSound());
            if (particle.GetCurrentType() == TaskType.boot)
            {
                SoundManager.PlaySound(SoundType.Bank);
            }
            else
            {
                SoundManager.PlaySound(SoundType.Targret);
            }
        }
        PoolController.ReleaseItem(particle);
    }

    private IEnumerator WaitTaskSound()
    {
        yield return new WaitForSeconds(0.1f);
        _isCanPlayTaskSound = true;
    }

    private Vector3 GetPostitionByItemCoords(ItemCoords coords)
    {
        // Cells are 80 units apart at scale 1, with J growing downward, then shifted by the
        // controller's offset times (1 - scale). Example: scale 0.5, coords (2, 3) and
        // localPosition (100, 50) give x = 80 - 50 = 30 and y = -120 - 25 = -145.
        float x = coords.I * (80f * _scale) - _transform.localPosition.x * (1f - _scale);
        float y = -coords.J * (80f * _scale) - _transform.localPosition.y * (1f - _scale);
        return new Vector3(x, y, 0);
    }
}

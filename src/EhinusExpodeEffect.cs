/*
 * Plays an explosion effect. ShowEffect emits particles and moves ObjectsToShake under ShakePoint.
 * Update then jitters ShakePoint's local position around its saved rest position for about a
 * second. After that, ReleaseTransforms puts each object back under its old parent at its old
 * local position.
 */
using System;
using UnityEngine;

public class EhinusExpodeEffect : MonoBehaviour
{
    private const float SHAKE_TIME = 1f;
    public Transform ShakePoint;
    public Transform[] ObjectsToShake;
    private Transform[] _parents;
    private Vector3[] _defaultPos;
    private Vector3 _defaultLocalPosition;
    public tk2dUIItem Button;
    public ParticleSystem Explode;
    public ParticleSystem Bubbles;
    private bool _isShake;
    private float _timer;

    private void Button_OnClickUIItem(tk2dUIItem obj)
    {
        this.ShowEffect();
    }

    private void PrepareTransforms()
    {
        this._parents = new Transform[this.ObjectsToShake.Length];
        this._defaultPos = new Vector3[this.ObjectsToShake.Length];
        for (int i = 0; i < this.ObjectsToShake.Length; i++)
        {
            // Saved before reparenting, so that ReleaseTransforms can restore both the parent and
            // the local position.
            this._parents[i] = this.ObjectsToShake[i].parent;
            this._defaultPos[i] = this.ObjectsToShake[i].transform.localPosition;
            this.ObjectsToShake[i].parent = this.ShakePoint;
        }
        this._defaultLocalPosition = this.ShakePoint.localPosition;
    }

    private void ReleaseTransforms()
    {
        for (int i = 0; i < this.ObjectsToShake.Length; i++)
        {
            this.ObjectsToShake[i].parent = this._parents[i];
            // Local position is restored after reparenting because setting parent keeps the world
            // position, which changes the local coordinates.
            this.ObjectsToShake[i].localPosition = this._defaultPos[i];
        }
    }

    /// <summary>
    /// Calling this again during a shake keeps the saved parents, so the objects still return
    /// to their old parents.
    /// </summary>
    public void ShowEffect()
    {
        if (!this._isShake)
        {
            this.PrepareTransforms();
        }
        // A repeated call does not reset _timer, so the shake still ends about one second after it
        // first started.
        this._isShake = true;
        this.Explode.Emit(2);
        this.Bubbles.Emit(80);
    }

    private void Update()
    {
        if (this._isShake)
        {
            // Each frame starts from the rest position, so the jitter never builds up. The step
            // toward the random point is capped at 500 units per second, which is about 8 units
            // per frame at 60 frames per second.
            Vector3 destination = this._defaultLocalPosition + new Vector3((float)UnityEngine.Random.Range(-50, 50), (float)UnityEngine.Random.Range(-50, 50), (float)UnityEngine.Random.Range(-50, 50));
            this.ShakePoint.transform.localPosition = Vector3.MoveTowards(this._defaultLocalPosition, destination, (float)(Time.deltaTime * 500f));
            if (this._timer < 1f)
            {
                this._timer += Time.deltaTime;
            }
            else
            {
                this._isShake = false;
                this._timer = 0f;
                this.ReleaseTransforms();
            }
        }
    }
}

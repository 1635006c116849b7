/*
 * Endlessly fades the sprite's alpha between invisible and fully visible, starting with a fade
 * out, each linear fade lasting a random 0.7 to 1.2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Flare : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite _sprite;

    private void Start()
    {
        StartFlare(0);
    }

    private void StartFlare(int alpha)
    {
        DOTween.ToAlpha(() => _sprite.color, x => _sprite.color = x, alpha, Random.Range(0.7f, 1.2f)).SetEase(Ease.Linear).OnComplete(() =>
        {
            int newAlpha = alpha == 0 ? 1 : 0;
            StartFlare(newAlpha);
        });
    }
}

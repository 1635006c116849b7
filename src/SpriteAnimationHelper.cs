/*
 * Each frame copies AnimatedColor onto MainSprite's color, so any change to the field shows on the
 * sprite.
 */
using UnityEngine;

public class SpriteAnimationHelper : MonoBehaviour {
    public tk2dSprite MainSprite;
    public Color AnimatedColor;

    private void Update() {
        MainSprite.color = AnimatedColor;
    }
}

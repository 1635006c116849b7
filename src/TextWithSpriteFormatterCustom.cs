using UnityEngine;


//helper class to format text and sprite with custom data
public class TextWithSpriteFormatterCustom : TextWithSpriteFormatter {
    //formatting data
    [SerializeField]
    private float _spriteOffsetFactor;

    protected override TextWithSpriteFormatterData CalclulateData(tk2dBaseSprite sprite) {
        // Uses the serialized factor instead of 1.5; a factor of 0 places the sprite at half the
        // text width.
        return new TextWithSpriteFormatterData(sprite, _textMeshController, _right, _spriteOffsetFactor);
    }
}

using UnityEngine;

//data class
public class TextWithSpriteFormatterData {
    //custom sprite real world offset
    public float CenterOffset;
    //sprite world offset
    public float SpriteOffset;

    //calcual all offsets
    //sprite offset - will be calculated as text mesh width + sprite width
    //center offset - will be setted to half of a spirte with
    public TextWithSpriteFormatterData(tk2dBaseSprite sprite, TextMeshController text, bool right, float spriteOffsetFactor = 1.5f) {
        // Right aligned text mirrors both offsets.
        float factor = right ? -1 : 1;
        float halfTextWidth = text.GetWidth() / 2;
        float spriteWidth = sprite.GetBounds().extents.x;
        // For text width 200, sprite half-width 20 and factor 1.5, SpriteOffset is 100 + 30 = 130.
        SpriteOffset = (halfTextWidth + spriteWidth * spriteOffsetFactor) * factor;
        // Extents are half the width, so CenterOffset equals the half-width of the sprite.
        CenterOffset = spriteWidth * factor;
    }
}

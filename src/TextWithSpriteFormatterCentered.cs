using UnityEngine;


//helper class that makes text with tk2dSprite "centered"
//it will setup text and sprite pivot to middle
//and sprite always on the left side of text
public class TextWithSpriteFormatterCentered : TextWithSpriteFormatter {
    //local position of textmesh for dynamic format
    private Vector3 _defaultLocalPosition;
    private bool _defaultPositionToken;

    //helper function to center sprite and text.
    //with default text and tk2dsprite pivots we will get:
    // +++++++++++++++++++Text--?--Sprite--?-- 
    // so we have to place tk2dSprite on left size
    // so sprite 
    // - should be placed on the right size of default text ends
    // - place text to be centraized with sprite on left size
    // so new text position should be:
    // oldPosition + textWidth/2 + spritewith/2
    protected override void Format() {
        tk2dBaseSprite sprite;
        // An inactive sprite leaves the text where it is.
        if (GetSprite(out sprite) && sprite.gameObject.activeInHierarchy) {
            Transform textTranform = _textMeshController.transform;
            // The text's local position is captured once as its home, so repeated formatting
            // always starts from there and does not drift.
            if (!_defaultPositionToken) {
                _defaultLocalPosition = textTranform.localPosition;
                _defaultPositionToken = true;
            }
            Vector3 parentPosition;
            //calculate transformations
            if (textTranform.parent != null) {
                // The home position is turned into world space through the parent, since the text
                // is moved in world space.
                parentPosition = textTranform.parent.TransformPoint(_defaultLocalPosition);
            } else {
                parentPosition = _defaultLocalPosition;
            }
            // This builds data directly with the default factor, bypassing CalclulateData
            // overrides.
            TextWithSpriteFormatterData data = new TextWithSpriteFormatterData(sprite, _textMeshController, _right);
            //first calculate text mesh offset
            Vector3 textMeshPosition = new Vector3
             {
                x = parentPosition.x + data.CenterOffset,
                y = textTranform.position.y,
                z = textTranform.position.z
             };
            textTranform.position = textMeshPosition;
            //second calculate sprite offset
            Vector3 spritePosition = new Vector3
            {
                x = data.CenterOffset - data.SpriteOffset,
                y = _spriteTransform.localPosition.y,
                z = _spriteTransform.localPosition.z
            };
            if (_spriteTransform.parent != null) {
                // The sprite position is built relative to the text's home point and mapped into
                // the sprite parent's local space.
                spritePosition.x += _spriteTransform.parent.InverseTransformPoint(parentPosition).x;
            } else {
                spritePosition.x += parentPosition.x;
            }
            _spriteTransform.localPosition = spritePosition;
        }
    }
}

using UnityEngine;


//text mesh helper class
//on text set it can place coresponding sprite
public class TextWithSpriteFormatter : MonoBehaviour {
    //transform reference
    [SerializeField]
    protected Transform _spriteTransform;

    //text mesh helper reference
    [SerializeField]
    protected TextMeshController _textMeshController;

    //for right aligned textes only
    [SerializeField]
    protected bool _right;

    // Helper function
    //text trygger reformat after all changes
    public void FormatText() {
        Format();
    }

    //you might override thi funtcion for different behaviours
    protected virtual void Format() {
        tk2dBaseSprite sprite;
        // Without a child sprite nothing moves.
        if (GetSprite(out sprite)) {
            TextWithSpriteFormatterData data = CalclulateData(sprite);
            Vector3 textPosition = _textMeshController.transform.position;
            // Only x changes; the sprite keeps its own y and z.
            _spriteTransform.position = new Vector3(textPosition.x - data.SpriteOffset, _spriteTransform.position.y, _spriteTransform.position.z);
        }
    }

    //get sprite reference
    protected bool GetSprite(out tk2dBaseSprite sprite) {
        // The first tk2dBaseSprite found under the sprite transform is used, including inactive
        // ones.
        sprite = _spriteTransform.GetComponentInChildren<tk2dBaseSprite>();
        return sprite != null;
    }

    //helper method sets text and then calculate format
    public void SetText(string text) {
        _textMeshController.Text = text;
        // Commit comes before formatting so width is measured on the new text.
        _textMeshController.Commit();
        FormatText();
    }

    //override this function to caclulate with separate data
    protected virtual TextWithSpriteFormatterData CalclulateData(tk2dBaseSprite sprite) {
        // Uses the default offset factor of 1.5.
        return new TextWithSpriteFormatterData(sprite, _textMeshController, _right);
    }
}

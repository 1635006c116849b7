/*
 * Keeps a TextMesh in sync with a stored Text string, with optional word wrapping by width and an
 * optional outline or shadow built from duplicated TextMesh objects. Commit passes Text through
 * FormatText and writes the result to the main mesh and to every copy in EffectsCopies.
 * RefreshEffect destroys the existing copies, then clones this GameObject once for a shadow or
 * eight times for an outline. Each clone loses its controller and is parented here. The other
 * Refresh methods resync the copies' settings, color and positions, and ChangeFont scales
 * characterSize by the language's size factor.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TextMesh))]
public class TextMeshController : MonoBehaviour {
    public TextMesh TextMesh;

    public bool WordWrapEnabled;
    public int WordWrapPixelWidth;

    public string Text;

    public TextMeshEffect Effect;

    public TextMesh[] EffectsCopies;

    public Vector3 ShadowOffset;

    public float OutlineWidth;
    public Color EffectColor;

    /// <summary>
    /// -1 means not yet captured; ChangeFont stores the first characterSize it sees and scales from
    /// that, so repeated font changes don't compound the factor.
    /// </summary>
    private float _defalutSize = -1f;

    private void Start() {
        TextMesh = GetComponent<TextMesh>();
    }

    public void TryFindTextMesh() {
        if (TextMesh == null) {
            TextMesh = GetComponent<TextMesh>();
        }
        // An empty array lets Commit and the effect loops run when no effect exists.
        if (EffectsCopies == null) {
            EffectsCopies = new TextMesh[0];
        }
    }

    public void SetText(string text) {
        Text = text;
        Commit();
    }

    public void SetText(LangElement langElement) {
        Text = LangManager.GetText(langElement);
        Commit();
    }


    private void Update() {
    }

    /// <summary>
    /// Measures by writing the text into the main mesh and leaving it there; the result is the
    /// renderer's world-space width on x.
    /// </summary>
    public float WidthText(string text) {
        if (TextMesh == null) {
            return 0f;
        }
        TextMesh.text = text;
        return TextMesh.GetComponent<Renderer>().bounds.size.x;
    }

    public float GetWidth() {
        if (TextMesh == null) {
            return 0f;
        }
        return TextMesh.GetComponent<Renderer>().bounds.size.x;
    }

    public float WidthTextWithoutChange(string text) {
        if (TextMesh == null) {
            return 0f;
        }
        // Same measurement, but the previous text is put back afterwards.
        string buffer = TextMesh.text;
        TextMesh.text = text;
        float res = TextMesh.GetComponent<Renderer>().bounds.size.x;
        TextMesh.text = buffer;
        return res;
    }

    public string FormatText(string inputText) {
        // If wrapping is off, or the width is zero or negative, the input is returned unchanged.
        if (!WordWrapEnabled || WordWrapPixelWidth <= 0) {
            return inputText;
        }

        // Literal backslash-n sequences become real newlines before splitting.
        inputText = inputText.Replace("\\n", "\n");

	    string buffer = string.Empty;
	    string result = string.Empty;

	    // Splits on spaces only and drops empty entries, so runs of spaces collapse, while
	    // newlines stay inside words.
	    List<string> words = new List<string>(inputText.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries));
	    for (int i = 0; i < words.Count; i++) {
            string test = buffer + words[i];
            // When the buffer plus the next word reaches the limit, the buffer becomes a finished
            // line and the word starts the next one; e.g. with limit 100, if "aa bbb" measures
            // 110, the line "aa" is emitted and the buffer becomes "bbb ".
            if (WordWrapPixelWidth <= WidthText(test)) {
			    result = result + buffer.Trim() + "\n";
			    buffer = words[i] + " ";
		    } else {
			    buffer = buffer + words[i] + " ";
		    }
	    }

	    // The last buffer loses its trailing space and newlines before it is appended as the final
	    // line, with no newline after it.
	    buffer = buffer.Trim().TrimEnd(new char[] { '\n' });
	    if (buffer.Length > 0) {
		    result += buffer;
	    }

	    return result;
    }

    /// <summary>
    /// Nothing happens if the font is unchanged, so the size factor is not applied twice.
    /// </summary>
    public void ChangeFont(Font font) {
        if (TextMesh.font != font) {
            TextMesh.font = font;
            TextMesh.GetComponent<Renderer>().sharedMaterial = font.material;

            if (_defalutSize < 0) {
                _defalutSize = TextMesh.characterSize;
            }
            // e.g. a first characterSize of 0.1 with factor 1.2 gives 0.12, and a later switch
            // with factor 1 returns it to 0.1.
            TextMesh.characterSize = _defalutSize * LangManager.GetCurrentFontSizeFactor();

            foreach (TextMesh copy in EffectsCopies) {
                copy.font = font;
                copy.GetComponent<Renderer>().material = font.material;
                copy.characterSize = _defalutSize * LangManager.GetCurrentFontSizeFactor();
            }
        }
    }

    public void Commit() {
        string text = FormatText(Text);
        // With wrapping on, FormatText has already overwritten the mesh text while measuring, so
        // this compares against the last measured string.
        if (TextMesh.text != text) {
            TextMesh.text = text;
        }
        // EffectsCopies must not be null here; TryFindTextMesh and ClearEffect both leave an
        // array.
        foreach (TextMesh copy in EffectsCopies) {
            copy.text = text;
        }
    }

    public void RefreshEffect() {
        // Existing copies are destroyed first, so switching effects leaves no old copies behind.
        ClearEffect();
        
        switch (Effect) {
            case (TextMeshEffect.None):
                break;
            case (TextMeshEffect.Outline):
                CreateOutline();
                break;
            case (TextMeshEffect.Shadow):
                CreateShadow();
                break;
        }
    }

    private void CreateShadow() {
        EffectsCopies = new TextMesh[1];

        // Cloning the GameObject copies its text, font and controller; the clone's controller is
        // destroyed so the copy doesn't manage effects of its own.
        GameObject copyGO = GameObject.Instantiate(gameObject);
        EffectsCopies[0] = copyGO.GetComponent<TextMesh>();
        TextMeshController TMC = EffectsCopies[0].GetComponent<TextMeshController>();
        DestroyImmediate(TMC);
        
        EffectsCopies[0].transform.parent = transform;

        EffectsCopies[0].transform.localPosition = ShadowOffset;

        EffectsCopies[0].color = EffectColor;

    }

    private void CreateOutline() {
        EffectsCopies = new TextMesh[8];

        for (int i = 0; i < EffectsCopies.Length; i++) {
            GameObject copyGO = GameObject.Instantiate(gameObject) as GameObject;
            EffectsCopies[i] = copyGO.GetComponent<TextMesh>();
            TextMeshController TMC = EffectsCopies[i].GetComponent<TextMeshController>();
            DestroyImmediate(TMC);
        }

        // Parenting waits until all clones exist, because Instantiate copies children and would
        // otherwise duplicate earlier copies into later ones.
        for (int i = 0; i < EffectsCopies.Length; i++) {
            EffectsCopies[i].transform.parent = transform;

            EffectsCopies[i].transform.localPosition = GetOutlineLocalPostionByIndex(i);
   
            EffectsCopies[i].color = EffectColor;
        }
    }

    /// <summary>
    /// Indices 0–3 shift by OutlineWidth along +x, -x, +y and -y, and 4–7 shift by half of it on
    /// both axes; all use ShadowOffset.z. E.g. with width 0.2, index 0 is (0.2, 0, z), index 7 is
    /// (-0.1, -0.1, z), and other indices give zero.
    /// </summary>
    private Vector3 GetOutlineLocalPostionByIndex(int index) {
        float d = OutlineWidth / 2;
        switch (index) {
            case (0):
                return new Vector3(OutlineWidth, 0f, ShadowOffset.z);
            case (1):
                return new Vector3(-OutlineWidth, 0f, ShadowOffset.z);
            case (2):
                return new Vector3(0f, OutlineWidth, ShadowOffset.z);
            case (3):
                return new Vector3(0f, -OutlineWidth, ShadowOffset.z);
            case (4):
                return new Vector3(d, d, ShadowOffset.z);
            case (5):
                return new Vector3(-d, d, ShadowOffset.z);
            case (6):
                return new Vector3(d, -d, ShadowOffset.z);
            case (7):
                return new Vector3(-d, -d, ShadowOffset.z);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Copies the main mesh's layout settings to each copy, skipping null entries.
    /// </summary>
    public void RefreshEffectMesh() {
        foreach (TextMesh copy in EffectsCopies) {
            if (copy != null) {
                copy.alignment = TextMesh.alignment;
                copy.characterSize = TextMesh.characterSize;
                copy.font = TextMesh.font;
                copy.lineSpacing = TextMesh.lineSpacing;
                copy.anchor = TextMesh.anchor;
            }
        }
    }

    public void RefreshEffectColor() {
        foreach (TextMesh copy in EffectsCopies) {
            if (copy != null) {
                copy.color = EffectColor;
            }
        }
    }

    public void RefreshShadowPostion() {
        // Moves only the first copy, so this expects the shadow effect to be in place.
        EffectsCopies[0].transform.localPosition = ShadowOffset;
    }

    public void RefreshOutlinePosition() {
        for (int i = 0; i < EffectsCopies.Length; i++) {
            EffectsCopies[i].transform.localPosition = GetOutlineLocalPostionByIndex(i);
        }
    }

    private void ClearEffect() {
        foreach (TextMesh copy in EffectsCopies) {
            if (copy != null) {
                DestroyImmediate(copy.gameObject);
            }
        }
        // Resetting to an empty array keeps later loops from touching destroyed objects.
        EffectsCopies = new TextMesh[0];
    }
}

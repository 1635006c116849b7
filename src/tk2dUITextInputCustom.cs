using UnityEngine;
using System.Collections;

/// <summary>
/// Input Field UI component.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("2D Toolkit/UI/tk2dUITextInputCustom")]
public class tk2dUITextInputCustom : MonoBehaviour {
    /// <summary>
    /// The button which activates the input (transparent). This should be the main area of the textbox.
    /// </summary>
    public tk2dUIItem selectionBtn;

    /// <summary>
    /// The label which displays the typed in text.
    /// </summary>
    public TextMeshController inputLabel;
    /// <summary>
    /// The label which displays the displayText (when nothing is typed in)
    /// </summary>
    public TextMeshController emptyDisplayLabel;

    /// <summary>
    /// This gameObject is only active when the textbox is not active.
    /// </summary>
    public GameObject unSelectedStateGO;

    /// <summary>
    /// This gameObject is only active when the textbox is active.
    /// </summary>
    public GameObject selectedStateGO;

    /// <summary>
    /// This gameObject is only active when the textbox is active.
    /// </summary>
    public GameObject cursor;

    /// <summary>
    /// The text which is shown when the textbox is not in focus (and the input text is empty).
    /// </summary>
    public string emptyDisplayText = "";

    /// <summary>
    /// Keeps in track if the current input field should show "*" instead of actual text (for password)
    /// </summary>
    public bool isPasswordField = false;

    /// <summary>
    /// How wide should the input field inside the textbox be (in world units)?
    /// That much text from the input string will be rendered (while the rest will be clipped)
    /// </summary>
    public float fieldLength = 1f;

    /// <summary>
    /// How many characters (maximum) can the input string be.
    /// </summary>
    public int maxCharacterLength = 30;

    /// <summary>
    /// What character should be show in place of a pressed character when isPasswordField == true.
    /// </summary>
    public string passwordChar = "*";

    #region Unity Inspector Related
    /// <summary>
    /// Not read in this class; OnTextChange carries the change notifications.
    /// </summary>
    public string SendMessageOnTextChangeMethodName = "";

    public event System.Action<tk2dUITextInputCustom> OnTextChange;

    /// <summary>
    /// The Layout component (if the text input is using a layout component).
    /// </summary>
    [SerializeField][HideInInspector]
    private tk2dUILayout layoutItem = null;
    /// <summary>
    /// The Layout component (if the text input is using a layout component).
    /// </summary>
    public tk2dUILayout LayoutItem {
        get { return layoutItem; }
        set {
            if (layoutItem != value) {
                if (layoutItem != null) {
                    layoutItem.OnReshape -= LayoutReshaped;
                }
                layoutItem = value;
                if (layoutItem != null) {
                    layoutItem.OnReshape += LayoutReshaped;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Message target - actual receiver of event
    /// </summary>
    public GameObject SendMessageTarget {
        get {
            if (selectionBtn != null) {
                return selectionBtn.sendMessageTarget;
            }
            else {
                return null;
            }
        }
        set {
            if (selectionBtn != null && selectionBtn.sendMessageTarget != value) {
                selectionBtn.sendMessageTarget = value;
            }
        }
    }

    /// <summary>
    /// Returns if the input field is currently in focus.
    /// </summary>
    public bool IsFocus {
        get { return isSelected; }
    }

    // Keep track if the textbox is in focus
    private bool isSelected = false;

    // Keep track if the text can be typed in (when the input field is in focus)
    private bool listenForKeyboardText = false;

    // Keep track if the displayText is currently shown
    private bool isDisplayTextShown = false;

    private string text = "";

    /// <summary>
    /// The input text (what is typed in).
    /// </summary>
    public string Text {
        get {
            return text;
        }

        set {
            // Only real changes are applied. LayoutReshaped clears text first so that the same
            // value still reformats.
            if (text != value) {
                text = value;
                // Enforces maxCharacterLength on every assignment, including text from the
                // on-screen keyboard.
                if (text.Length > maxCharacterLength) {
                    text = text.Substring(0, maxCharacterLength);
                }
                FormatTextForDisplay(text);
                if (isSelected) {
                    SetCursorPosition();
                }
            }
        }
    }
    
    void Awake() {
        SetState();
        ShowDisplayText();
    }

    // Only applicable to keyboard control
    bool wasStartedCalled = false;
    bool wasOnAnyPressEventAttached = false;
    /// <summary>
    /// tk2dUIManager.Instance__NoCreate is checked so that a manager is not created here just to
    /// subscribe.
    /// </summary>
    void Start() {
        wasStartedCalled = true;
        if (tk2dUIManager.Instance__NoCreate != null) {
            tk2dUIManager.Instance.OnAnyPress += AnyPress;
        }
        wasOnAnyPressEventAttached = true;
    }

    void OnEnable() {
        // Only applicable to keyboard control
        // The combination of OnEnable and Start ensures that
        // AnyPress event is attached to the Instance,
        // irrespective of whether a component is enabled/disabled during its lifetime.
        if (wasStartedCalled && !wasOnAnyPressEventAttached) {
            if (tk2dUIManager.Instance__NoCreate != null) {
                tk2dUIManager.Instance.OnAnyPress += AnyPress;
            }
        }

        if (layoutItem != null) {
            layoutItem.OnReshape += LayoutReshaped;
        }

        selectionBtn.OnClick += InputSelected;
    }

    void OnDisable() {
        if (tk2dUIManager.Instance__NoCreate != null) {
            tk2dUIManager.Instance.OnAnyPress -= AnyPress;

            if (listenForKeyboardText) {
                tk2dUIManager.Instance.OnInputUpdate -= ListenForKeyboardTextUpdate;
            }
        }
 
        wasOnAnyPressEventAttached = false;

        // Unsubscribes in step with OnEnable; selectionBtn must be assigned or both methods throw.
        selectionBtn.OnClick -= InputSelected;
        listenForKeyboardText = false;

        

        if (layoutItem != null) {
            layoutItem.OnReshape -= LayoutReshaped;
        }
    }

    /// <summary>
    /// Give a focus to this input UI item.
    /// </summary>
    public void SetFocus() {
        SetFocus(true);
    }

    /// <summary>
    /// Force a focus to be set or unset for this input UI item.
    /// </summary>
    /// <param name="focus">Whether to set or unset a focus.</param>
    public void SetFocus(bool focus) {
        if (!IsFocus && focus) {
            // Got Focus
            InputSelected();
        }
        else if (IsFocus && !focus) {
            InputDeselected();
        }
    }

    /// <summary>
    /// Password text is masked before it is measured, so clipping works on the shown characters.
    /// </summary>
    protected virtual void FormatTextForDisplay(string modifiedText) {
        // Clip string to fit input field
        if (isPasswordField) {
            int asteriskNo = modifiedText.Length;
            // An empty passwordChar falls back to '*'.
            char passC = (passwordChar.Length > 0) ? passwordChar[0] : '*';
            modifiedText = "";
            modifiedText = modifiedText.PadRight(asteriskNo, passC);
        }

        inputLabel.Text = modifiedText;
        inputLabel.Commit();

        // Drops leading characters until the rendered width fits fieldLength, which keeps the end
        // of the text visible. An empty string has no width, so the loop ends.
        while (inputLabel.GetComponent<Renderer>().bounds.extents.x * 2 > fieldLength) {
            modifiedText = modifiedText.Substring(1, modifiedText.Length - 1);
 
            inputLabel.Text = modifiedText;
            inputLabel.Commit();
        }

        // The placeholder shows only while the field is empty and not being edited.
        if (modifiedText.Length == 0 && !listenForKeyboardText) {
            ShowDisplayText();
        }
        else {
            HideDisplayText();
        }
    }

    void ListenForKeyboardTextUpdate() {
        
    }

    #region Text Selection
    void InputSelected() {
        if (text.Length == 0) {
            HideDisplayText();
        }

        isSelected = true;

        // The flag guards against subscribing the handler twice when the field is selected again.
        if (!listenForKeyboardText) {
            tk2dUIManager.Instance.OnInputUpdate += ListenForKeyboardTextUpdate;
        }
        listenForKeyboardText = true;

        SetState();

        SetCursorPosition();

        // The on-screen keyboard opens on every platform except Windows player and editor.
        if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor) {
            TouchScreenKeyboard.hideInput = false;
            keyboard = TouchScreenKeyboard.Open(this.text);
            StartCoroutine(TouchScreenKeyboardLoop());
        }
    }

    TouchScreenKeyboard keyboard;

    /// <summary>
    /// Polls the keyboard each frame, pushes its text into Text and raises OnTextChange on each
    /// change.
    /// </summary>
    IEnumerator TouchScreenKeyboardLoop() {
        while (keyboard!=null && !keyboard.done && keyboard.active) {
            if (this.Text != keyboard.text) {
                this.Text = keyboard.text;
                if (this.OnTextChange != null)
                    this.OnTextChange(this);
            }
            yield return null;
        }

        // Picks up the final text when the keyboard closes, because the loop may exit before
        // seeing the last edit.
        if (keyboard!=null && this.Text != keyboard.text) {
            this.Text = keyboard.text;
            if (this.OnTextChange != null)
                this.OnTextChange(this);
        }
        
        // The field deselects itself when the keyboard is closed, unless it was already
        // deselected.
        if (isSelected) InputDeselected();
    }

    void InputDeselected() {
        if (text.Length == 0) {
            ShowDisplayText();
        }

        isSelected = false;
        if (listenForKeyboardText) {
            tk2dUIManager.Instance.OnInputUpdate -= ListenForKeyboardTextUpdate;
        }
        listenForKeyboardText = false;

        SetState();

        // The keyboard is closed only while it is still open. It is then dropped, which also stops
        // the loop.
        if (keyboard!=null && !keyboard.done) {
            keyboard.active = false;
        }
        keyboard = null;
    }

    void AnyPress() {
        // A press anywhere except on this field's own button removes the focus.
        if (isSelected && tk2dUIManager.Instance.PressedUIItem != selectionBtn) {
            InputDeselected();
        }
    }
    #endregion

    #region Display/Input state handling

    void SetState() {
        tk2dUIBaseItemControl.ChangeGameObjectActiveStateWithNullCheck(unSelectedStateGO, !isSelected);
        tk2dUIBaseItemControl.ChangeGameObjectActiveStateWithNullCheck(selectedStateGO, isSelected);

        tk2dUIBaseItemControl.ChangeGameObjectActiveState(cursor, isSelected);
    }

    /// <summary>
    /// Places the cursor just past the text's right end. It uses twice the extents for
    /// left-anchored text and the negative for right-anchored text, with small gaps of 0.002 or
    /// 0.012. Centred text uses one extent.
    /// </summary>
    void SetCursorPosition() {
        float mul = 1;
        float add = 0.002f;
        if (inputLabel.TextMesh.anchor == TextAnchor.LowerLeft || 
            inputLabel.TextMesh.anchor == TextAnchor.MiddleLeft || 
            inputLabel.TextMesh.anchor == TextAnchor.UpperLeft) {
            mul = 2;
        }
        else if (inputLabel.TextMesh.anchor == TextAnchor.LowerRight ||
            inputLabel.TextMesh.anchor == TextAnchor.MiddleRight ||
            inputLabel.TextMesh.anchor == TextAnchor.UpperRight) {
            mul = -2;
            add = 0.012f;
        }
        cursor.transform.localPosition = new Vector3(inputLabel.transform.localPosition.x +
            (inputLabel.GetComponent<Renderer>().bounds.extents.x + add) * mul,
            cursor.transform.localPosition.y, cursor.transform.localPosition.z);
    }
    #endregion

    protected virtual void ShowDisplayText() {
        if (!isDisplayTextShown) {
            isDisplayTextShown = true;

            if (emptyDisplayLabel != null) {
                emptyDisplayLabel.Text = emptyDisplayText;
                emptyDisplayLabel.Commit();

                tk2dUIBaseItemControl.ChangeGameObjectActiveState(emptyDisplayLabel.gameObject, true);
            }
            tk2dUIBaseItemControl.ChangeGameObjectActiveState(inputLabel.gameObject, false);
        }
    }

    void HideDisplayText() {
        if (isDisplayTextShown) {
            isDisplayTextShown = false;
            tk2dUIBaseItemControl.ChangeGameObjectActiveStateWithNullCheck(emptyDisplayLabel != null ? emptyDisplayLabel.gameObject : null, false);
            tk2dUIBaseItemControl.ChangeGameObjectActiveState(inputLabel.gameObject, true);
        }
    }

    private void LayoutReshaped(Vector3 dMin, Vector3 dMax) {
        // Only the width change is added to fieldLength.
        fieldLength += dMax.x - dMin.x; // width can change, height will not  
        string buffer = text;
        // Clearing text first forces the Text setter to clip again at the new width.
        text = string.Empty;
        Text = buffer;
    }
}

/*
 * After Initalize stores a window type and sets the label text, each click on the wrapped
 * tk2dUIItem raises OnButtonPressed with that type.
 */
using UnityEngine;

public class WindowsTestButton : MonoBehaviour 
{
    public event System.Action<WindowType> OnButtonPressed;
    
    [SerializeField]
    private tk2dUIItem _mainButton;
    
    [SerializeField]
    private TextMeshController _buttonTextMesh;

    private WindowType _type;
    
    public void Initalize(WindowType type, string windowName)
    {
        _type = type;
        _buttonTextMesh.Text = windowName;
        _buttonTextMesh.Commit();
    }

    #region IMPLEMENTATION

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps clicks from reaching a disabled button
    /// and avoids subscribing twice.
    /// </summary>
    private void OnEnable()
    {
        _mainButton.OnClickUIItem += OnButtonClick;
    }

    private void OnDisable()
    {
        _mainButton.OnClickUIItem -= OnButtonClick;
    }

    private void OnButtonClick(tk2dUIItem obj)
    {
        if (OnButtonPressed != null)
            OnButtonPressed(_type);
    }

    #endregion
}

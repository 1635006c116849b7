// Stand-in for 2D Toolkit (tk2d) UI: tk2dUIItem, tk2dUIManager, toggles, scrollable area and layout.
using System;
using UnityEngine;

/// <summary>
/// A pressable UI item. SimulateClick is the stand-in's input: it presses, releases and clicks the
/// item through tk2dUIManager, as a tap on the device would.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
  public event Action OnClick;
  public event Action<tk2dUIItem> OnDownUIItem;
  public event Action<tk2dUIItem> OnReleaseUIItem;
  public event Action<tk2dUIItem> OnClickUIItem;

  /// <summary>Receives the named message on a click (private methods too), with this item as the argument.</summary>
  public GameObject sendMessageTarget;
  public string SendMessageOnClickMethodName = "";

  private void Awake()
  {
    // A scene with UI items has a UI manager.
    _ = tk2dUIManager.Instance;
  }

  /// <summary>Down, release and click in that order; nothing for a disabled or inactive item.</summary>
  public void SimulateClick()
  {
    if (!enabled || !gameObject.activeInHierarchy)
    {
      return;
    }
    tk2dUIManager manager = tk2dUIManager.Instance;
    try
    {
      manager.Press(this);
      OnDownUIItem?.Invoke(this);
      OnReleaseUIItem?.Invoke(this);
      OnClick?.Invoke();
      OnClickUIItem?.Invoke(this);
      if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
      {
        sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.DontRequireReceiver);
      }
      manager.Release(this);
    }
    catch (Exception e)
    {
      // As on a device, a handler's exception is logged and the game goes on.
      Debug.LogException(e);
    }
  }
}

/// <summary>The UI input hub: the pressed item, OnAnyPress on every press and OnInputUpdate every frame.</summary>
public class tk2dUIManager : MonoBehaviour
{
  private static tk2dUIManager instance;

  public event Action OnAnyPress;
  public event Action OnInputUpdate;

  public tk2dUIItem PressedUIItem { get; private set; }

  public static tk2dUIManager Instance__NoCreate
  {
    get { return instance != null ? instance : instance = FindObjectOfType<tk2dUIManager>(); }
  }

  /// <summary>The manager of the scene, made (and kept across scenes) when there is none.</summary>
  public static tk2dUIManager Instance
  {
    get
    {
      if (Instance__NoCreate == null)
      {
        var go = new GameObject("tk2dUIManager");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<tk2dUIManager>();
      }
      return instance;
    }
  }

  internal void Press(tk2dUIItem item)
  {
    PressedUIItem = item;
    if (OnAnyPress != null)
    {
      OnAnyPress();
    }
  }

  internal void Release(tk2dUIItem item)
  {
    if (PressedUIItem == item)
    {
      PressedUIItem = null;
    }
  }

  /// <summary>The camera that shows the control; the stand-in has one view, the first camera found.</summary>
  public Camera GetUICameraForControl(GameObject control)
  {
    return FindObjectOfType<Camera>();
  }

  private void Update()
  {
    if (OnInputUpdate != null)
    {
      OnInputUpdate();
    }
  }
}

/// <summary>Base of the UI controls; uiItem is the item on the same object.</summary>
public class tk2dUIBaseItemControl : MonoBehaviour
{
  [NonSerialized] private tk2dUIItem _uiItem;

  public tk2dUIItem uiItem
  {
    get
    {
      if (_uiItem == null)
      {
        _uiItem = GetComponent<tk2dUIItem>();
        if (_uiItem == null)
        {
          _uiItem = gameObject.AddComponent<tk2dUIItem>();
        }
      }
      return _uiItem;
    }
  }

  public static void ChangeGameObjectActiveState(GameObject go, bool isActive)
  {
    if (go.activeSelf != isActive)
    {
      go.SetActive(isActive);
    }
  }

  public static void ChangeGameObjectActiveStateWithNullCheck(GameObject go, bool isActive)
  {
    if (go != null)
    {
      ChangeGameObjectActiveState(go, isActive);
    }
  }
}

/// <summary>A check box: each click of its item flips IsOn (before the item's OnClickUIItem handlers run).</summary>
public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
  [SerializeField] private bool isOn;

  public bool IsOn { get { return isOn; } set { isOn = value; } }

  protected virtual void OnEnable()
  {
    uiItem.OnClick += Toggle;
  }

  protected virtual void OnDisable()
  {
    uiItem.OnClick -= Toggle;
  }

  private void Toggle()
  {
    IsOn = !IsOn;
  }
}

public class tk2dUIToggleControl : tk2dUIToggleButton
{
}

/// <summary>A scrolling area; the stand-in keeps its content length.</summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
  [SerializeField] private float contentLength;

  public float ContentLength { get { return contentLength; } set { contentLength = value; } }
}

/// <summary>A resizable layout; the screen never changes size here, so it is never reshaped and OnReshape keeps no listeners.</summary>
public class tk2dUILayout : MonoBehaviour
{
  public event Action<Vector3, Vector3> OnReshape { add { } remove { } }
}

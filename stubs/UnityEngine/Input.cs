// Engine stand-in (UnityEngine): Input — mouse, keys and touches set by the player and tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
  public struct Touch
  {
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public TouchPhase phase { get; set; }
  }

  /// <summary>
  /// Input state. Stand-in setters: SetMousePosition, SetMouseButton(button, held), SetKey(key, held),
  /// SetTouches. A press or release makes GetMouseButtonDown/Up, GetKeyDown/Up true until the frame ends.
  /// </summary>
  public static class Input
  {
    static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
    static Touch[] _touches = new Touch[0];

    public static Vector3 mousePosition { get; set; }
    public static string inputString { get; set; } = "";
    public static bool anyKey => _held.Count > 0;
    public static bool anyKeyDown => _down.Count > 0;
    public static Touch[] touches => (Touch[])_touches.Clone();
    public static int touchCount => _touches.Length;
    public static Touch GetTouch(int index) => _touches[index];

    public static bool GetKey(KeyCode key) => _held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
    public static bool GetKey(string name) => GetKey(Parse(name));
    public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
    public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
    public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    static KeyCode Parse(string n) => Enum.TryParse<KeyCode>(n, true, out var k) ? k : KeyCode.None;

    /// <summary>Stand-in: presses (held = true) or releases a key.</summary>
    public static void SetKey(KeyCode key, bool held)
    {
      if (held && _held.Add(key)) _down.Add(key);
      if (!held && _held.Remove(key)) _up.Add(key);
    }
    /// <summary>Stand-in: presses or releases a mouse button (0 = left).</summary>
    public static void SetMouseButton(int button, bool held) => SetKey(KeyCode.Mouse0 + button, held);
    public static void SetMousePosition(Vector3 p) => mousePosition = p;
    public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];

    internal static void EndFrame() { _down.Clear(); _up.Clear(); }
    internal static void ResetState()
    {
      _held.Clear(); _down.Clear(); _up.Clear(); _touches = new Touch[0];
      mousePosition = Vector3.zero; inputString = "";
      TouchScreenKeyboard.Opened = null;
    }
  }

  public enum KeyCode
  {
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
  }
}

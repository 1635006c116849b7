// Engine stand-in (UnityEngine): Input — mouse and keys set by the player and tests.
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>
  /// Input state. Stand-in setters: mousePosition, SetMouseButton(button, held), SetKey(key, held).
  /// A press or release makes GetMouseButtonDown/Up, GetKeyDown/Up true until the frame ends.
  /// </summary>
  public static class Input
  {
    static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();

    public static Vector3 mousePosition { get; set; }

    public static bool GetKey(KeyCode key) => _held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
    public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

    /// <summary>Stand-in: presses (held = true) or releases a key.</summary>
    public static void SetKey(KeyCode key, bool held)
    {
      if (held && _held.Add(key)) _down.Add(key);
      if (!held && _held.Remove(key)) _up.Add(key);
    }
    /// <summary>Stand-in: presses or releases a mouse button (0 = left).</summary>
    public static void SetMouseButton(int button, bool held) => SetKey(KeyCode.Mouse0 + button, held);

    internal static void EndFrame() { _down.Clear(); _up.Clear(); }
    internal static void ResetState()
    {
      _held.Clear(); _down.Clear(); _up.Clear();
      mousePosition = Vector3.zero;
    }
  }

  /// <summary>The keys the game asks for; mouse button n is Mouse0 + n.</summary>
  public enum KeyCode { Escape = 27, Space = 32, Mouse0 = 323 }
}

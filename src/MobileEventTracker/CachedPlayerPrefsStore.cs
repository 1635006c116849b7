using System;
using System.Globalization;
using UnityEngine;

namespace MobileEventTracker
{
  /// <summary>
  /// The tracker's keys in PlayerPrefs, which keep changes in memory until Flush saves them.
  /// Values are kept as strings; with encryption on they are written obfuscated as the game's own
  /// data is, and marked, so either form reads back.
  /// </summary>
  public static class CachedPlayerPrefs
  {
    private const string ENCRYPTED_MARK = "~";

    private static bool _isEncryptionEnabled;

    public static void EnableEncryption(bool isEnabled)
    {
      _isEncryptionEnabled = isEnabled;
    }

    public static bool HasKey(string key)
    {
      return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// A missing key gives an empty string.
    /// </summary>
    public static string GetString(string key)
    {
      return HasKey(key) ? Decrypt(PlayerPrefs.GetString(key)) : string.Empty;
    }

    /// <summary>
    /// A missing key or a value that is not a number gives 0.
    /// </summary>
    public static int GetInt(string key)
    {
      int result;
      int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
      return result;
    }

    public static void SetString(string key, string value)
    {
      value = value ?? string.Empty;
      PlayerPrefs.SetString(key, _isEncryptionEnabled ? Encrypt(value) : value);
    }

    public static void SetInt(string key, int value)
    {
      SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetLong(string key, long value)
    {
      SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetFloat(string key, float value)
    {
      SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Stored as 1 or 0, so GetInt reads it back.
    /// </summary>
    public static void SetBool(string key, bool value)
    {
      SetInt(key, value ? 1 : 0);
    }

    public static void DeleteKey(string key)
    {
      PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Saves every change made since the last flush.
    /// </summary>
    public static void Flush()
    {
      PlayerPrefs.Save();
    }

    private static string Encrypt(string value)
    {
      return ENCRYPTED_MARK + PlayerPrefsSaver.Encrypt(value);
    }

    private static string Decrypt(string stored)
    {
      if (!stored.StartsWith(ENCRYPTED_MARK, StringComparison.Ordinal))
      {
        return stored;
      }
      return PlayerPrefsSaver.Decrypt(stored.Substring(ENCRYPTED_MARK.Length));
    }
  }
}

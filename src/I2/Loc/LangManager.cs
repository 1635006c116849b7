using System;
using System.Collections.Generic;
using JsonObject;
using UnityEngine;

namespace I2.Loc
{
  /// <summary>
  /// Localized texts, font and font size of each language, read from Resources/localization. The
  /// current language picks them; a text missing in it falls back to English, then to the key.
  /// </summary>
  public static class LangManager
  {
    private const string DATA_PATH = "localization";
    private const LangType FALLBACK_LANGUAGE = LangType.EN;

    private class LanguageData
    {
      public string Iso;
      public string FontPath;
      public string MaskMaterialPath;
      public float FontSizeFactor;
      public Dictionary<LangElement, string> Texts = new Dictionary<LangElement, string>();
    }

    private static Dictionary<LangType, LanguageData> _languages = new Dictionary<LangType, LanguageData>();
    private static LangType _currentLanguage = FALLBACK_LANGUAGE;
    private static Font _currentFont;
    private static Material _maskMaterial;

    public static LangType CurrentLanguage
    {
      get { return _currentLanguage; }
    }

    /// <summary>
    /// Material for texts of the current font drawn inside a mask.
    /// </summary>
    public static Material LocalizedFontMaskMaterial
    {
      get { return _maskMaterial; }
    }

    /// <summary>
    /// The offered language matching the device language, English for any other. Needs no data,
    /// so the options can use it before LoadData.
    /// </summary>
    public static LangType ChooseDefaultLanguage(SystemLanguage systemLanguage)
    {
      switch (systemLanguage)
      {
        case SystemLanguage.Russian: return LangType.RU;
        case SystemLanguage.Ukrainian: return LangType.UA;
        case SystemLanguage.Portuguese: return LangType.PT;
        case SystemLanguage.Spanish: return LangType.ES;
        case SystemLanguage.French: return LangType.FR;
        case SystemLanguage.German: return LangType.DE;
        default: return LangType.EN;
      }
    }

    /// <summary>
    /// Reads every language and its texts, then reloads the current language's font.
    /// </summary>
    public static void LoadData()
    {
      JSON data = new JSON(Resources.Load<TextAsset>(DATA_PATH).text);
      _languages = new Dictionary<LangType, LanguageData>();
      foreach (JSON language in data.ToArray<JSON>("languages"))
      {
        LanguageData languageData = new LanguageData();
        languageData.Iso = language.ToString("iso");
        languageData.FontPath = language.ToString("font");
        languageData.MaskMaterialPath = language.ToString("mask_material");
        languageData.FontSizeFactor = language.ToFloat("font_size_factor");
        _languages[(LangType)Enum.Parse(typeof(LangType), language.ToString("lang"))] = languageData;
      }

      JSON texts = data.ToJSON("texts");
      foreach (string key in texts.fields.Keys)
      {
        LangElement element = (LangElement)Enum.Parse(typeof(LangElement), key);
        JSON byLanguage = texts.ToJSON(key);
        foreach (KeyValuePair<LangType, LanguageData> pair in _languages)
        {
          string text = byLanguage.ToString(pair.Key.ToString());
          if (!string.IsNullOrEmpty(text))
          {
            pair.Value.Texts[element] = text;
          }
        }
      }
      ChangeLanguage(_currentLanguage);
    }

    public static void ChangeLanguage(LangType language)
    {
      _currentLanguage = language;
      LanguageData data;
      if (_languages.TryGetValue(language, out data))
      {
        _currentFont = Resources.Load<Font>(data.FontPath);
        _maskMaterial = Resources.Load<Material>(data.MaskMaterialPath);
      }
    }

    public static LangType GetCurrentLanguage()
    {
      return _currentLanguage;
    }

    public static string GetCurrentLanguageISO()
    {
      LanguageData data;
      return _languages.TryGetValue(_currentLanguage, out data) ? data.Iso : _currentLanguage.ToString().ToLowerInvariant();
    }

    /// <summary>
    /// The same instance until the language changes, so callers can compare fonts.
    /// </summary>
    public static Font GetCurrentFont()
    {
      return _currentFont;
    }

    public static float GetCurrentFontSizeFactor()
    {
      LanguageData data;
      return _languages.TryGetValue(_currentLanguage, out data) ? data.FontSizeFactor : 1f;
    }

    public static string GetText(LangElement element)
    {
      string text;
      if (TryGetText(_currentLanguage, element, out text) || TryGetText(FALLBACK_LANGUAGE, element, out text))
      {
        return text;
      }
      Debug.LogError("no localized text for " + element);
      return element.ToString();
    }

    private static bool TryGetText(LangType language, LangElement element, out string text)
    {
      LanguageData data;
      text = null;
      return _languages.TryGetValue(language, out data) && data.Texts.TryGetValue(element, out text);
    }
  }
}

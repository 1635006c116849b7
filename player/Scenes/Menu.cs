using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The menu: MenuGUIController with its play (guest and logged-in), exit, windows-test, help and
  /// update buttons, points, indicator and reward group; the settings panel; the windows that the
  /// menu, settings and map open.
  /// </summary>
  private static void Menu()
  {
    MapWindows();
    var go = new GameObject("Menu");
    go.SetActive(false);
    var menu = go.AddComponent<MenuGUIController>();
    menu.LocalizedTexts = new GUILocalizedText[0];
    menu.formatters = new List<TextWithSpriteFormatter>();
    Placeholders.Fill(menu.gameObject);
    menu.PlayButtonIfLogined.gameObject.SetActive(false);
    menu.AppUpdateButton.gameObject.SetActive(false);
    menu.Indicator.SetActive(false);
    ((GameObject)MapGet(menu, "_indication")).SetActive(false);
    // The help button calls the menu's handler by message, as the scene wires it.
    var help = MapPart<tk2dUIItem>(go.transform, "HelpButton");
    help.sendMessageTarget = go;
    help.SendMessageOnClickMethodName = "ShowHelpWindow";
    menu.gameObject.SetActive(true);
    Spawn("SettingsPanel", typeof(SettingsPanelController));
  }

  /// <summary>
  /// An object under the parent carrying the component (the object's own Transform for Transform).
  /// </summary>
  private static T MapPart<T>(Transform parent, string name) where T : Component
  {
    return (T)MapPart(parent, name, typeof(T));
  }

  private static Component MapPart(Transform parent, string name, System.Type type)
  {
    var go = new GameObject(name);
    go.transform.SetParent(parent, false);
    return go.GetComponent(type) ?? go.AddComponent(type);
  }

  /// <summary>
  /// Sets a serialized field, private ones of base classes too.
  /// </summary>
  private static void MapSet(object target, string field, object value)
  {
    MapField(target.GetType(), field).SetValue(target, value);
  }

  private static object MapGet(object target, string field)
  {
    return MapField(target.GetType(), field).GetValue(target);
  }

  private static System.Reflection.FieldInfo MapField(System.Type type, string field)
  {
    var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
    while (type.GetField(field, flags) == null)
      type = type.BaseType;
    return type.GetField(field, flags);
  }
}

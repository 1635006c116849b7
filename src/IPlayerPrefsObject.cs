/// <summary>
/// Data that PlayerPrefsSaver.ReadData and WriteData keep as one string in player prefs.
/// </summary>
public interface IPlayerPrefsObject
{
  void ReadFromSerialzed(string serialized);

  string GetSerialzed();
}

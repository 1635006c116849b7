/// <summary>
/// The board tutorials. The value indexes FieldTutorialsContoller.Tutorials, so the order must
/// match that array; slot 0 (None) is never shown.
/// </summary>
public enum FieldTutorialType
{
  None = 0,
  ThreeInLine,
  JarLevel,
  TimeLevel,
  FourInLine,
  FiveInLine,
  BonusSingle,
  Down,
  BonusLine,
  Mixer,
  Aquarium,
  Conch,
  Oil,
  Explosive,
  Coral,
  Turtle,
  Crab,
  Actinia,
  Eel
}

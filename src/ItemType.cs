/// <summary>
/// What a board cell holds. The seven fish colours are the values 1 to 7 in a row; Fish1 and
/// Fish7 also name the first and the last.
/// </summary>
public enum ItemType
{
  None = 0,
  FishRed = 1,
  FishGreen = 2,
  FishBlue = 3,
  FishYellow = 4,
  FishPurple = 5,
  FishOrange = 6,
  FishWhite = 7,
  Fish1 = FishRed,
  Fish7 = FishWhite,
  /// <summary>
  /// A level cell that gets a random colour when the board is built.
  /// </summary>
  RandomFish = 8,
  /// <summary>
  /// The colour burst made by five in a row.
  /// </summary>
  RunFish,
  Hole,
  Boot,
  Bottle,
  Wheel,
  Anchor,
  Turtle,
  Coral,
  Actinia,
  EelNest,
  Sheaf,
  Jar,
  Jar2,
  Crab,
  Eel,
  Octopus,
  BombToss
}

using System;

namespace LevelLoading
{
  /// <summary>
  /// The boss of a level cell, read from the "octopus" object: its lives, and how it throws bombs
  /// (every generationStep moves, at most bombMaxCount in all and bombMaxOnField at once).
  /// </summary>
  [Serializable]
  public class OctopusData
  {
    public int hp;
    public int generationStep;
    public int bombMaxCount;
    public int bombMaxOnField;
    public BombFactor bombFactor;
  }
}

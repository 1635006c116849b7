using System.Collections.Generic;

/// <summary>
/// One level as the board is built from it. Every grid is 8x8 and indexed [column, row]; cells
/// outside Columns x Rows are holes. Play changes the object, so each level start gets a new one.
/// </summary>
public class LevelFieldData
{
  public int Columns;
  public int Rows;

  /// <summary>
  /// Weights of the fish colours in the order red, green, blue, yellow, purple, orange, white.
  /// </summary>
  public float[] Chances = new float[7];

  /// <summary>
  /// The pieces; RandomFish cells get a colour when the board is built.
  /// </summary>
  public ItemType[,] MainField = new ItemType[8, 8];

  /// <summary>
  /// The layer under the pieces: None, Jar or Jar2.
  /// </summary>
  public ItemType[,] BackField = new ItemType[8, 8];

  // The overlays below apply only to fish cells.
  public bool[,] Package = new bool[8, 8];
  public bool[,] Star = new bool[8, 8];
  public bool[,] Oil = new bool[8, 8];
  public bool[,] Seaweed = new bool[8, 8];
  public bool[,] Rocks = new bool[8, 8];
  public int[,] Aquarium = new int[8, 8];
  public int[,] Conch = new int[8, 8];
  /// <summary>
  /// Moves left before the bomb on the fish explodes; 0 for no bomb.
  /// </summary>
  public int[,] Echinus = new int[8, 8];

  public FieldEelNestData[,] EelNest = new FieldEelNestData[8, 8];
  /// <summary>
  /// Lives of a crab starting on the cell.
  /// </summary>
  public int[,] Crab = new int[8, 8];
  /// <summary>
  /// Level of an eel starting on the cell: 1 electric, 2 royal.
  /// </summary>
  public int[,] Eel = new int[8, 8];
  /// <summary>
  /// Lives of a boss whose 2x2 block has this cell at its top left.
  /// </summary>
  public int[,] OctopusHP = new int[8, 8];

  public List<BombTossGenerator> BombTossGenerators = new List<BombTossGenerator>();
  public int MaxTurtles;
  public TaskData Task = new TaskData();
}

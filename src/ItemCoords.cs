using System;

/// <summary>
/// A cell of the 8x8 board: I is the column, J the row (0 at the top).
/// </summary>
[Serializable]
public class ItemCoords
{
  public int I;
  public int J;

  public ItemCoords(int i, int j)
  {
    I = i;
    J = j;
  }

  public bool OnField()
  {
    return I >= 0 && I < Constants.FIELD_SIZE && J >= 0 && J < Constants.FIELD_SIZE;
  }

  public override string ToString()
  {
    return string.Format("({0}, {1})", I, J);
  }
}

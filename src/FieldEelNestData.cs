/// <summary>
/// Settings of one eel nest: Chance is the percent chance that a new eel is level 1, RoyalChance
/// the percent for a royal one, and Period the steps between hatchings.
/// </summary>
public class FieldEelNestData
{
  public int Chance;
  public int RoyalChance;
  public int Period;
}

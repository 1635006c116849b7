/// <summary>
/// The limit of a level (moves, or seconds on a time level) and the scores for its three stars.
/// </summary>
public class TermsData
{
  public int Moves;
  public int Time;
  public int Bronze;
  public int Silver;
  public int Gold;

  /// <summary>
  /// True when the level counts moves; a time level has no moves.
  /// </summary>
  public bool IsHasMoves
  {
    get { return Moves > 0; }
  }
}

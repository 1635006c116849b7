namespace SelectFriend
{
  /// <summary>
  /// State of a person's invite or request in the friend picker. The window marks a result as
  /// TrueResult or FalseResult, which are the row's Success and Failed.
  /// </summary>
  public enum ViralMode
  {
    None,
    Progress,
    Success,
    Failed,
    TrueResult = Success,
    FalseResult = Failed
  }
}

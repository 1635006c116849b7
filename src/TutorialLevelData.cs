/// <summary>
/// Which tutorial a level starts with: the level by its readable number (season * 40 + level + 1),
/// its version and its special season mode.
/// </summary>
public class TutorialLevelData
{
  private int _readableLevel;
  private FieldTutorialType _tutorialType;
  private LevelType _levelType;
  private SpecialSeasonMode _mode;

  public TutorialLevelData(int readableLevel, FieldTutorialType tutorialType, LevelType levelType, SpecialSeasonMode mode)
  {
    _readableLevel = readableLevel;
    _tutorialType = tutorialType;
    _levelType = levelType;
    _mode = mode;
  }

  public bool IsHaveTutorial(int season, int level, LevelType levelType, SpecialSeasonMode mode)
  {
    return season * Constants.MAX_LEVEL_IN_SEASON + level + 1 == _readableLevel && levelType == _levelType && mode == _mode;
  }

  public FieldTutorialType GetTutorialType()
  {
    return _tutorialType;
  }
}

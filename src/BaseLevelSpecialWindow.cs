/*
 * Information window for one special-season level. On Start it reads the current level from the
 * app controller, shows that level's saved score, lights as many star objects as stars were
 * earned, and fills the task panel from the loaded level's task. Subclasses supply the header text
 * and the play action through the two empty virtual hooks. The play button handler is attached
 * while the window is enabled and detached when it is disabled.
 */
using UnityEngine;

public class BaseLevelSpecialWindow : WindowWithClose
{
    [SerializeField]
    protected TextMeshController _headerTextMesh;

    [SerializeField]
    private TextMeshController _scoreTextMesh;

    [SerializeField]
    private tk2dUIItem _playButton;

    [SerializeField]
    private GameObject[] _stars;

    [SerializeField]
    private TaskPanelSpecial _taskPanel;

    private int _level;

    protected virtual void Start()
    {
        _level = AppController.GetInstance().currentLevel;

        string scoreString = SpecialSeasonUserDataHolder.GetScoreForLevel(_level).ToString();
        _scoreTextMesh.Text = scoreString;
        _scoreTextMesh.Commit();

        RefreshHeader();

        // Stars are lit from the front: with 2 earned stars and three star objects, indices 0 and
        // 1 are shown and index 2 is hidden. A count above the array length lights them all.
        int earnedStars = SpecialSeasonUserDataHolder.GetStarsForLevel(_level);
        for (int i = 0; i < _stars.Length; i++)
        {
            if (i < earnedStars)
            {
                _stars[i].SetActive(true);
            }
            else
            {
                _stars[i].SetActive(false);
            }
        }

        RefreshTask();
    }

    protected void RefreshTask()
    {
        TaskData taskData = AppController.GetInstance().LoadCurrentLevel().Task;
        _taskPanel.Init(taskData, false);
    }



    /// <summary>
    /// Empty here; Start calls it after the score text is committed and before the stars are set.
    /// </summary>
    protected virtual void RefreshHeader()
    {

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _playButton.OnClickUIItem += OnPlayButtonPressed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _playButton.OnClickUIItem -= OnPlayButtonPressed;
    }

    protected virtual void OnPlayButtonPressed(tk2dUIItem obj)
    {

    }
}

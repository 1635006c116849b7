/*
 * Drives one level button on the map: its label, its passed, closed or bonus sprite, and its
 * earned conches and stars. A regular button shows a global level number built from its season and
 * level indices. A bonus button shows a conch count instead and opens once the given conch total
 * is high enough. State is set through SetLevelActive or SetBonusLevelActive.
 */
using UnityEngine;
using Spine;

public class PlayButtonController : MonoBehaviour
{
	public TextMesh LevelNumberTextMesh;

	public tk2dSprite MainSprite;

    public bool IsBonus;

	public int LevelNumber;
	
    public int SeasonNumber;

    private bool _isActiveButton;

    public GameObject[] Conches;
    public GameObject ConchBackground;

    public tk2dSprite LockIcon;

    public GameObject[] Stars;
    public GameObject StarBackground;

    public ChestController Chest;

    /// <summary>
    /// Inspector values label the button at start; a later SetLevelNumber call overwrites them.
    /// </summary>
    void Start()
    {
        if (!IsBonus)
        {
            SetLevelNumber(SeasonNumber, LevelNumber);
        }
        else
        {
            SetBonusLevelNumber(SeasonNumber, LevelNumber);
        }
    }

    public void SetLevelNumber(int seasonNumber, int levelNumber)
    {
        LevelNumber = levelNumber;
        SeasonNumber = seasonNumber;
        RefreshText();
    }

	void RefreshText()
    {
        // Indices start at zero: if MAX_LEVEL_IN_SEASON were 20, season 1 level 4 would show 25.
        // Numbers from 1000 up get a smaller font.
        var level = LevelNumber + 1 + SeasonNumber * Constants.MAX_LEVEL_IN_SEASON;
        var text = level.ToString();
        LevelNumberTextMesh.text = text;
		if(level>=1000)
		{
			LevelNumberTextMesh.fontSize = 52;
		}
		else
		{
			LevelNumberTextMesh.fontSize = 64;
		}
    }

    public void SetBonusLevelNumber(int seasonNumber, int levelNumber)
    {
        LevelNumber = levelNumber;
        SeasonNumber = seasonNumber;
        // The label is the conch total UserDataHolder gives for this bonus index; the season
        // number is not used for it.
        var text = UserDataHolder.GetConchesForBonusLevel(levelNumber).ToString();
        LevelNumberTextMesh.text = text;
    }

    /// <summary>
    /// Season 2 level 5 as the current point gives these results: every button in earlier seasons,
    /// levels 0 to 5 of season 2, and level 0 of season 3 are active, while season 3 level 1 is
    /// not.
    /// </summary>
    public bool SetLevelActive(int seasonIndex, int levelIndex, bool paywallReady)
    {
        _isActiveButton = false;
        if (seasonIndex > SeasonNumber)
        {
            _isActiveButton = true;
        }
        else if (seasonIndex == SeasonNumber)
        {
            if (levelIndex >= LevelNumber)
            {
                _isActiveButton = true;
            }
		}
        else if(seasonIndex + 1 == SeasonNumber && LevelNumber == 0)
        {
            _isActiveButton = true;
        }

        RefreshGraphics();
	    // Inactive buttons hide the conch and star backgrounds, but the counts are still refreshed
	    // from saved data.
	    ConchBackground.SetActive(_isActiveButton);
        StarBackground.SetActive(_isActiveButton);
        RefreshConches(UserDataHolder.GetSeashellsForLevel(SeasonNumber, LevelNumber));
        RefreshStars(UserDataHolder.GetStarsForLevel(SeasonNumber, LevelNumber));
        return _isActiveButton;
    }

    /// <summary>
    /// Unlike SetLevelActive, this updates only the sprites and chest, not conches or stars.
    /// </summary>
    public void SetBonusLevelActive(int conches)
    {
        _isActiveButton = GetBonusLevelOpenedState(conches);
        RefreshGraphics();
    }

	public int GetLevelNumber()
    {
        return LevelNumber;
    }

	public int GetSeasonNumber()
    {
        return SeasonNumber;
    }

	/// <summary>
	/// Zero-based global index, one less than the number RefreshText shows.
	/// </summary>
	public int GetLevelNumeration ()
    {
        return SeasonNumber * Constants.MAX_LEVEL_IN_SEASON + LevelNumber;
    }

    public bool GetBonusLevelOpenedState(int conches)
    {
        // Each bonus index needs 20 more conches: index 0 opens at 20, and index 2 opens at 60.
        if ((LevelNumber + 1) * 20 <= conches)
        {
            return true;
        }
        return false;
    }

	public bool GetActiveState()
    {
        return _isActiveButton;
    }

	void RefreshGraphics()
    {
        if (!IsBonus)
        {
            if (_isActiveButton)
            {
                MainSprite.SetSprite("cap_passed");
            }
            else
            {
                MainSprite.SetSprite("cap_closed");
            }
        }
        else
        {
            if (_isActiveButton)
            {
                LockIcon.SetSprite("bonus");
            }
            else
            {
                LockIcon.SetSprite("lock");
            }

            // The chest state is refreshed on every bonus button, open or locked.
            Chest.ChangeChestState(UserDataHolder.GetChestState(SeasonNumber, LevelNumber));
            MainSprite.SetSprite("cap_bonus");
        }
    }

    /// <summary>
    /// Shows the first conchesNumber objects and hides the rest. A count above the array length
    /// shows them all, and zero or less shows none.
    /// </summary>
    private void RefreshConches(int conchesNumber)
    {
        if (!IsBonus)
        {
            for (int i = 0; i < Conches.Length; i++)
            {
                if (i < conchesNumber)
                {
                    Conches[i].SetActive(true);
                }
                else
                {
                    Conches[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Works like RefreshConches, but is public; it is still ignored on bonus buttons.
    /// </summary>
    public void RefreshStars(int starsNumber)
    {
        if (!IsBonus)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                if (i < starsNumber)
                {
                    Stars[i].SetActive(true);
                }
                else
                {
                    Stars[i].SetActive(false);
                }
            }
        }
    }

    void Update()
    {
        
    }
}

/*
 * Tracks one level's goals, remaining moves or seconds, and score, and decides whether the level
 * is won or lost. Init sets up two goal counter sets: the report methods decrement _taskValues,
 * add points and fly particles to the task panel, while _currentTask keeps the starting targets.
 * After each report, CalculateTask raises OnLevelWin once every remaining counter is zero.
 * ReportStepStarted and ReportStepFinished bracket each move: the first spends a move, and the
 * second either runs the end sequence after a win, checks for running out of moves, or starts the
 * one-second countdown. Running out opens an end-of-moves window whose result adds moves or time
 * or makes the loss final, while a win goes through FinalLevel to EndLevel. Init must run before
 * any report, because the counters, panel controller and achievements helper are set there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Контроллер задания
/// </summary>
 public class TaskController : MonoBehaviour
{    
	/// <summary>
	/// Текущее задание
	/// </summary>
	private TaskData _currentTask;

	/// <summary>
	/// Оставшиеся задания
	/// </summary>
	private TaskData _taskValues;
	
	/// <summary>
	/// Время в секундах
	/// </summary>
	private float _time;

	/// <summary>
	/// Ходы
	/// </summary>
	private int _steps;

	/// <summary>
	/// Taken from Terms.IsHasMoves in Init. When true, each started move spends one of _steps and
	/// ReportStepFinished checks for running out; when false, ReportStepFinished starts the
	/// countdown instead.
	/// </summary>
	private bool _isHasSteps;

	/// <summary>
	/// Очки
	/// </summary>
	private int _points;

	/// <summary>
	/// Counts every started move, whether or not moves are limited; GetAmountMoves returns it.
	/// UsedTime below rises once for each second CountSeconds takes off the clock.
	/// </summary>
	public int UsedSteps = 0;
	public int UsedTime = 0;

	/// <summary>
	/// Проигрыш уровня
	/// </summary>
	public event Action OnLevelLoose;

	/// <summary>
	/// Победа уровня
	/// </summary>
	public event Action OnLevelWin;

	/// <summary>
	/// Количество шагов/времени 
	/// </summary>
	private int _fakeSteps;

	/// <summary>
	/// Текст шагов
	/// </summary>
	public TextMesh StepsText;

	/// <summary>
	/// Текст очков
	/// </summary>
	public TextMesh PointsText;

	/// <summary>
	/// Контроллер поля
	/// </summary>
	public FieldController FieldController;
	
	/// <summary>
	/// Текст с заголовком очков
	/// </summary>
	public TextMeshController StepsLabel;

    public FieldWindowsHelper WindowsHelper;

	/// <summary>
	/// Set to true in Init and to false after the first loss check on a Normal level.
	/// </summary>
	private bool firstLoose = true;

    public tk2dUIItem LooseButton;

    public tk2dUIItem WinButton;

	/// <summary>
	/// Set by CalculateTask when every counter reaches zero, or by the win button. Once set,
	/// CalculateTask does nothing more and the countdown loop ends.
	/// </summary>
	private bool _isWin;

	/// <summary>
	/// Set only when the loss is final, either from an explosion or from cancelling the
	/// end-of-moves window. It ends the countdown loop and makes ReportEchinusExplode do nothing.
	/// </summary>
	private bool _isLoose;

	public Transform[] Stars;

	public tk2dSprite[] StarsSprites;

	public TaskStarEmmiter Emmiter;

	public Transform FieldTaskGUIPoint;

	public TaskParticlesController ParticlesController;

	/// <summary>
	/// Filled by UserDataHolder.EndBattle on a win. EndLevel then marks it as champion or special
	/// season before passing it to analytics, achievements and the win windows.
	/// </summary>
	private EndBattleResult _endBattleResult;

	private TaskPanelController _taskPanelController;

	private GameAchievementsHelper _achievementsHelper;

	private bool _isGameNextScene;

	private WindowsController _wc;

	/// <summary>
	/// Becomes true when the seaweed counter drops to zero. From then on ReportSeaweedGenerated
	/// stops adding to the counter, so a finished seaweed goal stays finished.
	/// </summary>
	private bool _isSeaweedTaskCompleted;

	/// <summary>
	/// Cleared when the score sound plays and restored 0.3 s later by WaitScoreSound. A burst of
	/// destroyed fish therefore plays the sound at most once every 0.3 s.
	/// </summary>
	private bool _isCanPlayScoreSound = true;

	/// <summary>
	/// Cleared the first time a panel refresh happens after a win, so the all-targets sound plays
	/// once for this controller.
	/// </summary>
	private bool _isCanPlayTargetsAllSound = true;

	private int _openedModeInfo;

 	#region cheats
    private void OnEnable()
    {
		// Resolves the social worker before its event is subscribed, because OnEnable can run
		// before Init has looked it up.
		FindSocialWorker();

        LooseButton.OnClickUIItem += LooseButton_OnClickUIItem;
        WinButton.OnClickUIItem += WinButton_OnClickUIItem;

		_socialWorker.OnFriendScoreRecieved +=OnFriendScoreRecieved;
    }

    void OnFriendScoreRecieved(FriendsLevelScore score)
    {
        // Replaces the empty list made in Init. EndLevel compares the player's points against
        // these friend scores to decide the champion flag.
        _friendScore = score.Friends;
    }

    void OnDisable()
    {
        // Removes exactly the handlers that OnEnable added, so re-enabling the component does not
        // attach them twice.
        LooseButton.OnClickUIItem -= LooseButton_OnClickUIItem;
        WinButton.OnClickUIItem -= WinButton_OnClickUIItem;

		_socialWorker.OnFriendScoreRecieved -= OnFriendScoreRecieved;
    }
    #endregion

	private SocialWorker _socialWorker;

	private List<FriendProgress> _friendScore;

	private void FindSocialWorker ()
	{
        // Looks up the worker only once and keeps it, so both OnEnable and Init can call this
        // safely.
        if (_socialWorker == null) _socialWorker = AppController.GetInstance().SocialWorker;   
	}

    void LooseButton_OnClickUIItem(tk2dUIItem obj)
    {
        // Both cheat buttons ignore clicks while the field has input locked, for example during a
        // cascade.
        if (FieldController.GetInputLockedState()) return;

        // On timed levels, one second is left, so the countdown runs out on its next ticks. On
        // move levels, _steps becomes 0, so ReportStepFinished goes straight to the loss check.
        if (_currentTask.Terms.Time > 0)
        {            
            _time = 1;
            RefreshTimeText();
        } 
        else
        {
            _steps = 0;
            RefreshStepsText();
        }
        ReportStepFinished();
    }
    
    void WinButton_OnClickUIItem(tk2dUIItem obj)
    {
        if (FieldController.GetInputLockedState()) return;
        // Guards against a second click running the end sequence twice. This path sets the win
        // directly without checking the goal counters.
        if (_isWin) return;
        _isWin = true;
        FinalLevel();
    }

	/// <summary>
	/// Текущие очки
	/// </summary>
	public int Points
	{
		get
		{
			return _points;
		}
	}

	/// <summary>
	/// Инициализация задания
	/// </summary>
	/// <param name="task">Данные задания</param>
	public void Init(TaskData task, float scale)
	{
		_currentTask = task;
		// From here on, the report methods read and decrement counters only in _taskValues, while
		// _currentTask's counters serve as the starting targets that EndLevel subtracts from.
		_taskValues = task.CloneTaskItems();

		// The daily gift moves are added on top of the level's moves; for example, 25 and 5 start
		// the level with 30.
		_steps = _currentTask.Terms.Moves + UserDataHolder.ConsumeEverydayGiftMoves();

		_time = _currentTask.Terms.Time;

		_isHasSteps = _currentTask.Terms.IsHasMoves;

		// A positive Terms.Time turns the level into a timed one. StepsText then shows seconds and
		// the label says time; otherwise it shows moves. The same text object serves both cases.
		if (_time > 0)
		{
			RefreshTimeText();

			StepsLabel.Text = LangManager.GetText(LangElement.Time);
			StepsLabel.ChangeFont(LangManager.GetCurrentFont());
			StepsLabel.Commit();
		}
		else
		{
			RefreshStepsText();

			StepsLabel.Text = LangManager.GetText(LangElement.Turns);
			StepsLabel.ChangeFont(LangManager.GetCurrentFont());
			StepsLabel.Commit();
		}

		// Must be fetched before DetectTask, which initialises it. Every report method also uses
		// it for particle target positions.
		_taskPanelController = GetComponent<TaskPanelController>();
		DetectTask();

		int particlesCount = 64;
		ParticlesController.Init(particlesCount, scale);

		firstLoose = true;

		// Starts empty so the champion check has a list even if no friend scores are ever
		// received.
		_friendScore = new List<FriendProgress>();
		FindSocialWorker();
		int season = AppController.GetInstance().currentSeason;
		int level = AppController.GetInstance().currentLevel;
		_socialWorker.GetFriendsScore(season, level);

		PointsText.text = _points.ToString();


		_wc = AppController.GetInstance().WindowsController;

        _achievementsHelper = new GameAchievementsHelper();
        _achievementsHelper.ReportLevelStart();
		// The achievements loop runs as a coroutine on this component, so it stops when the
		// component's coroutines stop.
		StartCoroutine(_achievementsHelper.SendItemsLoop());
	}

    bool IsCountStars()
    {
        // Jar and Time levels do not turn leftover moves into bonus stars in FinalLevel; all other
        // level types do.
        return !(AppController.GetInstance().currentLevelVersion == LevelType.Jar ||
                AppController.GetInstance().currentLevelVersion == LevelType.Time);
	}

	/// <summary>
	/// Обнаружить задание
	/// </summary>
	private void DetectTask()
	{
		_taskPanelController.Init(_currentTask);
	}

	/// <summary>
	/// Отсчет секунд пройденых в игре
	/// </summary>
	/// <returns>Корутина</returns>
	private IEnumerator CountSeconds()
	{
		// Ticks once a second until a win or a loss. While seconds remain, it takes one off and
		// counts it in UsedTime. At zero, it calls TryLoose unless the end-of-moves window is
		// already open, so the window is not reopened every second. For example, starting at 3 the
		// clock shows 2, 1, 0, and the loss check comes on the fourth tick.
		while (!_isWin && !_isLoose)
		{
			yield return new WaitForSeconds(1);

			if (_time > 0)
			{
				_time--;
				UsedTime++;
			}
			else if (!_isWin && !_isBuyTimeWindowShowed)
			{
				TryLoose();
			}

			RefreshTimeText();
		}
	}

	/// <summary>
	/// Рапортует о уничтожении рыбы - подсчитывает очки
	/// </summary>
	public void ReportFishDestroyed(Fish item)
	{
        // Echinus items are ignored completely here: no points, no counters and no win check.
        if(!item.IsEchinus())
        {   
            _achievementsHelper.OnTileDestroyed(item.Type);
            
            // Every fish starts at 100 points. A matching colour goal replaces this with 500, and
            // package and star goals each add 1000. For example, a red fish in a package, with red
            // and package goals, scores 500 + 1000 = 1500.
            int pointsCount = 100;

		    TaskType taskType = GetTaskTypeFromItemColor(item.Type);

			// The any-colour goal is counted for every fish while it is above zero, and this
			// happens before the specific colour check.
			if (_currentTask.HasTaskItem(TaskType.anyColor) && _taskValues.Tasks[TaskType.anyColor] > 0)
			{
				_taskValues.Tasks[TaskType.anyColor]--;

                // Simple figures fly a particle and update the panel text when it arrives. Other
                // super types update the text immediately.
                if(item.GetSuperType() == FigureType.Simple)
                {
				    ParticlesController.EmmitParticle(
                        item.Coords, 
                        taskType, 
                        _taskPanelController.GetTargetPos(TaskType.anyColor),
                        DicreaseDisplayNumberAnyColor);
                }
                else
                {
				    DicreaseDisplayNumberAnyColor(taskType);
                }
			}

			if (_currentTask.HasTaskItem(taskType) && _taskValues.Tasks[taskType] > 0)
			{
				pointsCount = 500;
				_taskValues.Tasks[taskType]--;
                if(item.GetSuperType() == FigureType.Simple)
                {
				    ParticlesController.EmmitParticle(
                        item.Coords, 
                        taskType, 
                        _taskPanelController.GetTargetPos(taskType),
                        DicreaseDispalyedNumber);
                } else
                {
				    DicreaseDispalyedNumber(taskType);
                }
			}


			if (_currentTask.HasTaskItem(TaskType.package) && item.IsInPackage() && _taskValues.Tasks[TaskType.package] > 0)
			{
				_taskValues.Tasks[TaskType.package]--;

				pointsCount += 1000;

				ParticlesController.EmmitParticle(item.Coords, 
					TaskType.package, 
					_taskPanelController.GetTargetPos(TaskType.package), 
					DicreaseDispalyedNumber);
			}

            if (_currentTask.HasTaskItem(TaskType.star) && item.IsOnStar() && _taskValues.Tasks[TaskType.star] > 0)
            {
                _taskValues.Tasks[TaskType.star]--;

                pointsCount += 1000;

                ParticlesController.EmmitParticle(item.Coords,
                    TaskType.star,
                    _taskPanelController.GetTargetPos(TaskType.star),
                    DicreaseDispalyedNumber);
            }

            if(pointsCount > 0 && _isCanPlayScoreSound)
            {
                SoundManager.PlaySound(SoundType.Score);
                _isCanPlayScoreSound = false;
                StartCoroutine(WaitScoreSound());
            }
		    _points += pointsCount;
		    // Checks for a win before the score display is refreshed, so the win event can fire
		    // first.
		    CalculateTask();
		    UpdateScoreNStars();
        }
	}

    /// <summary>
    /// Lets the next score sound play 0.3 s later.
    /// </summary>
    private IEnumerator WaitScoreSound()
    {
        yield return new WaitForSeconds(0.3f);
        _isCanPlayScoreSound = true;
    }

    /// <summary>
    /// Рапортует об уничтожении ботинка
    /// </summary>
    public void ReportBootDestroyed(Boot item)
    {
        // Gives 6000 points in total while the boot counter is above zero. The win check and score
        // refresh run even when the level has no boot goal.
        if(_currentTask.HasTaskItem(TaskType.boot) && _taskValues.Tasks[TaskType.boot] > 0)
        {
            _taskValues.Tasks[TaskType.boot]--;

            _points += 5000;
            _points += 1000;

            ParticlesController.EmmitParticle(
                item.Coords, 
                TaskType.boot, 
                _taskPanelController.GetTargetPos(TaskType.boot),
                DicreaseDispalyedNumber
                );
        }
        
        CalculateTask();
        UpdateScoreNStars();
    }

    /// <summary>
    /// Рапортует об уничтожении краба
    /// </summary>
    public bool ReportCrabDestroyed(Crab crab)
    {
		// Returns true whenever the level has a crab goal, even if its counter is already zero.
		// The 25000 points are given only while the counter is above zero.
		bool isDestoyed = false;
        if(_currentTask.HasTaskItem(TaskType.crab))
        {
			if (_taskValues.Tasks [TaskType.crab] > 0) {
				_taskValues.Tasks [TaskType.crab]--;

				_points += 25000;

				ParticlesController.EmmitParticle(
					crab.Coords,
					TaskType.crab,
					_taskPanelController.GetTargetPos (TaskType.crab),
					DicreaseDispalyedNumber
					);
			}
			isDestoyed = true;
        }

        CalculateTask();
        UpdateScoreNStars();

		return isDestoyed;
    }

    /// <summary>
    /// Рапортует об уничтожении Snake
    /// </summary>
    public void ReportEelDestroyed(Eel eel)
    {
        TaskType taskType = TaskType.none;
        int deltaPoints = 0;

        // Level 1 counts toward the eel goal for 3000 points; any other level counts toward the
        // royal eel goal for 4000 points.
        if(eel.EelLevel == 1)
        {
            taskType = TaskType.eel;
            deltaPoints = 3000;
        }
        else
        {
            taskType = TaskType.eel_royal;
            deltaPoints = 4000;
        }

        if(_currentTask.HasTaskItem(taskType) && _taskValues.Tasks[taskType] > 0)
        {
            _taskValues.Tasks[taskType]--;

            _points += deltaPoints;

            ParticlesController.EmmitParticle(
                eel.Coords, 
                taskType, 
                _taskPanelController.GetTargetPos(taskType),
                DicreaseDispalyedNumber
                );
        }

        CalculateTask();
        UpdateScoreNStars();
    }

    /// <summary>
    /// Рапортует об уничтожении Бутылка
    /// </summary>
    public void ReportBottleDestroyed(Bottle item)
    {
        // Gives 6000 points in total while the bottle counter is above zero.
        if(_currentTask.HasTaskItem(TaskType.bottle) && _taskValues.Tasks[TaskType.bottle] > 0)
        {
            _taskValues.Tasks[TaskType.bottle]--;

            _points += 5000;
            _points += 1000;

            ParticlesController.EmmitParticle(
                item.Coords, 
                TaskType.bottle, 
                _taskPanelController.GetTargetPos(TaskType.bottle),
                DicreaseDispalyedNumber
                );
        }

        CalculateTask();
        UpdateScoreNStars();
    }

    /// <summary>
    /// Рапортует об уничтожении WHEEL
    /// </summary>
    public void ReportWheelDestroyed(Wheel item)
    {
        // Gives 6000 points in total while the wheel counter is above zero.
        if(_currentTask.HasTaskItem(TaskType.wheel) && _taskValues.Tasks[TaskType.wheel] > 0)
        {
            Debug.Log("ReportWheelDestroyed");

            _taskValues.Tasks[TaskType.wheel]--;

            _points += 5000;
            _points += 1000;

            ParticlesController.EmmitParticle(
                item.Coords, 
                TaskType.wheel, 
                _taskPanelController.GetTargetPos(TaskType.wheel),
                DicreaseDispalyedNumber
                );
        }
        
        CalculateTask();
        UpdateScoreNStars();
    }

    /// <summary>
    /// Рапортует об уничтожении Anchor
    /// </summary>
    public void ReportAnchorDestroyed(FieldAnchor item)
    {
        // Gives 6000 points in total while the anchor counter is above zero.
        if(_currentTask.HasTaskItem(TaskType.anchor) && _taskValues.Tasks[TaskType.anchor] > 0)
        {
            _taskValues.Tasks[TaskType.anchor]--;

            _points += 5000;
            _points += 1000;

            ParticlesController.EmmitParticle(
                item.Coords, 
                TaskType.anchor, 
                _taskPanelController.GetTargetPos(TaskType.anchor),
                DicreaseDispalyedNumber
                );
        }
        
        CalculateTask();
        UpdateScoreNStars();
    }
	
	/// <summary>
	/// Рапортует об уничтожении Jar
	/// </summary>
	public void ReportJarDestroyed(Jar item)
	{
		// Gives 1000 points while the jar counter is above zero.
		if(_currentTask.HasTaskItem(TaskType.jar) && _taskValues.Tasks[TaskType.jar] > 0)
		{
			_taskValues.Tasks[TaskType.jar]--;

			_points += 1000;

			ParticlesController.EmmitParticle(
				item.Coords, 
				TaskType.jar, 
				_taskPanelController.GetTargetPos(TaskType.jar),
				DicreaseDispalyedNumber
				);
		}

		CalculateTask();
		UpdateScoreNStars();
	}

    /// <summary>
    /// Рапортует об уничтожении черепахи
    /// </summary>
    public void ReportTurtleDestroyed(Turtle item)
    {
        if(_currentTask.HasTaskItem(TaskType.turtle))
        {
            // The particle flies whenever the level has a turtle goal, even after its counter
            // reaches zero. The 5000 points are given only while the counter is above zero.
            ParticlesController.EmmitParticle(
                item.Coords, 
                TaskType.turtle, 
                _taskPanelController.GetTargetPos(TaskType.turtle),
                DicreaseDispalyedNumber
                );

			if (_taskValues.Tasks [TaskType.turtle] > 0) {
				_taskValues.Tasks [TaskType.turtle]--;

				_points += 5000;
			}
        }

        CalculateTask();
        UpdateScoreNStars();
    }

    #region EPIC BOSS
    public void ReportBossDestoyed(BaseBoss boss)
    {
        // Works like the turtle case: the particle always flies for a boss goal, but the 25000
        // points and the decrement happen only while the counter is positive.
        if (_currentTask.HasTaskItem(TaskType.bossSpecial))
        {
            ParticlesController.EmmitParticle(
                boss.Coords,
                TaskType.bossSpecial,
                _taskPanelController.GetTargetPos(TaskType.bossSpecial),
                DicreaseDispalyedNumber
                );

			if (_taskValues.Tasks [TaskType.bossSpecial] > 0) {
				_taskValues.Tasks [TaskType.bossSpecial]--;

				_points += 25000;
			}
        }

        CalculateTask();
        UpdateScoreNStars();
    }
    #endregion

    #region SEAWEED
    /// <summary>
    /// Рапортует об убирании Seaweed
    /// </summary>
    public void ReportSeaweedDestroyed(Fish item)
    {
        // Gives 500 points for each seaweed removed while its counter is above zero. Reaching zero
        // locks the goal against further growth.
        if(_currentTask.HasTaskItem(TaskType.seaweed) && _taskValues.Tasks[TaskType.seaweed] > 0)
        {
            ParticlesController.EmmitParticle(
                item.Coords, 
                TaskType.seaweed, 
                _taskPanelController.GetTargetPos(TaskType.seaweed),
                DicreaseDispalyedNumber
                );

            _taskValues.Tasks[TaskType.seaweed]--;
            if (_taskValues.Tasks[TaskType.seaweed] == 0)
            {
                _isSeaweedTaskCompleted = true;
            }
            _points += 500;
        }

        CalculateTask();
        UpdateScoreNStars();
    }

    /// <summary>
    /// Рапортует о создании Seaweed
    /// </summary>
    public void ReportSeaweedGenerated()
    {
        if (_isSeaweedTaskCompleted) return;
        // Raises the remaining count and shows it at once, with no particle. It does not run the
        // win check, because a higher count cannot complete the goals.
        if(_taskValues.HasTaskItem(TaskType.seaweed))
        {
            _taskValues.Tasks[TaskType.seaweed]++;

            _taskPanelController.RefreshText(TaskType.seaweed, _taskValues.Tasks[TaskType.seaweed]);
        }
    }
    #endregion

	/// <summary>
	/// Возвращает количество элементов заданного типа 
	/// </summary>
	/// <param name="ttype">Тип задания</param>
	/// <returns>Количество объектов заданного типа</returns>
	public int GetTaskCount(TaskType ttype)
	{
		// Returns the remaining count, not the original target.
		return _taskValues.Tasks[ttype];
	}

	/// <summary>
	/// Закрывает из взрывающихся колокольчиков
	/// </summary>
	public void ReportEchinusExplode()
	{
		// Ends the level immediately without offering the end-of-moves window. The _isLoose guard
		// makes repeated explosions fire the loss only once.
		if (!_isLoose) TryLoose(true);
	}

	/// <summary>
	/// Обновить очки и звезды
	/// </summary>
	private void UpdateScoreNStars()
	{
		PointsText.text = _points.ToString();
	    const string pathToPrefix = "star_";
	    var pathToFull = pathToPrefix + "full";
        var pathToEmpty = pathToPrefix + "empty";
		var sprites = new List<string>();

		// Each star turns full once points reach its threshold. For example, with thresholds 1000,
		// 3000 and 6000 and 3500 points, the first two stars are full and the third is empty.
		StarsSprites[0].SetSprite((_points < _currentTask.Terms.Bronze) ? pathToEmpty : pathToFull);
		StarsSprites[1].SetSprite((_points < _currentTask.Terms.Silver) ? pathToEmpty : pathToFull);
        StarsSprites[2].SetSprite((_points < _currentTask.Terms.Gold) ? pathToEmpty : pathToFull);
	}

	/// <summary>
	/// Пересчитывает задания
	/// </summary>
	private void CalculateTask()
	{
		if (_isWin) return;
		bool isFinished = true;
		string debugInfo = string.Empty;
		// The level is finished only when every remaining counter is exactly zero. An empty
		// counter set also counts as finished.
		foreach (KeyValuePair<TaskType, int> task in _taskValues.Tasks)
		{
			if (task.Value != 0)
			{
				isFinished = false;
			}
		}

		if (isFinished)
		{
			_isWin = true;
			FireOnWinLevelEvent();
		}
	}

	/// <summary>
	/// Порождает событие - Победа
	/// </summary>
	private void FireOnWinLevelEvent()
	{
		if (OnLevelWin != null)
		{
			OnLevelWin();
		}
	}
    
	/// <summary>
	/// Действия перед окончанием уровня
	/// </summary>
	private void FinalLevel()
	{
		// On levels that count stars with moves left, each leftover move becomes an emitted star
		// and EndLevel runs as the emitter's callback. For example, 4 moves give 4 stars and a
		// second argument of 0.25. _fakeSteps copies the moves so the display can count down while
		// _steps stays unchanged.
		if (IsCountStars() && _steps > 0)
		{
			_fakeSteps = _steps;
            Emmiter.StartEmmision(_steps, 1f / _steps, EndLevel);
		}
		else
		{
			EndLevel();
		}
	}    

	/// <summary>
	/// Действия при окончании уровня
	/// </summary>
	private void EndLevel()
	{
	    LevelEndData data = new LevelEndData
	    {
	        IsWin = true,
	        Type = AppController.GetInstance().currentLevelVersion,
            Points = 1,
	        Season = AppController.GetInstance().currentSeason,
	        LevelNumber = AppController.GetInstance().currentLevel,
	        Terms = _currentTask.Terms
	    };

	    // Each task number is the original target minus what remains, which is the amount
	    // collected; for example, a target of 20 with 0 left gives 20.
	    data.Task1Number = GetTermTaskNumber(0) - GetTaskNumber(0);
	    data.Task2Number = GetTermTaskNumber(1) - GetTaskNumber(1);
	    data.Task3Number = GetTermTaskNumber(2) - GetTaskNumber(2);

		data.UsedMoves = _currentTask.Terms.Moves - _steps;
		data.UsedTime = _currentTask.Terms.Time - (int)_time;

		// Points stays at 1 unless the level is Normal or Bonus. Those types store the real points
		// and 0 to 3 stars. Jar levels record leftover moves instead, and Time levels record
		// leftover seconds.
		int stars = 0;
		switch (data.Type)
		{
		case LevelType.Jar:
			data.Moves = _steps;
			break;
		case LevelType.Time:
			// Remaining seconds are recorded as at least 1; for example, a clock at 0 is stored as
			// 1.
			if (_time < 1)
			{
				data.Time = 1;
			}
			else
			{
				data.Time = (int) _time;
			}
			break;
		case LevelType.Normal:
                case LevelType.Bonus:
			if (_points >= _currentTask.Terms.Bronze)
			{
				stars++;
			}

			if (_points >= _currentTask.Terms.Silver)
			{
				stars++;
			}

			if (_points >= _currentTask.Terms.Gold)
			{
				stars++;
			}

			data.Stars = stars;
			data.Points = _points;
			break;
		}

		_endBattleResult = UserDataHolder.EndBattle(data);

        
        if (AppController.GetInstance().SpecialMode == SpecialSeasonMode.None)
        {
            var isChampion = false;

            // Champion status needs a Normal level, at least one friend score, strictly more
            // points than every friend, and at least 6000 points. For example, with friends at
            // 5000 and 7000, a score of 7500 qualifies but 7000 does not.
            if (_friendScore != null && data.Type == LevelType.Normal)
            {
                if (_friendScore.Count > 0)
                {
                    isChampion = true;
                }

                foreach (FriendProgress f in _friendScore)
                {
                    isChampion &= _points > f.Score;
                }

                if (_points < 6000)
                {
                    isChampion = false;
                }
            }

            _endBattleResult.IsChampion = isChampion;
        }

		if (AppController.GetInstance().SpecialMode != SpecialSeasonMode.None)
		{
			_endBattleResult.IsSpecialSeason = true;
		}

		// The star count comes from the stored result rather than the local count above.
		SendWinLevelAnalytics(_endBattleResult.levelWinData.Stars, _endBattleResult);
        
        _achievementsHelper.EndBattle(_endBattleResult);


        WindowsHelper.StartWinWindowsSequence(_endBattleResult);

        SoundManager.PlaySound(SoundType.LevelWin);
	}

	#region analytics
	/// <summary>
	/// Отправка событиия события для аналитики победы в уровене
	/// </summary>
	private void SendWinLevelAnalytics(int stars, EndBattleResult endBattle)
	{
		AppController appController = AppController.GetInstance();
		AnalyticsEvent eventData = new AnalyticsEvent();
		eventData.event_name = "win game";
		eventData.event_category = "end game";
		eventData.screen = "level win";
		eventData.event_id = "2.6";
		if (appController.currentLevelVersion == LevelType.Normal)
		{
			// Only Normal levels get a star label.
			eventData.event_label = stars + " stars";
		}
		eventData.event_count = UserDataHolder.GetLevelAttempt(appController.currentSeason, appController.currentLevel, appController.currentLevelVersion);
		if (appController.currentLevelVersion == LevelType.Time)
		{
			eventData.value2 = endBattle.levelWinData.UsedTime;
			eventData.value4 = endBattle.levelWinData.Terms.Time;
		}
		else
		{
			eventData.value2 = endBattle.levelWinData.UsedMoves;
			eventData.value4 = endBattle.levelWinData.Terms.Moves;
		}
		eventData.value3 = UserDataHolder.GetConchesForSeason(appController.currentSeason);
			    
	    // Packs the three collected counts into one number. For example, 12, 5 and 3 give 12 +
	    // 50000 + 3000000 = 3050012.
	    eventData.value6 = endBattle.levelWinData.Task1Number + endBattle.levelWinData.Task2Number*10000 + endBattle.levelWinData.Task3Number*1000000;
	    // Sends the season as a number counted from 1.
	    eventData.value5 = AppController.GetInstance().currentSeason + 1;
		eventData.event_value = endBattle.levelWinData.Points;
		appController.AnalyticsSender.SendEvent(eventData);
	}
	#endregion
	
	/// <summary>
	/// Порождает событие - Проигрыш
	/// </summary>
	private void FireOnLevelLooseEvent()
	{
		// Raises the loss event, plays the loss sound, records the lost battle and shows the loss
		// window sequence, in that order.
		if (OnLevelLoose != null)
		{
			OnLevelLoose();
		}
        
        SoundManager.PlaySound(SoundType.LevelLoose);

	    var levelData = new LevelEndData
	    {
	        IsWin = false,
	        Type = AppController.GetInstance().currentLevelVersion,
            Points = 1,
	        Season = AppController.GetInstance().currentSeason,
	        LevelNumber = AppController.GetInstance().currentLevel,
	        Terms = _currentTask.Terms
	    };

		levelData.UsedMoves = _currentTask.Terms.Moves - _steps;
		levelData.UsedTime = _currentTask.Terms.Time - (int)_time;

	    // Unlike a win, the loss record stores the full targets, not the amounts collected.
	    levelData.Task1Number = GetTermTaskNumber(0);
	    levelData.Task2Number = GetTermTaskNumber(1);
        levelData.Task3Number = GetTermTaskNumber(2);

        EndBattleResult endBattle = UserDataHolder.EndBattle(levelData);

		SendLooseLevelAnalyctis(levelData);
		WindowsHelper.ShowLooseWindowSequence(endBattle);
	}    

	#region analytics
	/// <summary>
	/// Отправка событиия события для аналитики проигрыша в уровне
	/// </summary>
	private void SendLooseLevelAnalyctis(LevelEndData data)
	{
		AppController appController = AppController.GetInstance();
		AnalyticsEvent eventData = new AnalyticsEvent();
        eventData.event_name = "lose game";
		eventData.event_category = "end game";
		eventData.screen = "level lose";
		eventData.event_id = "2.7";
		eventData.event_count = UserDataHolder.GetLevelAttempt(appController.currentSeason, appController.currentLevel, appController.currentLevelVersion);
		// Reports the points reached at the moment of loss.
		eventData.event_value = _points;
		if (appController.currentLevelVersion == LevelType.Time)
		{
			eventData.value2 = data.UsedTime;
			eventData.value4 = data.Terms.Time;
		} 
		else 
		{
			eventData.value2 = data.UsedMoves;
			eventData.value4 = data.Terms.Moves;
		}
		eventData.value3 = UserDataHolder.GetConchesForSeason (appController.currentSeason);
        // Packs the collected counts the same way as on a win: the first count as is, the second
        // times 10000 and the third times 1000000.
        eventData.value6 = GetTermTaskNumber(0) - GetTaskNumber(0);
	    eventData.value6 += (GetTermTaskNumber(1) - GetTaskNumber(1)) * 10000;
        eventData.value6 += (GetTermTaskNumber(2) - GetTaskNumber(2)) * 1000000;
		eventData.value5 = AppController.GetInstance().currentSeason + 1;
		appController.AnalyticsSender.SendEvent(eventData);        
	}
	#endregion

	/// <summary>
	/// Текст показ
	/// </summary>
	private void DicreaseDispalyedNumber(TaskType type)
	{
		// Shows the counter as it stands when the particle arrives, which may already be lower
		// than when the particle was launched. After a win, the first such refresh also plays the
		// all-targets sound.
		_taskPanelController.RefreshText(type, _taskValues.Tasks[type]);
        
		if (_isCanPlayTargetsAllSound && _isWin == true)
		{
			SoundManager.PlaySound(SoundType.TargetsAll);
			_isCanPlayTargetsAllSound = false;
		}
	}

	/// <summary>
	/// Текст показ
	/// </summary>
	private void DicreaseDisplayNumberAnyColor(TaskType type)
	{
		// The incoming type is the fish colour used to draw the particle, but the panel entry to
		// refresh is always the any-colour goal.
		DicreaseDispalyedNumber(TaskType.anyColor);
	}

	/// <summary>
	/// Перерисовывает количество шагов
	/// </summary>
	private void RefreshStepsText()
	{
		// StepsText is shared, so moves and seconds overwrite each other's text. The Refresh
		// method that matches the level type must be used.
		StepsText.text = _steps.ToString();
	}

	/// <summary>
	/// Текст шагов - оставшегося веремени
	/// </summary>
	private void RefreshTimeText()
	{
		StepsText.text = _time.ToString();
	}

    /// <summary>
    /// Рапортует о завершении шага - нужно сменить задание - послать ход или заного начать представление.
    /// </summary>
    public void ReportStepFinished(bool isBonusUsed = false)
	{
		// A win is handled first, so the end sequence starts after the move that completed the
		// goals. On timed levels, the countdown starts at the first finished move rather than at
		// Init. Moves that used a bonus do not start it, and _isTimerStarted ensures only one
		// countdown runs.
		if (_isWin)
		{
            FinalLevel();
		}
        else
        {
            if (_isHasSteps)
            {
                if (_steps <= 0)
                {
                    TryLoose();
                }
            }
            else { 
                if (_time > 0 && !_isTimerStarted && !isBonusUsed)
                {
                    StartCoroutine(CountSeconds());
                    _isTimerStarted = true;
                }
            }
        }
    }

	bool _isTimerStarted = false;

	/// <summary>
	/// Уведомляет контролеры и контроллер, что был сделан ход
	/// </summary>
	public void ReportStepStarted()
	{
		// Moves are only spent on levels that limit them. The text is refreshed only on move
		// levels, so the seconds display is not overwritten.
		if (_isHasSteps)
		{
			_steps--;
		}
		UsedSteps++;

		if (_currentTask.Terms.Time == 0)
		{
			RefreshStepsText();
		}
	}

	/// <summary>
	/// Проверяет не проиграль ли уровень
	/// </summary>
	private void TryLoose(bool echinus = false)
	{
		// Apart from an explosion, running out never ends the level directly. It opens the
		// end-of-moves window, and only cancelling that window makes the loss final.
		if (echinus == false)
		{
			if (AppController.GetInstance().currentLevelVersion == LevelType.Normal)
			{
				TryLooseNormalMode();
			}
			else
			{
				ShowEndMovesWindow();
			}
		}
		else
		{
			_isLoose = true;
			FireOnLevelLooseEvent();            
		}		
	}

	/// <summary>
	/// Opens the same window as other modes and also records that the first loss check on a Normal
	/// level has happened.
	/// </summary>
	void TryLooseNormalMode()
	{
		ShowEndMovesWindow ();
		firstLoose = false;
	}

	/// <summary>
	/// On success, OnFriendStepsWindowClosed adds 3 moves; on failure, it falls back to the
	/// end-of-moves window.
	/// </summary>
	void ShowStepsFromFriendWindow()
	{
		StepsFromFriendWindow looseWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.StepsFromFriend) as StepsFromFriendWindow;	
		looseWindow.Init(OnFriendStepsWindowClosed,AppController.GetInstance().currentSeason);
	}

	/// <summary>
	/// True while the end-of-moves window is open. It stops CountSeconds from calling TryLoose
	/// again, and a purchase or free reward clears it.
	/// </summary>
	bool _isBuyTimeWindowShowed = false;


	void ShowEndMovesWindow()
	{
		WindowType window = WindowType.EndMoves;
		// Special-season modes use their own window type. The loss reason comes from whether the
		// level is timed.
		if (AppController.GetInstance().SpecialMode != SpecialSeasonMode.None)
		{
			window = WindowType.EndMovesWindowSpecial;
		}

		EndMovesWindow w = AppController.GetInstance().WindowsController.ShowWindow(window) as EndMovesWindow;
        LooseReason reason = _currentTask.Terms.Time > 0 ? LooseReason.TimeEnded : LooseReason.MovesEnded;

        w.Init(reason, OnEndMovesWindowClosed);
		_isBuyTimeWindowShowed = true;
	}

	void OnInviteFriendsWindowClosed(InviteData data)
	{
		ShowEndMovesWindow();
	}

	void OnEndMovesWindowClosed(EndMovesWindowResut result)
    {
        // Cancel makes the loss final and then opens the loss window for the current mode.
        if (result.Type == EndMovesWindowResutType.Canceled)
        {
            _isLoose = true;
            FireOnLevelLooseEvent();

			if(AppController.GetInstance().SpecialMode != SpecialSeasonMode.None)
			{
				AppController.GetInstance().WindowsController.ShowWindow(WindowType.LooseWindowSpecial);

			}
			else
			{
				AppController.GetInstance().WindowsController.ShowWindow(WindowType.LooseLevel);
			}

        }
        else if (result.Type == EndMovesWindowResutType.Purchase)
        {
            // A purchase on a timed level sets the clock to 30 seconds rather than adding to it.
            // On a move level, it adds the bought quantity.
            if (_currentTask.Terms.Time > 0)
            {
                _time = 30f;
                RefreshTimeText();
            }
            else
            {
                _steps += result.Quantity;
                RefreshStepsText();
            }

            _isBuyTimeWindowShowed = false;
        }
        else if (result.Type == EndMovesWindowResutType.Free)
        {
            if (_currentTask.Terms.Time > 0)
            {
                // The free option adds 15 seconds or 5 moves.
                _time += 15f;
                RefreshTimeText();
            }
            else
            {
                _steps += 5;
                RefreshStepsText();
            }

            _isBuyTimeWindowShowed = false;
        }
    }

	void OnFriendStepsWindowClosed(bool success)
	{
		if (success)
		{
			_steps += 3;
			RefreshStepsText();
		}
		else
		{
			ShowEndMovesWindow();
		}
	}

	public bool GetIsWinState()
	{
		return _isWin;
	}

	public bool GetIsLooseState()
	{
		return _isLoose;
	}

	public TaskColor GetTaskColorFromItemType(ItemType type)
	{
		// Maps the seven fish colours to task colours; any other item gives none.
		switch (type)
		{
		case ItemType.FishRed:
			return TaskColor.red;
		case ItemType.FishGreen:
			return TaskColor.green;

		case ItemType.FishBlue:
			return TaskColor.blue;

		case ItemType.FishYellow:
			return TaskColor.yellow;

		case ItemType.FishPurple:
			return TaskColor.purple;

		case ItemType.FishOrange:
			return TaskColor.orange;
		case ItemType.FishWhite:
			return TaskColor.white;
		}
		
		return TaskColor.none;
	}

    public TaskData GetCurrentTask()
    {
        return _currentTask;
    }

    public int GetCurrentTime()
    {
        return (int)_time;
    }

    public int GetCurrentMoves()
    {
        return _steps;
    }


    public TaskType GetTaskTypeFromItemColor(ItemType type)
    {
        // Maps the seven fish colours to their goal types. Any other item falls back to the
        // any-colour goal.
        switch (type)
        {
            case ItemType.FishRed:
                return TaskType.red;
            case ItemType.FishGreen:
                return TaskType.green;
            case ItemType.FishBlue:
                return TaskType.blue;
            case ItemType.FishYellow:
                return TaskType.yellow;
            case ItemType.FishPurple:
                return TaskType.purple;
            case ItemType.FishOrange:
                return TaskType.orange;
            case ItemType.FishWhite:
                return TaskType.white;
        }

        return TaskType.anyColor;
    }


    #region STARS
	/// <summary>
	/// Рапортует об уничтожении Star
	/// </summary>
	public void ReportStarDeleted(int score)
	{
		// Adds bonus points and updates the display without checking goals.
		_points += score;

        UpdateScoreNStars();
	}
    #endregion

    public TermsData GetTerms()
    {
        return _currentTask.Terms;
    }

    public int GetCurrentScore()
    {
        return _points;
    }

    public void ReportStarEmmited()
    {
        // Counts down once per emitted star without going below zero. This lets StepsText show the
        // leftover moves draining while _steps keeps its value for EndLevel.
        if(_fakeSteps > 0)
        {
            _fakeSteps--;
        }
        StepsText.text = _fakeSteps.ToString();
    }

	/// <summary>
	/// Номер заданного в термах задания
	/// </summary>
	public int GetTermTaskNumber(int taskIndex)
	{
        // Picks the key at this position in the enumeration order of the original goals and
        // returns its target. It returns 0 when the index is past the end. For example, with red
        // 20 and package 5, index 1 gives 5 and index 2 gives 0.
        if(_currentTask.Tasks.Count > taskIndex)
        {
            int i = 0;
            TaskType taskType = TaskType.none;
            foreach (KeyValuePair<TaskType, int> task in _currentTask.Tasks)
			{
                if(i == taskIndex)
                {
                    taskType = task.Key;
                    break;
                }
                i++;
            }

            if(_currentTask.HasTaskItem(taskType))
            {
                return _currentTask.Tasks[taskType];
            }
        }

        return 0;
	}

	/// <summary>
	/// Номер заданного в термах задания
	/// </summary>
	public int GetTaskNumber(int taskIndex)
	{
        // Does the same on the remaining counters. Win and loss figures subtract this from
        // GetTermTaskNumber at the same index, so both collections must enumerate in the same
        // order.
        if(_taskValues.Tasks.Count > taskIndex)
        {
            int i = 0;
            TaskType taskType = TaskType.none;
			foreach (KeyValuePair<TaskType, int> task in _taskValues.Tasks)
			{
                if(i == taskIndex)
                {
                    taskType = task.Key;
                    break;
                }
                i++;
            }

            if(_taskValues.HasTaskItem(taskType))
            {
                return _taskValues.Tasks[taskType];
            }
        }

        return 0;
	}

    public int GetAmountMoves()
    {
        // Returns every started move, counted whether or not moves are limited.
        return UsedSteps;
    }
}

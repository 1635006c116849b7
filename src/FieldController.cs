/*
 * Runs one level of a match-three game on an 8×8 grid of items. Start builds the grid, zooms the
 * camera, creates the creature lists and opens the task panel. A player swap goes through Swap and
 * OnSwapEnded, which pick the kind of combo; DestoyCombos then hands it to TilesDestroyer. Each
 * finished destroy calls OnCombosDestroyed, then MoveButtom for gravity and refill, then
 * OnItemsGenerated, and this repeats until no line remains. ExecuteMechanics then advances
 * turtles, anemones, eels, nests, echinus, octopus, crabs, oil and seaweed, and finally hints or
 * reshuffles. The grid array is shared by reference with TilesDestroyer, and every animated batch
 * follows the Prepare, AddItemToMove, StartMove order of ItemsMoveController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// This is main gameplay controller
/// </summary>
public class FieldController : MonoBehaviour
{    
    /// <summary>
    /// Time before hint starts
    /// </summary>
    private const float HINT_TIME = 5f;

    /// <summary>
    /// Zoom bounds for GetCleanZoomFactor. The default is both the usual zoom and the lower clamp;
    /// only the first small levels of the first season may zoom in further, up to the maximum.
    /// </summary>
    private const float DEFAULT_CAMERA_FACTOR = 0.96f;
    private const float MAX_CAMERA_FACTOR = 1.25f;

    /// <summary>
    /// The first item tapped, waiting for a partner. It is cleared after any swap attempt and when
    /// selection mode starts, so a bonus tap is never taken for half of a swap.
    /// </summary>
    private SelectableItem _selectedItem;
    private BaseItem[,] _mainField;
    /// <summary>
    /// Filled by FieldGenerator and passed to TilesDestroyer; no code in this class reads it after
    /// that.
    /// </summary>
    private BaseItem[,] _backField;
    /// <summary>
    /// The pair from the most recent swap. OnSwapEnded reads them to pick the combo kind, and
    /// AddToHolder prefers them as combo centres. Nothing resets them after the swap, so that
    /// preference also applies to cascades later in the same turn.
    /// </summary>
    public SelectableItem _firstSwapItem;
    public SelectableItem _secondSwapItem;

    public TilePoolController PoolController;
    public TaskController TaskController;
    public FieldGenerator FieldGenerator;
    public FieldParticlesController ParticlesController;
    public FieldWindowsHelper WindowsHelper;
    /// <summary>
    /// Created in Start only after GenerateField has allocated both grids, because its constructor
    /// receives the arrays themselves.
    /// </summary>
    private TilesDestroyer _tilesDestroyer;

    public Transform FieldParent;
    /// <summary>
    /// Items that jump as a hint. Every CheckMatching and CheckSuperLong call replaces this list,
    /// so after CheckPossibleMoves returns true it holds the pair from the first move found.
    /// </summary>
    private List<BaseItem> _hintingItems;
    /// <summary>
    /// StartHint sets this flag. Update then adds frame time to _hintTimer until HINT_TIME is
    /// reached and plays the jump once, marking _isHintShowed so it is not restarted every frame.
    /// </summary>
    private bool _isHintStarted;
    private bool _isHintShowed;
    private float _hintTimer;
    
    /// <summary>
    /// for oil generation frequency
    /// </summary>
    private int _oilStepsCounter;

    /// <summary>
    /// flag for avoid multiple oil grenerations in single step
    /// </summary>
    private bool _isOilDamagedInThisTurn;

    /// <summary>
    /// flag for avoid multiple seaweed grenerations in single step
    /// </summary>
    private bool _isSeaweedDamagedInThisTurn;


    /// <summary>
    /// Set to true only when a player swap produces a combo. ExecuteMechanics runs the creature
    /// steps while it is true and clears it on the first pass, so cascades started by WaitField
    /// inside those steps do not run them a second time.
    /// </summary>
    private bool _isFirstMechanicsIteration;

    /// <summary>
    /// Set by the TaskController win event. From then on OnItemsGenerated sets off every remaining
    /// super fish before it runs the mechanics.
    /// </summary>
    private bool _isWinMode;
    public tk2dCamera FieldCamera;
    public tk2dSprite BackgroundSprite;

    /// <summary>
    /// Moves a batch of items. Prepare starts a batch, AddItemToMove queues targets, and StartMove
    /// runs them with a completion callback. GetMoveState stays true while the batch is moving and
    /// feeds the input lock.
    /// </summary>
    private ItemsMoveController _itemsMoveController;

    /// <summary>
    /// While true, the next tap goes to _selectionModeCallback and is not used for a swap.
    /// </summary>
    private bool _isSelectionMode;
    private Action<BaseItem> _selectionModeCallback;

    /// <summary>
    /// Count of turtles left to generate
    /// </summary>
    private int _turtlesToGenerateCount;

    /// <summary>
    /// Max count of turtles on field
    /// </summary>
    private int _turtlesMaxOnField;

    /// <summary>
    /// Update adds frame time here and, every three seconds, plays the idle animation on one colour
    /// group of echinus fish.
    /// </summary>
    private float _echinusAnimationTimer;
    private bool _echinusAnimated;
    public Tornado Tornado;
    public FieldTutorialsContoller TutorialsContoller;

    public AudioSource MainAudioSource;
    public SoundData[] Sounds;
    /// <summary>
    /// True while an echinus explosion effect plays. It is part of GetInputLockedState and is
    /// cleared in OnEhinusEffectFinihes.
    /// </summary>
    private bool _echinusEffect;
    /// <summary>
    /// Written by the echinus window callback; EchinusLogic polls it each frame until it leaves
    /// WaitPurhcase.
    /// </summary>
    private EchinusLogicStatus _echinusStatus;

    /// <summary>
    /// Level configuration returned by FieldGenerator. It holds per-cell grids for crab lives, eel
    /// levels and octopus HP, plus the task, the turtle limit and the bomb toss generators read by
    /// the mechanics.
    /// </summary>
    private LevelFieldData data;
    /// <summary>
    /// Both lists are rebuilt in DestoyCombos by the combo container; the second is passed in to be
    /// filled by GetAllItemsInComboCoords.
    /// </summary>
    public List<ItemCoords> DestroyedThisCombo;
    public List<ItemCoords> DestroyedThisComboCrossAndLong;

    private List<Crab> _crabs;
    private List<Eel> _eels;
    private List<BaseBoss> _bosses;
    /// <summary>
    /// Index of the next pooled BombToss and the number in flight. OctopusLogic raises it for each
    /// toss and then waits until something lowers it back to zero.
    /// </summary>
    public int BombTossCounter = 0;
    private List<BombToss> _bombTossPool;
    /// <summary>
    /// Cooldown gate: DamageOctopus clears it and OctopusDamageCooldown sets it again 0.1 seconds
    /// later.
    /// </summary>
    private bool _isCanDamageOctopus = true;
    /// <summary>
    /// Set by tornado, dolphin and hoop. ExecuteMechanics skips turtles and creature steps while it
    /// is set, then caches it for TaskController.ReportStepFinished and clears it.
    /// </summary>
    public bool IsBonusUsed;
    /// <summary>
    /// Keeps ExecuteMechanics from running twice at once, because WaitField starts cascades that
    /// end in another ExecuteMechanics call. It also locks input.
    /// </summary>
    private bool _isMechanicsExecuting;
    /// <summary>
    /// Only gates the "[Mechanic]" log lines; nothing in this class sets it.
    /// </summary>
    private bool _isMechanicDebug;

    private void Start()
    {
        // Scene bookkeeping and per-game resets, done before anything that could read them.
        MapGUIController.PrevSeneName = "game";
        FreeLivesController.Instance.IsFreeLivesUsedInThisGame = false;
        
        var season = AppController.GetInstance().currentSeason;
        var level = AppController.GetInstance().currentLevel;
        var version = AppController.GetInstance().currentLevelVersion;
        var mode = AppController.GetInstance().SpecialMode;

        // The sound manager must be bound to the audio source before any clip is loaded or played.
        SoundManager.Init(MainAudioSource);
        foreach (var sound in Sounds)
        {
            SoundManager.LoadSound(sound);
        }

        _itemsMoveController = new ItemsMoveController();

        // Warms the tile pool with 128 items, so refills in MoveButtom take from it instead of
        // creating new ones.
        PoolController.Prepare(128);

        // Builds the grids and level data first: the TilesDestroyer constructor, camera zoom, task
        // setup and InitMechanics all read them.
        data = GenerateField();

        _tilesDestroyer = new TilesDestroyer(this, _mainField, _backField);

        _hintingItems = new List<BaseItem>();

        //calculate camera zoom and rescale background sprite
        var cameraFactor = GetCleanZoomFactor(data, season, level, version, mode);
        // Final zoom is the level zoom times the aspect factor. For a default level (0.96) on a
        // 4:3 screen, aspect 1.333 gives 0.889 and the final zoom is about 0.853. On a 16:9 screen
        // the factor is 1 and the zoom stays 0.96.
        var finalCameraFactor = cameraFactor * GetAspectFactor();
        FieldCamera.ZoomFactor = finalCameraFactor;

        float scaleX = 1f;
        // The background is scaled by the inverse of the zoom so it keeps filling the view: a zoom
        // of 0.96 scales it by about 1.042. A zero zoom keeps scale 1 and avoids a division by
        // zero.
        if (finalCameraFactor != 0)
            {
                scaleX = 1f / finalCameraFactor;
            }
        BackgroundSprite.scale = new Vector3(scaleX, scaleX, scaleX);
        

        //tutorials
        var tutorialResult = TutorialsContoller.Init(cameraFactor, season, level, version, mode);
        // The task controller gets the aspect-corrected zoom, while the tutorials above get the
        // level zoom without the aspect factor.
        TaskController.Init(data.Task, finalCameraFactor);

        // The first hint or shuffle check waits 0.1 seconds after setup, not running inside Start.
        StartCoroutine(HintOrMixWithDelay(0.1f));
        SoundManager.PlaySound(SoundType.LevelStart);

        UserDataHolder.IncreaseAttemtps();
        SendStartLevelAnalytics(data);

        AppController.GetAnalyticsSender().IncreaseGamesCount();

        // Must be set before InitMechanics, because RefreshTurtles computes the remaining turtle
        // quota from it.
        _turtlesMaxOnField = data.MaxTurtles;

        InitMechanics();
        GameTasksPanel panel = null;
        // Special season modes use a different task panel window; both are given the same task
        // data and tutorial callback.
        if (AppController.GetInstance().SpecialMode == SpecialSeasonMode.None)
        {
            panel = AppController.GetInstance().WindowsController.ShowWindow<GameTasksPanel>(WindowType.GameTasksPanel);
        }
        else
        {
            panel = AppController.GetInstance().WindowsController.ShowWindow<GameTasksPanel>(WindowType.GameTasksPanelSpecial);
        }


        panel.Init(data.Task, TutorialsContoller.OnTaskPanelFinished);
        // Clears the mechanics guard, so the first move after load can start ExecuteMechanics.
        _isMechanicsExecuting = false;
        OffersShowController.Instance.Conditions.IsUserLaunchedGame = true;
    }

    
    private void InitMechanics()
    {
        // RefreshTurtles resets turtle flags and the spawn quota; the other calls build eels,
        // crabs and octopus bosses from the per-cell grids in the level data.
        RefreshTurtles();
        InitEels();
        InitCrabs();
        InitOctopus();
    }

    
    private void InitCrabs()
    {
        // Any positive value in data.Crab is the number of lives for a crab on that cell. The fish
        // underneath is marked as carrying a crab, which CrabLogic and ReleaseCrab later clear.
        _crabs = new List<Crab>();
        for (int i = 0; i < 8; i++)
        for (int j = 0; j < 8; j++)
        {
            if (data.Crab[i, j] > 0)
            {
                AddCrab(new ItemCoords(i, j), data.Crab[i, j]);

                if (_mainField[i, j] is Fish)
                {
                    (_mainField[i, j] as Fish).SetCrabState(true);
                }
            }
        }
    }

    private void AddCrab(ItemCoords coords, int lives)
    {
        // Crabs are drawn at z -2, above the tiles. The fish under a new crab is also marked as
        // sand.
        BaseItem crab = FieldGenerator.GenerateCrab();
       
        (crab as Crab).SetLives(lives);
        var localPosition = crab.GetLocalPosition(coords);
        crab.InitAtPosition(coords, new Vector3(localPosition.x, localPosition.y, -2), FieldParent,
                ItemType.Crab, this);
        _crabs.Add(crab as Crab);
        if (_mainField[coords.I, coords.J] is Fish)
        {
            (_mainField[coords.I, coords.J] as Fish).SetSandState(true, true);
        }
    }

    private IEnumerator CrabLogic()
    {
        // WaitField first calls OnCombosDestroyed and waits for every move and destroy animation,
        // so the crabs act on a settled grid.
        yield return StartCoroutine(WaitField(0.1f));
       _itemsMoveController.Prepare();

        foreach (var crab in _crabs)
        {
            // Each crab advances its own state first; a crab with a positive IsStunned stays put
            // this turn.
            crab.Step();
            if (crab.IsStunned > 0)
            {
                continue;
            }

            // Candidate moves are the crab's offsets that stay on the board and land on a cell the
            // crab accepts; one is picked at random.
            var deltaCoords = crab.GetAllPossibleMoves();

            List<ItemCoords> possibleMoves = new List<ItemCoords>();

            foreach (var delta in deltaCoords)
            {
                var c = new ItemCoords(crab.Coords.I + delta.I, crab.Coords.J + delta.J);

                if (c.I >= 0 && c.I < 8 &&
                    c.J >= 0 && c.J < 8 && crab.CanStepOn(_mainField[c.I,c.J]))
                {
                    possibleMoves.Add(c);
                }
            }

            if (possibleMoves.Count > 0)
            {
                var move = possibleMoves[Random.Range(0, possibleMoves.Count)];

                // The crab tries to jump twice the chosen offset. From (3,3) choosing (4,3), the
                // jump target is (5,3). If that cell is accepted, the skipped cell (4,3) gets sand
                // and the crab lands on (5,3); otherwise it lands on (4,3).
                var curDeltaCoords = new ItemCoords((move.I - crab.Coords.I)*2, (move.J - crab.Coords.J)*2);
                var curCoords = new ItemCoords(crab.Coords.I+curDeltaCoords.I, crab.Coords.J+curDeltaCoords.J);

                // The double jump is clamped to the board: from (6,3) choosing (7,3), the target
                // (8,3) becomes (7,3), the same cell as the single step.
                if (curCoords.I < 0) curCoords.I = 0;
                if (curCoords.J < 0) curCoords.J = 0;
                if (curCoords.I >= 8) curCoords.I = 7;
                if (curCoords.J >= 8) curCoords.J = 7;

                if (crab.CanStepOn(_mainField[curCoords.I, curCoords.J]))
                {
                    if (_mainField[move.I, move.J] is Fish)
                    {
                        (_mainField[move.I, move.J] as Fish).SetSandState(true, true);
                    }
                    move = curCoords;
                }
                MoveInfo moveInfo = new MoveInfo(crab, move);
                if (_mainField[crab.Coords.I, crab.Coords.J] is Fish)
                {
                    (_mainField[crab.Coords.I, crab.Coords.J] as Fish).SetCrabState(false);
                }

                // The landing fish gets sand 0.25 seconds later through a separate coroutine,
                // while the crab flag moves to the new cell at once.
                StartCoroutine(SandWithDelay(_mainField[moveInfo.Position.I, moveInfo.Position.J] as Fish));

                (_mainField[moveInfo.Position.I, moveInfo.Position.J] as Fish).SetCrabState(true);
                // Coords change right away, but the sprite only moves when the batch starts below,
                // after every crab has chosen.
                crab.Coords = moveInfo.Position;
                crab.AnimateWalk();
                _itemsMoveController.AddItemToMove(moveInfo);
               
            }
        }

        // Every crab walk is run as one batch with no callback; the following WaitField waits for
        // it and refills any holes.
        _itemsMoveController.StartMove(() => { });
        yield return StartCoroutine(WaitField(0.1f));
    }

    /// <summary>
    /// with delay for comprehension
    /// </summary>
    private IEnumerator ActiniaLogic()
    {
        // Settles the field before the anemones act, like the other mechanics.
        yield return StartCoroutine(WaitField(0.1f));

        // All anemones share one candidate list: simple fish that are not echinus, not already on
        // a star, and not in oil or a conch. The stars are all created first, then each anemone's
        // particles are waited for in turn.
        var actiniaList = new List<Actinia>();
        var candidates = new List<Fish>();

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField[i, j] != null)
                {
                    if (_mainField[i, j].Type == ItemType.Actinia)
                    {
                        actiniaList.Add(_mainField[i, j] as Actinia);
                    }
                    if (IsFish(_mainField[i, j].Type))
                    {
                        var fish = _mainField[i, j] as Fish;
                        if (fish != null && !fish.IsEchinus() && !fish.IsOnStar() && !fish.IsInOil() &&
                            !fish.IsInConch() && fish.GetSuperType() == FigureType.Simple)
                        {
                            candidates.Add(fish);
                        }
                    }
                }
            }
        }
        foreach (var actinia in actiniaList)
        {
            actinia.CreateStars(candidates);
        }

        foreach (var actinia in actiniaList)
        {
            yield return StartCoroutine(actinia.WaitParticles());
        }

    }

    private IEnumerator SandWithDelay(Fish fish)
    {
        // Delay used by CrabLogic before sand appears on a landing cell.
        yield return new WaitForSeconds(0.25f);
        fish.SetSandState(true, true);
    }

    public void PushCrab(Crab crab, List<int> pushSides, bool isSecondCall = false)
    {
        // Side codes: 0 is +I, 1 is +J, 2 is -I and 3 is -J. For each side whose neighbour accepts
        // the crab, the push goes two cells when the second cell also accepts it, or one cell
        // otherwise. A side whose second cell is off the board adds nothing.
        var pushList = new List<ItemCoords>();
        
        if (pushSides.Count == 0)
        {
            Debug.Log("check this log");
        }

        foreach (var fishIdx in pushSides)
        {
            var deltaCoords = new ItemCoords(0, 0);
            switch (fishIdx)
            {
                case 0: deltaCoords.I = 1; break;
                case 1: deltaCoords.J = 1; break;
                case 2: deltaCoords.I = -1; break;
                case 3: deltaCoords.J = -1; break;
                default: break;
            }

            var target = new ItemCoords(crab.Coords.I + deltaCoords.I, crab.Coords.J + deltaCoords.J);

            if (!target.OnField())
            {
                continue;
            }

            if (crab.CanStepOn(_mainField[target.I, target.J]))
            {
                var target2 = new ItemCoords(crab.Coords.I + deltaCoords.I*2, crab.Coords.J + deltaCoords.J*2);
                if (target2.OnField())
                {
                    if (crab.CanStepOn(_mainField[target2.I, target2.J]))
                    {
                        pushList.Add(new ItemCoords(crab.Coords.I + deltaCoords.I*2, crab.Coords.J + deltaCoords.J*2));
                    }
                    else
                    {
                        pushList.Add(new ItemCoords(crab.Coords.I + deltaCoords.I, crab.Coords.J + deltaCoords.J));
                    }
                }
            }
        }

        // With no usable side, the method retries once with all four sides; isSecondCall stops a
        // second retry, so a fully blocked crab stays where it is.
        if (pushList.Count == 0)
        {
            if (!isSecondCall)
            {
                PushCrab(crab, new List<int> {0, 1, 2, 3}, true);
            }
            return;
        }


        // The push target is chosen at random. Sand goes on the midpoint cell found by integer
        // division. For a push of two from (2,3) to (2,5) that is (2,4); for a push of one to
        // (2,4) it is (2,3), the crab's own starting cell.
        var pos = pushList[Random.Range(0, pushList.Count)];

        if (_mainField[crab.Coords.I, crab.Coords.J] == null || _mainField[pos.I, pos.J] == null)
            return;

        (_mainField[crab.Coords.I, crab.Coords.J] as Fish).SetCrabState(false);

        (_mainField[(pos.I + crab.Coords.I) / 2, (pos.J + crab.Coords.J) / 2] as Fish).SetSandState(true, true);

        // After PushTo, crab.Coords is read as the new cell, which gets the crab flag and sand.
        crab.PushTo(pos);

        (_mainField[crab.Coords.I, crab.Coords.J] as Fish).SetCrabState(true);
        (_mainField[crab.Coords.I, crab.Coords.J] as Fish).SetSandState(true, true);
       
    }
    
    public Crab GetCrab(ItemCoords coords)
    {
        // Linear scan of _crabs; if several crabs share a cell the last one wins, and null means
        // no crab there.
        Crab foundCrab = null;
        foreach (var crab in _crabs)
        {
            if (crab.Coords.I == coords.I && crab.Coords.J == coords.J)
                foundCrab = crab;
        }
       
        return foundCrab;
    }

    /// <summary>
    /// Clears the crab flag on its fish and stops tracking the crab; the crab's GameObject is not
    /// destroyed here.
    /// </summary>
    public void ReleaseCrab(Crab crab)
    {
        (_mainField[crab.Coords.I, crab.Coords.J] as Fish).SetCrabState(false);
        _crabs.Remove(crab);
    }

    private void InitOctopus()
    {
        _isCanDamageOctopus = true;
        
        _bosses = new List<BaseBoss>();
        for (var i = 0; i < 8; i++)
        {
            for (var j = 0; j < 8; j++)
            {
                if (data.OctopusHP[i, j] > 0)
                {
                    var locust = FieldGenerator.GenerateLilyBoss();
                    locust.Init(new ItemCoords(i, j), FieldParent, ItemType.Octopus, this);
                    locust.SetMaxHP(data.OctopusHP[i, j]);
                    _bosses.Add(locust);
                    _mainField[i, j].SetOctopus(true);
                    _mainField[i + 1, j].SetOctopus(true);
                    _mainField[i, j + 1].SetOctopus(true);
                    _mainField[i + 1, j + 1].SetOctopus(true);
                }
            }
        }
        // The bomb toss pool is only needed when bosses exist, but it is always created so
        // OctopusLogic can index it.
        InitBombTossPool();
    }

    public void DamageOctopus(ItemCoords c)
    {
        // Only one hit counts per 0.1 seconds, so several tiles of one combo cannot damage the
        // boss more than once. A boss at zero lives frees its four cells, is reported to the task,
        // and is removed and destroyed.
        if (_isCanDamageOctopus)
        {
            _isCanDamageOctopus = false;
           
            StartCoroutine(OctopusDamageCooldown());

            var boss = FindOctopus(c);

            if (boss != null)
            {
                boss.DamageBoss();
                if (boss.CurLives == 0)
                {
                    //удалить каждого!
                    var pos = boss.Coords;
                    _mainField[pos.I, pos.J].SetOctopus(false);
                    _mainField[pos.I + 1, pos.J].SetOctopus(false);
                    _mainField[pos.I, pos.J + 1].SetOctopus(false);
                    _mainField[pos.I + 1, pos.J + 1].SetOctopus(false);
                    
                    TaskController.ReportBossDestoyed(boss);
                    _bosses.Remove(boss);
                    Destroy(boss.gameObject);
                }
            }
            else
            {
                Debug.Log("[Critical Error]: Dont found Octopus");
            }
        }
    }

    private void InitBombTossPool()
    {
        // Two inactive tosses are pre-created; OctopusLogic picks them by BombTossCounter, so at
        // most two may be in flight.
        _bombTossPool = new List<BombToss>(4);
        for (int i = 0; i < 2; i++)
        {
            var toss = FieldGenerator.GenerateBombToss();
            _bombTossPool.Add(toss);
            toss.gameObject.SetActive(false);
        }
    }

    private BaseBoss FindOctopus(ItemCoords c)
    {
        // Matches c against all four cells of each boss's 2×2 block; null when no boss covers it.
        foreach (var boss in _bosses)
        {
            var pos = boss.Coords;
            if (c.I == pos.I && c.J == pos.J)
            {
                return boss;
            }
            if (c.I == pos.I + 1 && c.J == pos.J)
            {
                return boss;
            }
            if (c.I == pos.I && c.J == pos.J + 1)
            {
                return boss;
            }
            if (c.I == pos.I + 1 && c.J == pos.J + 1)
            {
                return boss;
            }
        }
        return null;
    }

    /// <summary>
    /// Damaging only one time during 0.1 seconds
    /// IE User can't kill more than one fish per turn
    /// </summary>
    private IEnumerator OctopusDamageCooldown()
    {
        yield return new WaitForSeconds(0.1f);
        _isCanDamageOctopus = true;
    }

    private IEnumerator OctopusLogic()
    {
        // Set when any toss is launched; only then does the coroutine wait for the tosses to land.
        bool mechanicUsed = false;
        if (_isMechanicDebug)
        {
            Debug.Log("[Mechanic]: Octopus Logic");
        }
        foreach (var btGenerator in data.BombTossGenerators)
        {
            if (_isMechanicDebug)
            {
                Debug.Log("[Mechanic]: generator logic");
            }
            // A random simple non-echinus fish is picked as the target before the octopus check;
            // with no such fish nothing is thrown.
            var fish = GetRandomFreeFish();

            var pPos = btGenerator.GetPos();
            var octopus = FindOctopus(pPos);
            if (octopus == null)
            {
                continue;
            }

            // The generator decides from the echinus count on the field and the moves so far. A
            // toss is thrown from the boss position with a fixed (80, -40) offset and aimed at the
            // fish with a randomized type and its move count.
            if (fish != null && btGenerator.CanGenerate(GetBombsOnField(), TaskController.GetAmountMoves()))
            {
                octopus.PlayTossAnimation();

                yield return new WaitForSeconds(0.3f);

                // The pool holds two tosses, so this indexing relies on no more than two
                // generators firing before the counter returns to zero.
                var bToss = _bombTossPool[BombTossCounter];
                var pos = bToss.GetLocalPosition(pPos);
                bToss.InitAtPosition(pPos, new Vector3(pos.x, pos.y, -1), FieldParent, ItemType.BombToss, this);
                bToss.transform.localPosition += new Vector3(80, -40, 0);
                bToss.target = fish;

                var type = btGenerator.GetRandomizedType();

                bToss.SetTarget(fish, btGenerator.getMoves(type), type);

                BombTossCounter++;
                mechanicUsed = true;
            }
        }

        //ожидание пока долетят и только потом переход к остальным механикам
        if (mechanicUsed)
        {
            // Polled every frame until all tosses have landed, so the later mechanics see their
            // result.
            while (BombTossCounter > 0)
            {
                yield return null;
            }
        }

    }
    /// <summary>
    /// return null if there are no free fishes
    /// </summary>
    /// <returns></returns>
    private Fish GetRandomFreeFish()
    {
        // Candidates are simple fish that are not echinus; the pick is uniform over all of them.
        var list = new List<Fish>();
        for (var i = 0; i < 8; i++)
        {
            for (var j = 0; j < 8; j++)
            {
                if (_mainField[i, j] is Fish && (_mainField[i, j] as Fish).IsSimple() &&
                    !(_mainField[i, j] as Fish).IsEchinus())
                {
                    list.Add(_mainField[i, j] as Fish);
                }
            }
        }
        if (list.Count > 0)
        {
            return list[Random.Range(0, list.Count)];
        }
        return null;
    }

    public int GetBombsOnField()
    {
        // Counts echinus fish that are not inside a conch; OctopusLogic passes the count to the
        // generators' CanGenerate.
        int count = 0;
        for (var i = 0; i < 8; i++)
        {
            for (var j = 0; j < 8; j++)
            {
                var f = _mainField[i, j] as Fish;
                if (f != null && f.IsEchinus() && !f.IsInConch())
                {
                    count++;
                }
            }
        }
        return count;
    }

    private IEnumerator EelLogic()
    {
        // Settles the field before eels move.
        yield return StartCoroutine(WaitField(0.1f));

        List<Eel> movingEels = new List<Eel>();

        foreach (var eel in _eels)
        {
            // An eel moves unless the fish under it blocks it. An eel leaving a nest makes that
            // nest skip its next turn.
            if (!(_mainField[eel.Coords.I, eel.Coords.J] is Fish && Eel.IsBlockedBy(_mainField[eel.Coords.I, eel.Coords.J] as Fish)))
            {
                if (_mainField[eel.Coords.I, eel.Coords.J] is EelNest)
                {
                    (_mainField[eel.Coords.I, eel.Coords.J] as EelNest).SkipNextTurn();
                }

                var deltaCoords = eel.GetAllPossibleMoves();

                List<ItemCoords> possibleMoves = new List<ItemCoords>();

                foreach (var delta in deltaCoords)
                {
                    var c = new ItemCoords(eel.Coords.I + delta.I, eel.Coords.J + delta.J);

                    if (c.I >= 0 && c.I < 8 &&
                        c.J >= 0 && c.J < 8 && eel.CanStepOn(_mainField[c.I, c.J]))
                    {
                        possibleMoves.Add(c);
                    }
                }

                // The eel flag moves from the old fish to a random accepted neighbour, then the
                // jump animation starts. Coords change before the animation ends.
                if (possibleMoves.Count > 0)
                {
                    if (_mainField[eel.Coords.I, eel.Coords.J] is Fish)
                    {
                        (_mainField[eel.Coords.I, eel.Coords.J] as Fish).SetEelState(false);
                    }
                    var targetCoords = possibleMoves[Random.Range(0, possibleMoves.Count)];

                    (_mainField[targetCoords.I, targetCoords.J] as Fish).SetEelState(true);

                    eel.Coords = targetCoords;

                    eel.AnimateJump();

                    movingEels.Add(eel);
                }
            }
        }

        // Moving eels are waited for one after another, then the field is settled again.
        foreach (var eel in movingEels)
        {
            if (_isMechanicDebug)
            {
                Debug.Log("[Mechaincs] : wait eel: " + eel.Coords);
            }
            yield return StartCoroutine(eel.WaitAnimation());
        }

        yield return StartCoroutine(WaitField(0.1f));
    }

    public Eel GetEel(ItemCoords coords)
    {
        // Last match wins; null when no eel is on the cell.
        Eel foundEel = null;
        foreach (var eel in _eels)
        {
            if (eel.Coords.I == coords.I && eel.Coords.J == coords.J)
                foundEel = eel;
        }

        return foundEel;
    }

    public Eel AddEel(ItemCoords coords, int level = 1)
    {
        // A cell holds at most one eel; asking for an occupied cell returns null and creates
        // nothing. A new eel is drawn at z -2 and marks the fish under it.
        if (GetEel(coords) == null)
        {
            Eel locust = FieldGenerator.GenerateEel();
            locust.EelLevel = level;
            var localPosition = locust.GetLocalPosition(coords);
            locust.InitAtPosition(coords, new Vector3(localPosition.x, localPosition.y, -2), FieldParent,
                ItemType.Eel, this);
            _eels.Add(locust);
            if (_mainField[coords.I, coords.J] is Fish)
            {
                (_mainField[coords.I, coords.J] as Fish).SetEelState(true);
            }
            return locust;
        }
        return null;
    }

    public void DestroyEel(Eel locust)
    {
        (_mainField[locust.Coords.I, locust.Coords.J] as Fish).SetEelState(false);
        _eels.Remove(locust);
        Destroy(locust.gameObject);
    }

    private void InitEels()
    {
        // Any positive value in data.Eel is the level of an eel starting on that cell.
        _eels = new List<Eel>();
        for (int i = 0; i < 8; i++)
        for (int j = 0; j < 8; j++)
        {
            if (data.Eel[i, j] > 0)
            {
                AddEel(new ItemCoords(i, j), data.Eel[i, j]);
            }
        }
    }

    private IEnumerator EelNestLogic()
    {
        // Every nest steps once; those whose NestStep reports a new eel are kept, and their
        // animations are waited for one after another.
        List<EelNest> activeNests = new List<EelNest>();
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField[i, j] is EelNest)
                {
                    var candidate = _mainField[i, j] as EelNest;
                    bool isEelGenerated = candidate.NestStep();

                    if (isEelGenerated)
                    {
                        activeNests.Add(candidate);
                    }
                }
            }
        }

        if (_isMechanicDebug)
        {
            Debug.Log("[Mechainc]: wait nest animation");
        }
        foreach (var nest in activeNests)
        {
            yield return StartCoroutine(nest.WaitAnimation());
        }

        if (_isMechanicDebug)
        {
            Debug.Log("[Mechainc]: end wait nest animation");
        }
        yield break;
    }
    
    private IEnumerator WaitAndLoadNext()
    {
        // Moves to the next level and reloads the current scene. At level 39 the next index would
        // be 40, so the season goes up by one and the level resets to 0.
        var ac = AppController.GetInstance();
        Debug.Log(string.Format("season: {0}, level: {1}", ac.currentSeason, ac.currentLevel));
        yield return null;
        if (ac.currentLevel + 1 >= 40)
        {
            ac.currentSeason++;
            ac.currentLevel = 0;
        }
        else
        {
            ac.currentLevel++;
        }
        Application.LoadLevel(Application.loadedLevel);
    }

    private void SendStartLevelAnalytics(LevelFieldData data)
    {
        // A first play sends "new game". A replay sends "replay game" with a label for the replay
        // reason and the attempt count, and value2 is 1 once the level has been passed.
        var ac = AppController.GetInstance();
        var ae = new AnalyticsEvent();
        ae.screen = "level";

        if (!UserDataHolder.IsLevelPlayedBefore(ac.currentSeason, ac.currentLevel, ac.currentLevelVersion))
        {
            ae.event_name = "new game";
            ae.event_category = "start game";
            ae.event_count = 1;
            ae.event_id = "2.4";
        }
        else
        {
            ae.event_name = "replay game";
            ae.event_category = "start game";
            ae.event_id = "2.5";

            switch (ac.AnalyticsSender.FReplayReason)
            {
                case FieldReplayReason.FromMap:
                    ae.event_label = "replay from map";
                    break;
                case FieldReplayReason.MovesEnd:
                    ae.event_label = "replay after moves end";
                    break;
                case FieldReplayReason.TimeEnd:
                    ae.event_label = "replay after time out";
                    break;
            }
            ae.event_count = UserDataHolder.GetLevelAttempt(ac.currentSeason, ac.currentLevel, ac.currentLevelVersion);
            ae.value2 = UserDataHolder.IsLevelPassed(ac.currentSeason, ac.currentLevel, ac.currentLevelVersion) ? 1 : 0;
        }

        //set moves/timer amount according to level type
        if (ac.currentLevelVersion == LevelType.Time)
        {
            ae.value4 = data.Task.Terms.Time;
        }
        else
        {
            ae.value4 = data.Task.Terms.Moves;
        }

        //set amount of terms tasks
        int amount = TaskController.GetTermTaskNumber(0);
        amount += 10000 * TaskController.GetTermTaskNumber(1);
        amount += 1000000 * TaskController.GetTermTaskNumber(2);

        ae.value6 = amount;
        // value5 is the season counted from 1. The pending quest label becomes the screen field
        // and is then cleared, so it is sent with only one start event.
        ae.value5 = AppController.GetInstance().currentSeason + 1;
        ae.screen = AnalyticsSender.LevelStartQuestLabel;
        AnalyticsSender.LevelStartQuestLabel = String.Empty;
        ac.AnalyticsSender.SendEvent(ae);
    }

    private float GetCleanZoomFactor(LevelFieldData data, int season, int level, LevelType version, SpecialSeasonMode mode)
    {
        // Only levels 0 to 4 of season 0, outside bonus levels and special modes, zoom by board
        // size. Six columns give 640/480 × 0.96 = 1.28, clamped to 1.25. Seven give about 1.097;
        // eight give the default 0.96.
        var result = DEFAULT_CAMERA_FACTOR;

        if (season == 0 && level < 5 && version != LevelType.Bonus && mode == SpecialSeasonMode.None)
        {
            var maxItems = Mathf.Max(data.Columns, data.Rows);
            var currentCameraFactor = (640f/(maxItems*80));
            var clampedFactor = Mathf.Clamp(currentCameraFactor*DEFAULT_CAMERA_FACTOR, DEFAULT_CAMERA_FACTOR, MAX_CAMERA_FACTOR);
            result = clampedFactor;
        }
        return result;
    }

    private float GetAspectFactor()
    {
        // A height-to-width ratio of 1.5 or more leaves the zoom unchanged; a ratio of 1.333 gives
        // 0.889.
        float aspect = ((float)Screen.height) / ((float)Screen.width); //порядок важен, что бы высота всегда была больше ширины

        if (aspect < 1.5f)
        {
            return (aspect / 1.5f);// это фактор который нужно прибавить к сетке, если не умещается поле
        }
        return 1;
    }

    private void OnEnable()
    {
        // The win event is subscribed here and removed in OnDisable, so a disabled controller
        // never reacts to it; OnDisable also clears the loaded sounds.
        TaskController.OnLevelWin += OnWinLevel;
    }
    private void OnDisable()
    {
        TaskController.OnLevelWin -= OnWinLevel;

        SoundManager.Clear();
    }
    
    private void OnWinLevel()
    {
        // Only switches on win mode; the super fish are set off at the next OnItemsGenerated.
        _isWinMode = true;
    }
    private IEnumerator HintOrMixWithDelay(float time)
    {
        yield return new WaitForSeconds(time);
        HintOrMix();
    }


    private void OnFieldMixed()
    {
        // Handles the result of a shuffle. If it made lines, they are cleared. If it made no lines
        // and no move exists, it shuffles again until a move exists. Otherwise it goes on to the
        // usual refill and mechanics through OnCombosDestroyed.
        var comboItems = CalculateField();

        if (comboItems.IsHasCombos())
        {
            CollectBottomItems();
            DestoyCombos(comboItems, OnCombosDestroyed);
        }
        else if (!CheckPossibleMoves())
        {
            MixField(OnFieldMixed);
        }
        else
        {
            OnCombosDestroyed();
        }
    }

    /// <summary>
    /// Mixes field items and animates this
    /// </summary>
    private void MixField(Action onFieldMixed)
    {
        // Only cells that CheckCanMove allows and that hold a fish colour or a RunFish are
        // shuffled; locked fish, turtles and blockers stay put.
        _itemsMoveController.Prepare();
        var items = new List<MovingItem>();
        var coords = new List<ItemCoords>();
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (CheckCanMove(i, j))
                {
                    if (IsFish(_mainField[i, j].Type) || _mainField[i, j].Type == ItemType.RunFish)
                    {
                        items.Add(_mainField[i, j] as MovingItem);
                        coords.Add(_mainField[i, j].Coords);
                    }
                }
            }
        }

        //shuffle coords
        for (int i = 0; i < coords.Count; i++)
        {
            // Swaps each target coordinate with a random one. The item and coordinate lists have
            // the same length, so every item gets exactly one target.
            var rnd = Random.Range(0, items.Count);
            ItemCoords tmp = coords[i];
            coords[i] = coords[rnd];
            coords[rnd] = tmp;
        }

        // Each step swaps the grid cells and Coords of the item's current cell and its target
        // cell. Since every step is a swap, the grid keeps the same set of items and only their
        // order changes.
        for (int i = 0; i < items.Count; i++)
        {
            var moveInfo = new MoveInfo(items[i], coords[i]);
            _itemsMoveController.AddItemToMove(moveInfo);

            var backupCoords = items[i].Coords;
            var backupItem = _mainField[backupCoords.I, backupCoords.J];

            _mainField[backupCoords.I, backupCoords.J].Coords = _mainField[coords[i].I, coords[i].J].Coords;
            _mainField[coords[i].I, coords[i].J].Coords = backupCoords;

            _mainField[backupCoords.I, backupCoords.J] = _mainField[coords[i].I, coords[i].J];
            _mainField[coords[i].I, coords[i].J] = backupItem;
        }
        _itemsMoveController.StartMove(onFieldMixed);
    }

    /// <summary>
    /// Mixes field items and animates this
    /// </summary>
    public void UseTornado(Action callback)
    {
        // Mechanics skip their turn after a bonus. When the tornado finishes, the caller's
        // callback runs and the shuffled board is resolved by OnFieldMixed; the end of the shuffle
        // animation is reported to the tornado.
        IsBonusUsed = true;

        StopHint();
        SoundManager.PlaySound(SoundType.Tornado);
        Tornado.Activate(() => { callback(); OnFieldMixed();});

        MixField(() => { Tornado.ReportFieldMixed();});
        

    }
    private void OnTornadoUseEnds()
    {
        // Runs the same resolution as a finished shuffle.
        OnFieldMixed();
    }

    /// <summary>
    /// Called by hammer
    /// Sets Single Item Selection mode; when item is selected, action will be called;
    /// </summary>
    /// <param name="callback"></param>
    public void PrepareSelectionMode(Action<BaseItem> callback)
    {
        // A pending swap selection is dropped, so the next tap goes to the callback.
        if (_selectedItem != null)
        {
            _selectedItem.EnableSelectionIndicator(false);
            _selectedItem = null;
        }
        _isSelectionMode = true;
        _selectionModeCallback = callback;
    }

    public void EndSelectionMode()
    {
        _isSelectionMode = false;
        // A null argument tells the callback that selection ended without a target.
        if (_selectionModeCallback != null)
        {
            _selectionModeCallback(null);
        }
    }

    /// <summary>
    /// Uses by Dolphin bonus; 
    /// Find all items that should be damaged;
    /// Prepares destroy sequence;
    /// Returns list of items that shouid be damaged after dolphin collision;
    /// </summary>
    public List<BaseItem> UseDolphin(ItemCoords coords, Dolphin dolphin)
    {
        // Marks bonus use and stops the hint. TilesDestroyer gathers the affected items and
        // prepares a sequence ending in the dolphin's callback. The items are then damaged one at
        // a time through ReportDolphinCollides, and ReportDolphinFinished ends it.
        IsBonusUsed = true;
        StopHint();
        var items = new List<BaseItem>();
        _tilesDestroyer.GetVerticalAndRun(coords, items, false);
        _tilesDestroyer.PrepareDestroySequence(items, dolphin.OnTilesDestroyed);
        return items;
    }

    public void ReportDolphinCollides(BaseItem item)
    {
        _tilesDestroyer.DamageItemInSequence(item);
    }

    public void ReportDolphinFinished()
    {
        // The refill cascade is started before the damage sequence is closed.
        OnCombosDestroyed();
        _tilesDestroyer.EndDamageSequence();
    }

    public void PrepareHoop(BaseItem item, Hoop hoop)
    {
        // Prepares a one-cell destroy sequence around the item; UseHoop later damages the whole
        // sequence and EndHoop closes it.
        StopHint();
        var items = new List<BaseItem>();
        _tilesDestroyer.GetSingleAndRun(item.Coords, items);
        _tilesDestroyer.PrepareDestroySequence(items, hoop.OnTileDestroyed);
    }

    public void UseHoop(BaseItem item)
    {
        IsBonusUsed = true;
        // A crab on the target fish is stunned instead of removed; the hoop then damages
        // everything prepared in PrepareHoop.
        if (item is Fish && (item as Fish).IsOnCrab())
        {
            Crab crab = GetCrab(item.Coords);
            if (crab != null)
            {
                crab.Stun();
            }
        }
        _tilesDestroyer.DamageAllItemsInSequence();
    }

    public void EndHoop()
    {
        // Same closing order as the dolphin: refill first, then end the damage sequence.
        OnCombosDestroyed();
        _tilesDestroyer.EndDamageSequence();
    }

    private void Update()
    {
        // The hint waits HINT_TIME seconds of unlocked time and plays once; while input is locked
        // the timer stops at its limit and the hint waits for the lock to clear.
        if(_isHintStarted && !_isHintShowed)
        {
            if (_hintTimer < HINT_TIME)
            {
                _hintTimer += Time.deltaTime;
            }
            else
            {
                if (!GetInputLockedState())
                {
                    for (int i = 0; i < _hintingItems.Count; i++)
                    {
                        (_hintingItems[i] as SelectableItem).StartJumpAnim();
                    }
                    _isHintShowed = true;
                }
            }
        }

        // Every three seconds, if input is not locked, echinus fish not already animating are
        // grouped by colour type and one random group plays its animation together.
        if (_echinusAnimationTimer < 3)
        {
            _echinusAnimationTimer += Time.deltaTime;
        }
        else
        {
            _echinusAnimationTimer = 0;

            if (!GetInputLockedState())
            {
                Dictionary<ItemType,List<Fish>> echinus = new Dictionary<ItemType, List<Fish>>();
                
                for (int i = 0; i < 8; i++)
                {
                    for (int j = 0; j < 8; j++)
                    {
                        if (_mainField[i, j] != null)
                        {
                            if (IsFish(_mainField[i, j].Type))
                            {
                                var fish = (_mainField[i, j] as Fish);
                                if (fish.IsEchinus() && !fish.IsEchinusAnimated())
                                {
                                    if (!echinus.ContainsKey(fish.Type))
                                    {
                                        echinus.Add(fish.Type, new List<Fish>());
                                    }
                                    echinus[fish.Type].Add(fish);
                                }
                            }
                        }
                    }
                }
                if (echinus.Count > 0)
                {
                    var keys = new List<ItemType>(echinus.Keys);
                    var randomKey = Random.Range(0, keys.Count);

                    foreach (var f in echinus[keys[randomKey]])
                    {
                        f.AnimateEchinus(0.5f, 0.1f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Generates field and returns generated config
    /// </summary>
    private LevelFieldData GenerateField()
    {
        // Both grids are newly allocated on each call, and FieldGenerator fills them.
        _mainField = new BaseItem[8, 8];
        _backField = new BaseItem[8, 8];

        var data = FieldGenerator.GenerateField(_mainField, _backField);
        return data;
    }

    public bool OnItemSelect(SelectableItem item)
    {
        if (_isSelectionMode)
        {
            // In selection mode only fish, RunFish and turtles are accepted; any other tap cancels
            // through EndSelectionMode. Either way the tap never starts a swap.
            if (IsFish(item.Type) || item.Type == ItemType.RunFish || item.Type == ItemType.Turtle)
            {
                _selectionModeCallback(item);
                _isSelectionMode = false;
            }
            else
            {
                EndSelectionMode();
            }
            return false;
        }

        // Returns true only when the tap becomes the first selection. A second tap always clears
        // the selection, and Swap itself rejects pairs that are not adjacent.
        if (_selectedItem == null)
        {
            _selectedItem = item;
            SoundManager.PlaySound(SoundType.Click);
            return true;
        }
        
        Swap(_selectedItem, item, OnSwapEnded);
        _selectedItem = null;
        return false;
    }

    public bool OnAnotherItemSelect(BaseItem item)
    {
        // In selection mode non-selectable items are accepted only if they are anemones; otherwise
        // selection is cancelled. Outside selection mode such taps are ignored.
        if (_isSelectionMode)
        {
            if (item.Type == ItemType.Actinia)
            {
                _selectionModeCallback(item);
                _isSelectionMode = false;
            }
            else
            {
                EndSelectionMode();
            }
            return false;
        }
        return false;
    }

    public void OnSelectableItemMouseEnter(SelectableItem item)
    {
        // Dragging from the selected item onto another one attempts the swap without a second tap.
        if (_selectedItem != item && _selectedItem != null)
        {     
            Swap(_selectedItem, item, OnSwapEnded);
            _selectedItem = null;
        }
    }

    private void Swap(SelectableItem item1, SelectableItem item2, Action OnSwapFinished)
    {
        // Only neighbours one step apart on the same row or column may swap. (2,3) with (2,4)
        // passes; (2,3) with (3,4) or with itself is rejected.
        bool isAvailableForSwap = false;

        if (item1.Coords.I == item2.Coords.I)
        {
            if (Mathf.Abs(item1.Coords.J - item2.Coords.J) == 1)
            {
                isAvailableForSwap = true;
            }
        }
        else if (item1.Coords.J == item2.Coords.J)
        {
            if (Mathf.Abs(item1.Coords.I - item2.Coords.I) == 1)
            {
                isAvailableForSwap = true;
            }
        }

        if (isAvailableForSwap)
        {
            SoundManager.PlaySound(SoundType.Swap);
            StopHint();
            _itemsMoveController.Prepare();

            // Move targets are read before the swap: each item goes to the other's old cell.
            _itemsMoveController.AddItemToMove(new MoveInfo(item1, item2.Coords));
            _itemsMoveController.AddItemToMove(new MoveInfo(item2, item1.Coords));
            _firstSwapItem = item1;
            _secondSwapItem = item2;

            // The grid is swapped while Coords still hold the old positions; Coords are swapped
            // only afterwards. Reversing the two steps would write both items into the wrong
            // cells.
            var backup = item1;
            _mainField[item1.Coords.I, item1.Coords.J] = _mainField[item2.Coords.I, item2.Coords.J];
            _mainField[item2.Coords.I, item2.Coords.J] = backup;

            var coords = item1.Coords;
            item1.Coords = item2.Coords;
            item2.Coords = coords;

            _itemsMoveController.StartMove(OnSwapFinished);
        }
        // The first item's selection indicator is turned off whether or not the swap happened.
        item1.EnableSelectionIndicator(false);
    }

    private void OnSwapEnded()
    {
        TutorialsContoller.ReportSwapEnded();
       
        ComboInfoContainer comboItems = new ComboInfoContainer();
        var isFirstSuperLong = false;
        var isSecondSuperLong = false;

        var isFirstLongVertical = false;
        var isFirstLongHorizontal = false;
        var isSecondLongVertical = false;
        var isSecondLongHorizontal = false;

        var isFirstCross = false;
        var isSecondCross = false;

        // Each swapped item is read as a super fish only if it is a Fish.
        if (_firstSwapItem as Fish != null)
        {
            isFirstSuperLong = IsSuperLong(_firstSwapItem as Fish);
            isFirstLongHorizontal = IsLongHorizontal(_firstSwapItem as Fish);
            isFirstLongVertical = IsLongVertical(_firstSwapItem as Fish);
            isFirstCross = IsCross(_firstSwapItem as Fish);
        }

        if (_secondSwapItem as Fish != null)
        {
            isSecondSuperLong = IsSuperLong(_secondSwapItem as Fish);
            isSecondLongHorizontal = IsLongHorizontal(_secondSwapItem as Fish);
            isSecondLongVertical = IsLongVertical(_secondSwapItem as Fish);
            isSecondCross = IsCross(_secondSwapItem as Fish);
        }

        // Priority order: two super-long fish, then one super-long fish, then two long fish, then
        // two crosses, then a cross with a long fish, then a plain scan for lines. Two super-long
        // fish clear two random colours, chosen to differ whenever more than one colour is
        // available.
        if (isFirstSuperLong && isSecondSuperLong)
        {
            var itemType = GetAvaliableRandomItem(ItemType.Hole);

            var itemType2 = GetAvaliableRandomItem(itemType);
            Debug.Log(itemType + " " + itemType2);
            comboItems = GetDoubleColorItems(_firstSwapItem, _secondSwapItem, itemType, itemType2);
        }
        else if (isFirstSuperLong)
        {
            // A super-long fish swapped with a collectable bottom item does nothing, and the pair
            // is swapped back below.
            if (!IsBottomItem(_secondSwapItem.Type))
            {
                comboItems = GetSameColorsItems(_secondSwapItem, _firstSwapItem, true);
            }
        }
        else if (isSecondSuperLong)
        {
            if (!IsBottomItem(_firstSwapItem.Type))
            {
                comboItems = GetSameColorsItems(_firstSwapItem, _secondSwapItem, true);
            }
        }
        else
        {
            if ((isFirstLongVertical || isFirstLongHorizontal) && (isSecondLongVertical || isSecondLongHorizontal))
            {
                comboItems = GetDoubleCrosses(_firstSwapItem as Fish, _secondSwapItem as Fish);
                Debug.Log("2 long");
            }
            else if (isFirstCross && isSecondCross)
            {
                Debug.Log("2 cross");
                comboItems = GetEightStar(_firstSwapItem as Fish, _secondSwapItem as Fish);
            }
            else if (isFirstCross && isSecondLongHorizontal)
            {
                Debug.Log("+ -");
                comboItems = GetSixStarHorizontal(_firstSwapItem as Fish, _secondSwapItem as Fish);
            }
            else if (isFirstCross && isSecondLongVertical)
                            {
                                Debug.Log("+ |");
                                comboItems = GetSixStarVertical(_firstSwapItem as Fish, _secondSwapItem as Fish);
                            }
            else if (isSecondCross && isFirstLongHorizontal)
            {
                Debug.Log("- +");
                comboItems = GetSixStarHorizontal(_firstSwapItem as Fish, _secondSwapItem as Fish);
            }
            else if (isSecondCross && isFirstLongVertical)
            {
                Debug.Log("| +");
                comboItems = GetSixStarVertical(_firstSwapItem as Fish, _secondSwapItem as Fish);
            }
            else
            {
                comboItems = CalculateField();
            }
        }
        // A turn with a combo resets the per-turn oil and seaweed flags, marks the next mechanics
        // pass as the first, and reports the step start. A swap without a combo is reversed, and
        // the reverse swap restarts the hint timer.
        if (comboItems.IsHasCombos())
        {
            CollectBottomItems();
            _isOilDamagedInThisTurn = false;
            _isSeaweedDamagedInThisTurn = false;
            _isFirstMechanicsIteration = true;
            TaskController.ReportStepStarted();

            DestoyCombos(comboItems, OnCombosDestroyed);
        }
        else
        {
            Swap(_firstSwapItem, _secondSwapItem, OnReswapEnded);
        }
    }

    private void OnReswapEnded()
    {
        StartHint();
    }

    private void DestoyCombos(ComboInfoContainer comboItems, Action onCombosDestroyed)
    {
        // A colour burst plays its own sound; any other combo with items counted by NoBootsLength
        // plays the combo sound.
        if (comboItems.NoBootsLength() > 0)
        {
            if (comboItems.SameColor.Count > 0)
            {
                SoundManager.PlaySound(SoundType.Buttterfly);
            }
            else
            {
                SoundManager.PlayComboSound();
            }
        }
        DestroyedThisCombo = comboItems.GetAllItemsInComboCoords(DestroyedThisComboCrossAndLong);
        _tilesDestroyer.StartDestroyAnimation(comboItems, onCombosDestroyed);
    }

    private void OnCombosDestroyed()
    {
        // Every destroy ends here: gravity and refill, then OnItemsGenerated checks for new lines.
        MoveButtom(OnItemsGenerated);
    }

    /// <summary>
    /// Used to move items buttom and
    /// to generate new items
    /// Uses IItemsMoveController for items move control
    /// </summary>
    private void MoveButtom(Action itemsMoved)
    {
        #region moveItems

        _itemsMoveController.Prepare();

        // Rows are scanned from the bottom, column by column. Each movable item falls to the
        // lowest empty cell in its column. The scan does not stop at occupied cells, so any hole
        // left below a fixed item is filled past it.
        for (int i = 7; i >= 0; i--)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField[j, i] != null && CheckCanMove(j,i)) //its item
                {
                    int backUp = i;
                    for (int k = i; k < 8; k++)
                    {
                        if (_mainField[j, k] == null)
                        {
                            backUp = k;
                        }
                    }
                    if (backUp != i)
                    {
                        var tmpInfo = new ItemCoords(j, backUp);
                        var moveInfo = new MoveInfo(_mainField[j, i] as MovingItem, tmpInfo);
                        _itemsMoveController.AddItemToMove(moveInfo);

                        _mainField[j, i].Coords = new ItemCoords(j, backUp);
                        _mainField[j, backUp] = _mainField[j, i];
                        _mainField[j, i] = null;
                    }
                }
            }
        }
        #endregion

        // height holds the lowest empty row in each column after gravity. A new item starts at
        // local y (height + 1 − j) × 80, so with rows 0 to 2 empty they start at 240, 160 and 80,
        // stacked in order.
        int[] height = new int[8];
        bool[,] newItems = new bool[8, 8];
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField[i, j] == null)
                {
                    height[i] = j;
                    newItems[i, j] = true;
                }
            }
        }
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (newItems[i, j])
                {

                    var item = PoolController.GetFreeItem();
                   
                    var coords = new ItemCoords(i, j);
                    // New tiles come from the pool with a random type from the generator and fall
                    // in the same batch as the items moved above.
                    item.InitAtPosition(coords, new Vector3(item.GetLocalPosition(coords).x, (height[i] + 1 - j) * 80, 0),
                        FieldParent, FieldGenerator.GetRandomizedItem(), this);
                    _mainField[i, j] = item;
                    _itemsMoveController.AddItemToMove(new MoveInfo(item as MovingItem, coords));
                }
            }
        }
        _itemsMoveController.StartMove(itemsMoved);
    }

    private void OnItemsGenerated()
    {
        SoundManager.PlaySound(SoundType.MouseOver);
        // Bottom items are collected after every refill. New lines continue the cascade; otherwise
        // the turn moves on to mechanics. In win mode any super fish are set off first.
        var comboItems = CalculateField();

        CollectBottomItems();

        if (comboItems.IsHasCombos())
        {
            DestoyCombos(comboItems, OnCombosDestroyed);
        }
        else
        {
            if (!_isWinMode)
            {
                StartCoroutine(ExecuteMechanics());
            }
            else
            {
                comboItems = GetSuperItems();
                if (comboItems.IsHasCombos())
                {
                    DestoyCombos(comboItems, OnCombosDestroyed);
                }
                else
                {
                    StartCoroutine(ExecuteMechanics());
                }
            }
        }
    }

    public void RefreshTurtles()
    {
        // Turtles are made ready to sink again and blocked from swapping; the quota is the
        // configured maximum minus the turtles already on the field, so it can be zero or
        // negative.
        for (int j = 7; j >= 0; j--)
        {
            for (int i = 0; i < 8; i++)
            {
                if (_mainField[i, j] != null && _mainField[i, j] is Turtle)
                {
                    var turtle = _mainField[i, j] as Turtle;
                    turtle.WasUpdate = false;
                    turtle.CanMove = false;
                }
            }
        }

        _turtlesToGenerateCount = _turtlesMaxOnField - GetTileCount(ItemType.Turtle);
    }

    private IEnumerator ExecuteMechanics()
    {
        // A second call while one is running returns at once; WaitField cascades reach this point
        // repeatedly.
        if (_isMechanicsExecuting)
        {
            if (_isMechanicDebug)
            {
                Debug.Log("[Mechanic]: OnStepFinished break (Already started)");
            }
            yield break;
        }
        _isMechanicsExecuting = true;

        
        // Turtles only sink on the first pass of a player turn. Anemones run on every pass, and
        // all other creatures also run only on the first pass.
        if (_isFirstMechanicsIteration && !IsBonusUsed)
        {
            yield return StartCoroutine(TurtleLogic());
        }

        yield return StartCoroutine(ActiniaLogic());

        if (_isFirstMechanicsIteration && !IsBonusUsed)
        {
            _isFirstMechanicsIteration = false;

            yield return StartCoroutine(EelLogic());
            yield return StartCoroutine(EelNestLogic());
            yield return StartCoroutine(EchinusLogic());
            yield return StartCoroutine(OctopusLogic());
            yield return StartCoroutine(CrabLogic());

            // Oil, seaweed and the turtle refresh are synchronous and come after all creature
            // animations.
            CreateOil();
            CreateSeaweed();
            RefreshTurtles();


            if (_isMechanicDebug)
            {
                Debug.Log("[Mechanic]: Mechanics finished");
            }
        }
        // The flag is cleared before reporting, so the next turn starts clean while the task still
        // learns whether this step used a bonus.
        var isBonusUsedCached = IsBonusUsed;
        IsBonusUsed = false;

        _isMechanicsExecuting = false;

        if (!TutorialsContoller.GetTutorialState())
        {
            TutorialsContoller.ReportStepFinished();
        }

        // The step is reported as finished only when HintOrMix did not start a shuffle; a shuffle
        // resolves first and reaches this point again through its own cascade.
        if (!HintOrMix())
        {
            if (_isMechanicDebug)
            {
                Debug.Log("[Mechanic]: Step Finished");
            }
            TaskController.ReportStepFinished(isBonusUsedCached);
        }
        
    }

    private IEnumerator WaitField(float delay = 0)
    {
        if (_isMechanicDebug)
        {
            Debug.Log("[Mechanic]: Wait Field");
        }

        // A zero delay skips the timed wait and only waits for the field to settle.
        if (delay != 0)
        {
            yield return new WaitForSeconds(delay);
        }

        // Starts a gravity and refill cascade, so this also resolves any lines the mechanics
        // created. The loop then waits until no move or destroy animation remains.
        OnCombosDestroyed();
        while (_itemsMoveController.GetMoveState() || _tilesDestroyer.IsAnimated())
        {
            yield return null;
        }
    }

    private bool HintOrMix()
    {
        // Does anything only when the tutorial controller reports true. It then starts the hint if
        // a move exists, or shuffles and returns true. In every other case it returns false.
        if (TutorialsContoller.GetTutorialState())
        {
            if (CheckPossibleMoves())
            {
                StartHint();
                return false;
            }
            MixField(OnFieldMixed);
            return true;
        }
        if (_isMechanicDebug)
        {
            Debug.Log("[FieldController]: hint or mix skip - tutorial");
        }
        return false;
    }

    private ComboInfoContainer CalculateField()
    {
        var horizontals = new List<List<BaseItem>>();
        var verticals = new List<List<BaseItem>>();

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                var list = new List<BaseItem>();
                if (_mainField[j, i] != null && CheckCanMakeCombo(j,i))
                {
                    var horizontal = new List<BaseItem>();
                    var vertical = new List<BaseItem>();

                    for (int k = j; k < 8; k++)
                    {
                        if (_mainField[k, i] != null && CheckCanMakeCombo(k,i) && _mainField[j, i].Type == _mainField[k, i].Type)
                        {
                            if (!horizontal.Contains(_mainField[k, i]))
                                horizontal.Add(_mainField[k, i]);
                        }
                        else
                        {
                            break;
                        }
                    }
                    if(horizontal.Count >= 3)
                    {
                        foreach(var hor in horizontal)
                        {
                            bool canAdd = true;
                            foreach (var lst in horizontals)
                            {
                                if(lst.Contains(hor))
                                {
                                    canAdd = false;
                                    break;
                                        
                                }
                            }
                            if(canAdd)
                            {
                                list.Add(hor);
                            }
                        }
                        
                    }

                    if(list.Count > 0)
                    {
                        horizontals.Add(list);
                    }
                    
                    list = new List<BaseItem>();

                    for (int k = i; k < 8; k++)
                    {
                        if (_mainField[j, k] != null && CheckCanMakeCombo(j,k) && _mainField[j, i].Type == _mainField[j, k].Type)
                        {
                            if (!vertical.Contains(_mainField[j, k]))
                                vertical.Add(_mainField[j, k]);
                        }
                        else
                        {
                            break;
                        }
                    }

                    if(vertical.Count >= 3)
                    {
                        foreach (var vert in vertical)
                        {
                            bool canAdd = true;
                            foreach (var lst in verticals)
                            {
                                if (lst.Contains(vert))
                                {
                                    canAdd = false;
                                    break;

                                }
                            }
                            if (canAdd)
                            {
                                list.Add(vert);
                            }
                        }
                    }
                    if (list.Count > 0)
                    {
                        verticals.Add(list);
                    }

                }
            }
        }
        return CalcualteFigureType(horizontals, verticals);
    }


    private ComboInfoContainer CalcualteFigureType(List<List<BaseItem>> combosH, List<List<BaseItem>> combosV)
    {
        var foundedList = new List<List<BaseItem>>();
        var removeList = new List<List<BaseItem>>();
        // A horizontal run that shares an item with a vertical run becomes one figure centred on
        // the shared item. That vertical run is removed, and every horizontal run touching it is
        // skipped. Lone runs are sorted by length: 3 is simple, 4 is long, 5 or more is
        // super-long.
        var container = new ComboInfoContainer();
        foreach (var hor in combosH)
        {
            if (!removeList.Contains(hor))
            {
                foundedList.Clear();
                bool hasCenter = false;
                BaseItem centerItem = null;
                foreach (var item in hor)
                {
                    foreach (var vert in combosV)
                    {
                        if (vert.Contains(item))
                        {
                            foreach (var elem in vert)
                            {
                                foreach (var he in combosH)
                                {
                                    if (he.Contains(elem))
                                    {
                                        if (!removeList.Contains(he))
                                        {
                                            removeList.Add(he);
                                        }
                                    }
                                }
                            }
                            hasCenter = true;

                            centerItem = item;
                            if (!foundedList.Contains(vert))
                            {
                                foundedList.Add(vert);
                            }
                            break;
                        }
                    }
                }

                foreach (var found in foundedList)
                {
                    if (combosV.Contains(found))
                    {
                        combosV.Remove(found);
                    }
                }
                
                if (hasCenter)
                {
                    var crossFigure = new CombinationInfo();
                    crossFigure.Center = centerItem;
                    foreach (var item in hor)
                    {
                        if (item != centerItem && !crossFigure.Items.Contains(item))
                        {
                            crossFigure.Items.Add(item);
                        }
                    }

                    foreach (var f in foundedList)
                    {
                        foreach (var item in f)
                        {
                            if (item != centerItem && !crossFigure.Items.Contains(item))
                            {
                                crossFigure.Items.Add(item);
                            }
                        }
                    }

                    // Counts items besides the centre: a 3+3 L or T has 4 and becomes a Cross; a
                    // 5+3 T has 6 and becomes a SuperLong.
                    if (crossFigure.Items.Count >= 6)
                    {
                        AddToHolder(crossFigure.Items, container, FigureType.SuperLong, centerItem);
                    }
                    else
                    {
                        container.Crosses.Add(crossFigure);
                    }
                }
                else
                {
                    if (hor.Count < 4)
                    {
                        AddToHolder(hor, container, FigureType.Simple);
                    }
                    else if (hor.Count < 5)
                    {
                        AddToHolder(hor, container, FigureType.LongHorizontal);
                    }
                    else
                    {
                        AddToHolder(hor, container, FigureType.SuperLong);
                    }
                }
            }
        }

        // Vertical runs left after cross matching are sorted the same way, with LongVertical for a
        // run of four.
        foreach (var vert in combosV)
        {
            if (vert.Count < 4)
            {
                AddToHolder(vert, container, FigureType.Simple);
            }
            else if (vert.Count < 5)
            {
                AddToHolder(vert, container, FigureType.LongVertical);
            }
            else
            {
                AddToHolder(vert, container, FigureType.SuperLong);
            }
        }

        return container;
    }

    private void AddToHolder(List<BaseItem> list, ComboInfoContainer container, FigureType type, BaseItem center = null)
    {
        // Centre choice order: the first swapped item if it is in the run, then the second, then
        // the middle index (1 for three items, 2 for four or five). A centre that is already a
        // super fish gives way to the first simple fish in the run.
        var comboInfo = new CombinationInfo();
        foreach (var item in list)
        {
            if (item == _firstSwapItem)
            {
                center = item;
                break;
            }
        }

        if (center == null)
        {
            foreach (var item in list)
            {
                if (item == _secondSwapItem)
                {
                    center = item;
                    break;
                }
            }
        }

        if (center == null)
        {
            int centerIdx = list.Count / 2;
            center = list[centerIdx];
        }

        if (center as Fish != null)
        {
            var fish = center as Fish;
            if (fish.GetSuperType() != FigureType.Simple)
            {
                foreach (var item in list)
                {
                    if ((item as Fish).GetSuperType() == FigureType.Simple)
                    {
                        center = item;
                        break;
                    }
                }
            }
        }

        comboInfo.Center = center;
        foreach (var item in list)
        {
            if (item != center)
            {
                comboInfo.Items.Add(item);
            }
        }

        // If the centre is still a super fish, the combo is filed as Simple whatever the figure,
        // so no new super fish is created on top of it.
        bool isSuper = false;
        if (center is Fish && (center as Fish).GetSuperType() != FigureType.Simple)
        {
            isSuper = true;
        }

        if (!isSuper)
        {
            switch (type)
            {
                case FigureType.Simple:
                    container.Simple.Add(comboInfo);
                    break;
                case FigureType.Cross:
                    container.Crosses.Add(comboInfo);
                    break;
                case FigureType.LongHorizontal:
                    container.LongHorizontal.Add(comboInfo);
                    break;
                case FigureType.LongVertical:
                    container.LongVertical.Add(comboInfo);
                    break;
                case FigureType.SuperLong:
                    container.SuperLong.Add(comboInfo);
                    break;
            }
        }
        else
        {
            container.Simple.Add(comboInfo);
        }
    }

    private ComboInfoContainer GetSameColorsItems(BaseItem item, BaseItem superItem, bool isSuperLongCombo = false)
    {
        // The super fish is the centre, and the other swapped item plus every comboable fish of
        // its colour are the items. If the other item was long or a cross, each matched fish takes
        // that super type so it fires too.
        var container = new ComboInfoContainer();
        var comboInfo = new CombinationInfo();
        comboInfo.Center = superItem;
        comboInfo.Items.Add(item);

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField[i, j] != item && _mainField[i, j] != superItem &&
                    CheckCanMakeCombo(i, j) && _mainField[i, j].Type == item.Type)
                {
                    comboInfo.Items.Add(_mainField[i, j]);
                    //color burst can spawn crosses or longitudes if cause this
                    if (isSuperLongCombo && item is Fish)
                    {
                        FigureType typeLong = (item as Fish).GetSuperType();
                        if (typeLong == FigureType.Cross || typeLong == FigureType.LongHorizontal || typeLong == FigureType.LongVertical)
                            (_mainField[i, j] as Fish).ChangeSuperType(typeLong);
                    }
                }
            }
        }
        container.SameColor.Add(comboInfo);//container by color all items on field
        return container;
    }
    private CombinationInfo GetSameColorsItemsRandom(BaseItem superItem)
    {
        // Picks one random available colour and gathers every comboable fish of that colour around
        // the given item; used for RunFish in win mode.
        var comboInfo = new CombinationInfo();
        comboInfo.Center = superItem;
       
        var colorIdx = GetAvaliableRandomItem(ItemType.Hole);
        
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (CheckCanMakeCombo(i, j) && _mainField[i, j].Type == colorIdx)
                {
                    comboInfo.Items.Add(_mainField[i, j]);
                }
            }
        }
        return comboInfo;
    }

    public int GetRandomColorItems(List<BaseItem> listToAdd)
    {
        // Adds every fish of one random available colour to the caller's list and returns how many
        // were added.
        int amount = 0;
        var colorIdx = GetAvaliableRandomItem(ItemType.Hole);

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (IsFish(_mainField[i, j].Type) && _mainField[i, j].Type == colorIdx)
                {
                    listToAdd.Add(_mainField[i, j]);
                    amount++;
                }
            }
        }
        return amount;
    }
    private ItemType GetAvaliableRandomItem(ItemType prevType = ItemType.None)
    {
        // Picks a random available colour; if it equals prevType, it moves to the next index, or
        // to the previous one at the end. With colours A, B, C and prevType C, a pick of index 2
        // gives B. With only one colour the same type comes back.
        var avaliableTypes = FieldGenerator.GetAvailableFishColors();
        var indx = Random.Range(0, avaliableTypes.Count);
        if (prevType == ItemType.None)
        {
            return avaliableTypes[indx];
        }
        else
        {
            if (prevType == avaliableTypes[indx])
            {
                if (indx < (avaliableTypes.Count - 1))
                {
                    indx++;
                }
                else if (indx > 0)
                {
                    indx--;
                }
                return avaliableTypes[indx];
            }
            else
            {
                return avaliableTypes[indx];
            }
        }
    }
    private ComboInfoContainer GetDoubleColorItems(BaseItem firstItem, BaseItem secondItem, ItemType firstType, ItemType secondType)
    {
        // Gathers all comboable fish of either colour. The Contains check keeps a fish from being
        // added twice when both types are equal.
        var container = new ComboInfoContainer();
        var comboInfo = new CombinationInfo();
        comboInfo.Center = firstItem;
        comboInfo.Items.Add(secondItem);

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField[i, j] != firstItem && _mainField[i, j] != secondItem &&
                    CheckCanMakeCombo(i, j))
                {
                    if (_mainField[i, j].Type == firstType)
                    {
                        comboInfo.Items.Add(_mainField[i, j]);
                    }
                    if (_mainField[i, j].Type == secondType)
                    {
                        if (!comboInfo.Items.Contains(_mainField[i, j]))
                        {
                            comboInfo.Items.Add(_mainField[i, j]);
                        }
                    }
                }
            }
        }
        container.SameColor.Add(comboInfo);//container by color all items on field
        
        Debug.Log(container);
        return container;
    }

    private ComboInfoContainer GetDoubleCrosses(Fish firstItem, Fish SecondItem)
    {
        var container = new ComboInfoContainer();
        var comboInfo = new CombinationInfo();
        // Both long fish are turned into crosses and each becomes the centre of its own combo with
        // no items.
        firstItem.ChangeSuperType(FigureType.Cross);
        comboInfo.Center = firstItem;
        var comboInfo2 = new CombinationInfo();
        SecondItem.ChangeSuperType(FigureType.Cross);
        comboInfo2.Center = SecondItem;
        container.Simple.Add(comboInfo);
        container.Simple.Add(comboInfo2);
        return container;
    }

    private ComboInfoContainer GetSixStarHorizontal(Fish firstItem, Fish secondItem)
    {
        var container = new ComboInfoContainer();
        var comboInfo = new CombinationInfo();
        // The first item becomes the star and the second is turned back into a simple fish and
        // added as an item. OnSwapEnded always passes the first swapped item here, even when that
        // item was the long one.
        firstItem.ChangeSuperType(FigureType.SixStarHorizontal);
        secondItem.ChangeSuperType(FigureType.Simple);
        comboInfo.Center = firstItem;
        comboInfo.Items.Add(secondItem);

        container.SixStarsHorizontal.Add(comboInfo);

        return container;
    }

    private ComboInfoContainer GetSixStarVertical(Fish firstItem, Fish secondItem)
    {
        var container = new ComboInfoContainer();
        var comboInfo = new CombinationInfo();
        firstItem.ChangeSuperType(FigureType.SixStarVertical);
        secondItem.ChangeSuperType(FigureType.Simple);
        comboInfo.Center = firstItem;
        comboInfo.Items.Add(secondItem);

        container.SixStarsVertical.Add(comboInfo);

        return container;
    }

    private ComboInfoContainer GetEightStar(Fish firstItem, Fish secondItem)
    {
        var container = new ComboInfoContainer();
        var comboInfo = new CombinationInfo();
        firstItem.ChangeSuperType(FigureType.EigthStar);
        secondItem.ChangeSuperType(FigureType.Simple);
        comboInfo.Center = firstItem;
        comboInfo.Items.Add(secondItem);

        // The eight-star combo goes into the Simple list, while the six-star combos have their own
        // lists.
        container.Simple.Add(comboInfo);

        return container;
    }

    private ComboInfoContainer GetSuperItems()
    {
        // Used in win mode. Each RunFish adds a random-colour burst, and each long or cross fish
        // becomes a one-item combo so its own effect fires.
        var container = new ComboInfoContainer();

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField[i, j] != null)
                {
                    if (_mainField[i, j].Type == ItemType.RunFish)
                    {
                        container.SameColor.Add(GetSameColorsItemsRandom(_mainField[i, j]));
                    }
                    if (IsFish(_mainField[i, j].Type))
                    {
                        var fish = _mainField[i, j] as Fish;
                        CombinationInfo info = null;

                        if (IsLongHorizontal(fish))
                        {
                            info = new CombinationInfo();
                            info.Center = _mainField[i, j];
                        }
                        else if (IsLongVertical(fish))
                        {
                            info = new CombinationInfo();
                            info.Center = _mainField[i, j];
                        }
                        else if (IsCross(fish))
                        {
                            info = new CombinationInfo();
                            info.Center = _mainField[i, j];
                        }

                        if (info != null)
                        {
                            container.Simple.Add(info);
                        }
                    }
                }
            }
        }
        return container;
    }

    public static bool IsFish(ItemType type)
    {
        // The ItemType values 1 to 7 inclusive are treated as fish colours, so they must stay
        // contiguous in the enum.
        if ((int)type >= 1 && (int)type <= 7)
        {
            return true;
        }
        return false;
    }

    public bool IsBottomItem(ItemType type)
    {
        // The four collectable kinds that are taken out when they reach the bottom.
        if (type == ItemType.Boot ||
            type == ItemType.Bottle ||
            type == ItemType.Wheel ||
            type == ItemType.Anchor)
        {
            return true;
        }
        return false;
    }

    private bool IsSuperLong(Fish item)
    {
        if (item.GetSuperType() == FigureType.SuperLong)
        {
            return true;
        }
        return false;
    }

    private bool IsLongHorizontal(Fish item)
    {
        if (item.GetSuperType() == FigureType.LongHorizontal)
        {
            return true;
        }
        return false;
    }

    public bool IsLongVertical(Fish item)
    {
        if (item.GetSuperType() == FigureType.LongVertical)
        {
            return true;
        }
        return false;
    }

    public bool IsCross(Fish item)
    {
        if (item.GetSuperType() == FigureType.Cross)
        {
            return true;
        }
        return false;
    }

    private void CollectBottomItems()
    {
        // A bottom item is collected when no fish, Boot, EelNest or Coral lies below it in its
        // column. Its cell becomes null, and the next MoveButtom fills it.
        bool isDropSound = false;
        for (int i = 0; i < 8; i++)
		{
			for (int j = 0; j < 8; j++)
			{
                if (_mainField[i, j] != null && IsBottomItem(_mainField[i, j].Type))
                {
                    bool isFree = false;
                    for (int k = j+1; k < 8; k++)
                    {
                        if (_mainField[i, k] != null && IsBottomItemNotEmpty(i,k))
                        {
                            isFree = true;
                            break;
                        }
                    }
                    if (!isFree)
                    {
                        (_mainField[i, j] as CollectableItem).Collect();
                        _mainField[i, j] = null;
                        isDropSound = true;
                    }
                }
			}
		}
        if(isDropSound)
            SoundManager.PlaySound(SoundType.Drop);
    }

    private bool IsBottomItemNotEmpty(int i, int m)
    {
        if (IsFish(_mainField[i, m].Type) || _mainField[i, m].Type == ItemType.Boot ||
            _mainField[i, m].Type == ItemType.EelNest || _mainField[i, m].Type == ItemType.Coral)
        {
            return true;
        }
        return false;
    }

    private bool CheckPossibleMoves()
    {
        int i = 0,
            j = 0;

        for (i = 0; i < 8; i++)
        {
            for (j = 0; j < 8; j++)
            {
                // Every cell is tried against each neighbour in both line directions and then for
                // special-fish pairs. The first success returns at once, leaving that move's pair
                // in _hintingItems.
                if (i < 7 && CheckMatching(i, j, _mainField[i + 1, j] as SelectableItem, i + 1, j, false))
                {
                    return true;
                }

                if (i > 0 && CheckMatching(i, j, _mainField[i - 1, j] as SelectableItem, i - 1, j, false))
                {
                    return true;
                }

                if (j < 7 && CheckMatching(i, j, _mainField[i, j + 1] as SelectableItem, i, j + 1, true))
                {
                    return true;
                }

                if (j > 0 && CheckMatching(i, j, _mainField[i, j - 1] as SelectableItem, i, j - 1, true))
                {
                    return true;
                }

                if (i < 7 && CheckMatching(i, j, _mainField[i + 1, j] as SelectableItem, i + 1, j, true))
                {
                    return true;
                }

                if (i > 0 && CheckMatching(i, j, _mainField[i - 1, j] as SelectableItem, i - 1, j, true))
                {
                    return true;
                }

                if (j < 7 && CheckMatching(i, j, _mainField[i, j + 1] as SelectableItem, i, j + 1, false))
                {
                    return true;
                }
                if (j > 0 && CheckMatching(i, j, _mainField[i, j - 1] as SelectableItem, i, j - 1, false))
                {
                    return true;
                }


                if (CheckSuperLong(i, j, i, j+1))
                {
                    return true;
                }
                if (CheckSuperLong(i, j, i+1, j))
                {
                    return true;
                }
                if (CheckSuperLong(i, j, i, j-1))
                {
                    return true;
                }
                if (CheckSuperLong(i, j, i-1, j))
                {
                    return true;
                }
                
            }
        }
        return false;
    }

    public bool CheckSuperLong(int i, int j, int sI, int sJ)
    {
        // Resets the hint list on every call. A super-long fish with any movable fish neighbour
        // counts as a move. A long fish or cross counts only next to another long fish or cross.
        _hintingItems = new List<BaseItem>();

        if (sI >= 0 && sJ >= 0 && sI < 8 && sJ < 8 && _mainField[i, j] is Fish)
        {
            var firstItem = _mainField[i, j] as Fish;

            switch (firstItem.GetSuperType())
            {
                case FigureType.SuperLong:
                {
                    if (CheckCanMove(sI, sJ) && IsFish(_mainField[sI, sJ].Type) && CheckCanMove(i, j))
                    {
                        _hintingItems.Add(firstItem);
                        _hintingItems.Add(_mainField[sI, sJ]);
                        return true;
                    }
                    break;
                }
                case FigureType.LongHorizontal:
                case FigureType.LongVertical:
                case FigureType.Cross:
                    {
                        if (CheckCanMove(sI, sJ) && CheckCanMove(i, j) && _mainField[sI, sJ] is Fish)
                        {
                            var secondItem = _mainField[sI, sJ] as Fish;

                            if (secondItem.GetSuperType() == FigureType.Cross ||
                                secondItem.GetSuperType() == FigureType.LongVertical ||
                                secondItem.GetSuperType() == FigureType.LongHorizontal)
                            {
                                _hintingItems.Add(firstItem);
                                _hintingItems.Add(secondItem);
                                return true;
                            }
                            
                        }
                        break;
                    }
            }
        }
        return false;

    }

    private bool CheckMatching(int i, int j, SelectableItem item, int _i, int _j, bool vertical = false)
    {
        // Tests whether moving item into (i, j) would make a line. Returns false at once if either
        // cell is fixed.
        _hintingItems = new List<BaseItem>();
        var baseItem = _mainField[i, j];

        if (!CheckCanMove(i, j))
        {
            return false;
        }

        if (!CheckCanMove(_i, _j))
        {
            return false;
        }

        if (item != null && baseItem != null)
        {
            List<SelectableItem> list = new List<SelectableItem>();

            if (!vertical)
            {
                // Example: item of colour A moving into (3,4), with B at (3,6) and (3,5) and A at
                // (3,3) and (3,2). The two B cells reset the run, then (3,3) and (3,2) make two.
                for (int xc = 2; xc >= -2; xc--)
                {
                    if (xc == 0)
                    {
                        continue;
                    }
                    if (j + xc >= 0 && j + xc < 8 && _mainField[i, j + xc] == null)
                    {
                        list = new List<SelectableItem>();
                        continue;
                    }
                    if (j + xc >= 0 && j + xc < 8)
                    {
                        if (!IsFish(_mainField[i, j + xc].Type))
                        {
                            list = new List<SelectableItem>();
                            continue;
                        }
                        if (_mainField[i, j + xc].Type == item.Type && _mainField[i, j + xc] != item &&
                            CheckCanMakeCombo(i, j + xc))
                        {
                            list.Add(_mainField[i, j + xc] as SelectableItem);
                        }
                        else
                        {
                            list = new List<SelectableItem>();
                        }
                    }
                    if (list.Count == 2)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (int xc = 2; xc >= -2; xc--)
                {
                    if (xc == 0)
                    {
                        continue;
                    }
                    if (i + xc >= 0 && i + xc < 8 && _mainField[i + xc, j] == null)
                    {
                        list = new List<SelectableItem>();
                        continue;
                    }
                    if (i + xc >= 0 && i + xc < 8)
                    {
                        if (!IsFish(_mainField[i + xc, j].Type))
                        {
                            list = new List<SelectableItem>();
                            continue;
                        }
                        if (_mainField[i + xc, j].Type == item.Type && _mainField[i + xc, j] != item &&
                            CheckCanMakeCombo(i + xc, j))
                        {
                            list.Add(_mainField[i + xc, j] as SelectableItem);
                        }
                        else
                        {
                            list = new List<SelectableItem>();
                        }
                    }
                    if (list.Count == 2)
                    {
                        break;
                    }
                }
            }
            // On success the hint is the moving item plus the item now at (i, j), its swap
            // partner.
            if (list.Count == 2)
            {
                _hintingItems.Add(item);
                if (_mainField[i, j] as SelectableItem != null)
                {
                    _hintingItems.Add(_mainField[i, j] as SelectableItem);
                }
                return true;
            }
        }
        return false;
    }

    private bool CheckCanMove(int i, int j)
    {
        // Empty cells count as movable, so callers must check for null before using the item. Fish
        // are locked by aquarium, conch, oil, eel or seaweed; turtles by CanMove. Other moving
        // items are free, and everything else is fixed.
        if (_mainField[i, j] == null)
        {
            return true;
        }
        if(_mainField[i, j] as Fish != null)
        {
            var fish = _mainField[i, j] as Fish;
            return !(fish.IsInAquarium() || fish.IsInConch() || fish.IsInOil() || fish.IsOnEel() || fish.IsOnSeaweed());
        }
        if (_mainField[i, j] as Turtle != null )
        {
            return (_mainField[i, j] as Turtle).CanMove;
        }
        if(_mainField[i,j] as MovingItem != null)
        {
            return true;
        }
        
        return false;
    }

    private bool CheckCanMakeCombo(int i, int j)
    {
        // Only fish outside a conch and outside oil can form lines. The cell must not be null,
        // since its Type is read first.
        if (IsFish(_mainField[i, j].Type) && _mainField[i, j] is Fish)
        {
            var fish = _mainField[i, j] as Fish;
            return !(fish.IsInConch() || fish.IsInOil());
        }
        
        return false;
    }
    

    private void StopHint()
    {
        // Stops the jump on the current hint items and resets the flags; StartHint must run again
        // before a new hint can appear.
        foreach (var item in _hintingItems)
        {
            (item as SelectableItem).StopJumpAnim();
        }
        _isHintStarted = false;
        _isHintShowed = false;
    }

    private void StartHint()
    {
        _isHintStarted = true;
        _hintTimer = 0;
        _isHintShowed = false;
    }

    public bool GetInputLockedState()
    {
        // Input is locked while anything moves or is destroyed, after win or loss, during an
        // echinus explosion, and while mechanics run.
        return _itemsMoveController.GetMoveState() ||
            _tilesDestroyer.IsAnimated() ||
            TaskController.GetIsWinState() ||
            TaskController.GetIsLooseState() ||
            _echinusEffect ||
            _isMechanicsExecuting;
    }

    public bool GetSelectionModeState()
    {
        return _isSelectionMode;
    }

    private IEnumerator TurtleLogic()
    {
        float maxDuration = 0;
        var items = new List<BaseItem>();

        //move turtle in original items list
        for (int j = 7; j >= 0; j--)
        {
            for (int i = 0; i < 8; i++)
            {
                if (_mainField[i, j] != null && _mainField[i, j] is Turtle)
                {
                    var turtle = _mainField[i, j] as Turtle;
                    if (turtle.WasUpdate == false)
                    {
                        for (int m = j; m < 8; m++)
                        {
                            if (j != m && _mainField[i, m] != null && Turtle.CanPress(_mainField[i, m]))
                            {
                                var target = _mainField[i, m];
                                var turtleCoords = turtle.Coords;
                                var targetCoords = _mainField[i, m].Coords;

                                _mainField[i, j] = target;
                                _mainField[i, m] = turtle;

                                turtle.Coords = targetCoords;
                                target.Coords = turtleCoords;

                                // Sink time grows with distance, capped at five cells: one cell
                                // takes 0.2 s, three take 0.3 s, seven take 0.4 s. The coroutine
                                // waits for the longest.
                                var dif = Mathf.Min(m - j, 5);
                                var duration = 0.15f + 0.05f*dif;
                                if (duration > maxDuration)
                                {
                                    maxDuration = duration;
                                }
                                turtle.transform.DOMove(target.transform.position, duration).SetEase(Ease.Linear);

                                items.Add(target);
                                //bubbles
                                ParticlesController.EmitBubbles(turtle.Coords);
                                break;
                            }
                        }
                    }
                }
            }
        }
        _tilesDestroyer.PureDestroyItems(items, null, false);

        yield return new WaitForSeconds(maxDuration);

        var turtles = new List<BaseItem>();
        //bubbles
        for (int j = 7; j >= 0; j--)
        {
            for (int i = 0; i < 8; i++)
            {
                if (_mainField[i, j] != null && _mainField[i, j] is Turtle)
                {
                    var turtle = _mainField[i, j] as Turtle;

                    if (IsOnBottom(turtle.Coords.I, turtle.Coords.J))
                    {
                        turtle.IsGetTask = false;
                        turtle.FastDestroy = true;
                        turtles.Add(turtle);

                        ParticlesController.EmitBubbles(turtle.Coords);
                    }
                }
            }
        }
        //new items generate using MoveButtom delegate
        _tilesDestroyer.PureDestroyItems(turtles, () => {MoveButtom(GenerateNewTurtles);}, false);


        // Waits for the whole turtle refill and spawn chain to finish.
        yield return StartCoroutine(WaitField(0.1f));
    }

    private void GenerateNewTurtles()
    {
        // A column is eligible when it has no turtle and its topmost item can be pressed. Three
        // shuffle passes randomize the order, and up to the quota of top items are replaced by
        // turtles.
        var listOfCols = new List<int>();
        for (int i = 0; i < 8; i++)
        {
            if (CanSpawnTurtleAtCol(i))
            {
                listOfCols.Add(i);
            }
        }

        //shuffle list
        for (int j = 0; j < 3; j++)
        {
            for (int i = 0; i < listOfCols.Count; i++)
            {
                var tmp = listOfCols[i];
                int r = Random.Range(i, listOfCols.Count);
                listOfCols[i] = listOfCols[r];
                listOfCols[r] = tmp;
            }
        }

        var items = new List<BaseItem>();
        for (int i = 0; i < listOfCols.Count; i++)
        {
            if (_turtlesToGenerateCount > 0)
            {
                var item = GetTopItemInCol(listOfCols[i]);
                if (item != null)
                {
                    items.Add(item);
                    _turtlesToGenerateCount--;
                    
                }
            }
        }

        //replace top items in random cols with turtles
        _tilesDestroyer.PureDestroyItems(items, FillFreeTilesWithTurtles, emitBubbles: true);
    }

    /// <summary>
    /// Turtles spawn - fill free tiles
    /// </summary>
    private void FillFreeTilesWithTurtles()
    {
        // Every empty cell left on the board becomes a turtle, not just the cells freed by
        // GenerateNewTurtles. WasUpdate is set so they do not sink again this turn, and the batch
        // ends in OnItemsGenerated.
        _itemsMoveController.Prepare();

        int[] height = new int[8];
        bool[,] newItems = new bool[8, 8];
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField[i, j] == null)
                {
                    height[i] = j;
                    newItems[i, j] = true;
                }
            }
        }
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (newItems[i, j])
                {
                    BaseItem item = FieldGenerator.GenerateTurtle();
                    (item as Turtle).WasUpdate = true;

                    var type = ItemType.Turtle;

                    var coords = new ItemCoords(i, j);
                    item.InitAtPosition(coords, new Vector3(item.GetLocalPosition(coords).x, (height[i] + 1 - j) * 80, 0), FieldParent, type, this);

                    
                    _mainField[i, j] = item;
                    _itemsMoveController.AddItemToMove(new MoveInfo(item as MovingItem, coords));
                }
            }
        }
        _itemsMoveController.StartMove(OnItemsGenerated);
    }

    private int GetTileCount(ItemType itype)
    {
        // Counts non-null cells of the given type.
        int count = 0;
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField[i, j] != null && _mainField[i, j].Type == itype)
                {
                    count++;
                }
            }
        }
        return count;
    }

    public bool IsOnBottom(int I, int J)
    {
        // True when every cell below (I, J) in its column has Type None; those cells must be
        // non-null, since Type is read directly.
        var y = true;
        for (int i = J + 1; i < 8; i++)
        {
            if (_mainField[I, i].Type != ItemType.None)
            {
                y = false;
            }
        }
        return y;
    }

    private bool CanSpawnTurtleAtCol(int col)
    {
        // An empty column passes the second check, because the loop finds no top item to test.
        var canSpawn = true;

        //check no turtles on col
        for (int i = 0; i < 8; i++)
        {
            if (_mainField[col, i] != null && _mainField[col, i].Type == ItemType.Turtle)
            {
                canSpawn = false;
            }
        }

        //check first item is not fish or big thing
        for (int i = 0; i < 8; i++)
        {
            if (_mainField[col, i] != null && _mainField[col, i].Type != ItemType.None)
            {
                if (!Turtle.CanPress(_mainField[col, i]))
                {
                    canSpawn = false;
                }
                break;
            }
        }

        return canSpawn;
    }

    private BaseItem GetTopItemInCol(int col)
    {
        // Returns the first cell from the top with a type other than None, or null if the column
        // has none.
        for (int i = 0; i < 8; i++)
        {
            if (_mainField[col, i] != null && _mainField[col, i].Type != ItemType.None)
            {
                return _mainField[col, i];
            }
        }
        return null;
    }

    private void CreateOil()
    {
        // Simple fish next to any oily fish are candidates; shared neighbours appear more than
        // once and so are more likely. Oil spreads to one fish only in turns where no oil was
        // damaged.
        var candidates = new List<Fish>();
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField != null && _mainField[i, j] as Fish != null)
                {
                    Fish fish = _mainField[i, j] as Fish;
                    if (fish.IsInOil())
                    {
                        GetNearFishClear(fish.Coords, candidates, false);
                    }
                }
            }
        }

        if (candidates.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, candidates.Count);
            if (!_isOilDamagedInThisTurn)
            {
                SoundManager.PlaySound(SoundType.Sand);
                candidates[i].SetOilState(true);
            }
        }
    }

    private void CreateSeaweed()
    {
        // Seaweed prefers to spread from fish already under seaweed. A sheaf is used as a source
        // only when no such spread is possible, and nothing spreads in a turn where seaweed was
        // damaged.
        var candidates = new List<Fish>();
        var sheafs = new List<BaseItem>();
        var sheafFreeSimpleFish = new List<Fish>();
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField != null)
                {
                    if ((_mainField[i, j] as Fish) != null)
                    {
                        Fish fish = _mainField[i, j] as Fish;
                        if (fish.IsOnSeaweed() && !fish.IsInAquarium())
                        {
                            GetNearFishClear(fish.Coords, candidates, true);
                        }
                    }
                    else if (_mainField[i, j] as Sheaf != null)
                    {
                        sheafs.Add(_mainField[i, j]);
                        GetNearFishClear(_mainField[i, j].Coords, sheafFreeSimpleFish, true);
                    }
                }
            }
        }

        if (!_isSeaweedDamagedInThisTurn)
        {
            if (candidates.Count > 0)
            {
                SelectAndGenerateSeaweed(candidates);
            }
            else if (sheafs.Count > 0 && sheafFreeSimpleFish.Count > 0)
            {
                SelectAndGenerateSeaweed(sheafFreeSimpleFish);
            }
        }
    }

    private void SelectAndGenerateSeaweed(List<Fish> candidates)
    {
        // Uniform pick, with a sound and a task report for each new seaweed.
        int i = UnityEngine.Random.Range(0, candidates.Count);
        SoundManager.PlaySound(SoundType.Sand);
        candidates[i].SetSeaweedState(true);

        TaskController.ReportSeaweedGenerated();
    }

    private IEnumerator EchinusLogic()
    {
        bool isEchinusExplodes = false;
        var echinuses = new List<Fish>();
        Fish echinusToExplode = null;
        // Fallback cell, replaced whenever an echinus exists. The echinus that explodes is the
        // last one in the scan, while a true from any DecreaseEchinus triggers the window.
        ItemCoords explodeCoords = new ItemCoords(3,3);

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (_mainField != null && _mainField[i, j] as Fish != null)
                {
                    var fish = _mainField[i, j] as Fish;
                    if (fish.IsEchinus())
                    {
                        isEchinusExplodes |= fish.DecreaseEchinus();
                        explodeCoords = fish.Coords;
                        echinusToExplode = fish;
                        echinuses.Add(fish);
                    }
                }
            }
        }

        // The coroutine waits for the purchase window. A success adds five steps to every echinus.
        // Otherwise one echinus explodes, input stays locked until the effect ends, and the
        // explosion is reported to the task controller.
        if (isEchinusExplodes)
        {
            _echinusStatus = EchinusLogicStatus.WaitPurhcase;
            WindowsHelper.ShowEchinus(OnEchinusWindowClosed);
            while (_echinusStatus == EchinusLogicStatus.WaitPurhcase)
            {
                yield return null;
            }

            if (_echinusStatus == EchinusLogicStatus.PurchaseSuccess)
            {
                foreach (var echinus in echinuses)
                {
                    echinus.AddEchinusSteps(5);
                }
            }
            else
            {
                echinusToExplode.PrepareEchinusExplode();

                _echinusEffect = true;
                SoundManager.PlaySound(SoundType.ExplosionBomb);
                ParticlesController.ShowEchinusEffect(explodeCoords, OnEhinusEffectFinihes);
            }
        }
    }

    private void OnEchinusWindowClosed(EchinusLogicStatus status)
    {
        _echinusStatus = status;
    }

    private void OnEhinusEffectFinihes()
    {
        _echinusEffect = false;
        TaskController.ReportEchinusExplode();
    }

    /// <summary>
    /// Returns true if item at coords is a simple fish
    /// </summary>
    public bool IsClearFish(ItemCoords c)
    {
        if (_mainField[c.I, c.J] as Fish != null && (_mainField[c.I, c.J] as Fish).IsSimple())
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Returns list of normal type and color items around first item
    /// </summary>
    private void GetNearFishClear(ItemCoords center, List<Fish> listToAdd, bool fromSeaweed)
    {
        // TilesDestroyer fills the list of neighbouring fish. For oil only simple fish count; for
        // seaweed any fish except super-long. Fish in an aquarium, on sand, already under seaweed,
        // or unable to combo are left out.
        var c = new List<Fish>();
        _tilesDestroyer.GetLittleCrossFish(center, c);

        foreach (var _c in c)
        {
			var item = _c as Fish;
            bool isSearchingFishClear = false;
            bool isInAquarium = false;
            if (item != null)
            {
                isSearchingFishClear = fromSeaweed ?
                    (item.GetSuperType() != FigureType.SuperLong) : (item.GetSuperType() == FigureType.Simple); // во время поиска сорняков игнорим РЫБ
                if (item.IsInAquarium())
                {
                    isInAquarium = true;
                }
            }
            bool isOnSeaweed = false;

            if (fromSeaweed)
            {
                isOnSeaweed = item.IsOnSeaweed();
            }

            if (CheckCanMakeCombo(_c.Coords.I, _c.Coords.J) && 
                    isSearchingFishClear && 
                    !isInAquarium &&
                    !item.IsOnSand() && 
                    !isOnSeaweed)
            {
                listToAdd.Add(_c);
            }
        }
    }

    public void OnOilDamaged()
    {
        // Blocks further oil spread for the rest of the turn; OnSwapEnded clears it when the next
        // combo turn starts.
        _isOilDamagedInThisTurn = true;
    }

    public void OnSeaweedDamaged()
    {
        _isSeaweedDamagedInThisTurn = true;
    }

    public void ForceHintItems(List<ItemCoords> coordList)
    {
        // Replaces the current hint with the selectable items at the given cells and starts their
        // jump at once, without the HINT_TIME delay. Empty and non-selectable cells are skipped.
        foreach (var item in _hintingItems)
        {
            (item as SelectableItem).StopJumpAnim();
        }

        _hintingItems.Clear();

        foreach (var c in coordList)
        {
            if (_mainField[c.I, c.J] != null)
            {
                var item = _mainField[c.I, c.J] as SelectableItem;
                if (item != null)
                {
                    _hintingItems.Add(item);
                }
            }
        }

        foreach (var item in _hintingItems)
        {
            (item as SelectableItem).StartJumpAnim();
        }
    }

    public void GetTilesToSidesWithCoral(ItemCoords c, out int[] clamp, out int[] maxSize)
    {
        // clamp is returned unchanged. Each maxSize entry counts the cells from c to the board
        // edge or to the first coral in that direction, starting at −1 because c itself is
        // counted. From (3,3) with no coral, direction 0 gives 3, direction 1 gives 4, and
        // direction 4 gives 3; a coral at c gives −1.
        clamp = new int[] {8, 8, 8, 8, 8, 8, 8, 8}; //up, right, down, left, corner-up, corner-right, corner-down, corner-left
        maxSize = new int[] { -1, -1, -1, -1, -1, -1, -1, -1 };

        for (int i = c.J; i >= 0; --i)
        {
            if (_mainField[c.I, i] != null && _mainField[c.I, i].Type == ItemType.Coral)
            {
                break;
            }
            maxSize[0]++;
        }

        for (int i = c.I; i <= 7; ++i)
        {
            if (_mainField[i, c.J] != null && _mainField[i, c.J].Type == ItemType.Coral)
            {
                break;
            }
            maxSize[1]++;
        }

        for (int i = c.J; i <= 7; ++i)
        {
            if (_mainField[c.I, i] != null && _mainField[c.I, i].Type == ItemType.Coral)
            {
                break;
            }
            maxSize[2]++;
        }

        for (int i = c.I; i >= 0; --i)
        {
            if (_mainField[i, c.J] != null && _mainField[i, c.J].Type == ItemType.Coral)
            {
                break;
            }
            maxSize[3]++;
        }

        int j;
        int k;
        int m = 0;
        while ((j = c.I + m) <= 7 && (k = c.J - m) >= 0)
        {
            if (_mainField[j, k] != null && _mainField[j, k].Type == ItemType.Coral)
            {
                break;
            }

            maxSize[4]++;
            ++m;
        }

        m = 0;
        while ((j = c.I + m) <= 7 && (k = c.J + m) <= 7)
        {
            if (_mainField[j, k] != null && _mainField[j, k].Type == ItemType.Coral)
            {
                break;
            }

            maxSize[5]++;
            ++m;
        }

        m = 0;
        while ((j = c.I - m) >= 0 && (k = c.J + m) <= 7)
        {
            if (_mainField[j, k] != null && _mainField[j, k].Type == ItemType.Coral)
            {
                break;
            }

            maxSize[6]++;
            ++m;
        }

        m = 0;
        while ((j = c.I - m) >= 0 && (k = c.J - m) >= 0)
        {
            if (_mainField[j, k] != null && _mainField[j, k].Type == ItemType.Coral)
            {
                break;
            }

            maxSize[7]++;
            ++m;
        }

    }


   
}

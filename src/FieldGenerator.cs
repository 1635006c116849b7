/*
 * Builds the 8x8 playing field for the current level. It loads the level data and shifts the field
 * parents so a smaller grid is centred. It then turns the per-colour chances into cumulative
 * ranges and rerolls RandomFish cells until no three-in-a-row exists. Finally it creates items for
 * the main and back layers. PrepareGeneration must run before either random picker, because both
 * read the ranges, chances and colour list it fills. Fish come from the pool controller, while
 * obstacles and jars are instantiated from prefabs. The first field index acts as the row and the
 * second as the column in the match check.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class BackgroundCellLine
{
    public GameObject[] Item;
}

public class FieldGenerator : MonoBehaviour 
{
    /// <summary>
    /// Cap on whole-field rerolls; when every attempt contains a line of three, the last attempt is
    /// kept anyway.
    /// </summary>
    private const int RANDOM_ITERATIONS = 500;
    private BaseItem[,] _mainField, _backField;

    /// <summary>
    /// Per-colour half-open ranges [min, max) inside [0, _maxRange), indexed like
    /// GetItemTypeFromIndex; -1 marks a colour with no chance.
    /// </summary>
    private float[] _rangesMax;
    private float[] _rangesMin;

    /// <summary>
    /// Sum of all positive chances and the upper bound of the weighted roll.
    /// </summary>
    private float _maxRange;

    private float[] _chances;

    public Transform FieldParent;
    public Transform FieldBackgroundParent;
    public Transform FieldTaskParticlesParent;
    public TilePoolController PoolController;
    public FieldController FieldController;

    /// <summary>
    /// Indexed by the second field coordinate, then by the first (BackgroundLines[j].Item[i]).
    /// </summary>
    public BackgroundCellLine[] BackgroundLines;
    public GameObject HolePrefab;
    public GameObject BootPrefab;
    public GameObject JarPrefab;
    public GameObject BottlePrefab;
    public GameObject WheelPrefab;
    public GameObject AnchorPrefab;
    public GameObject TurtlePrefab;
    public GameObject CoralPrefab;
    public GameObject CrabPrefab;
    public GameObject ActiniaPrefab;
    public GameObject OctopusPrefab;
    public GameObject BossTossPrefab;
    public GameObject EelPrefab;
    public GameObject EelNestPrefab;
    public GameObject SheafPrefab;
    public GameObject LilyBoss;
    private int _newItemCounter;

    private List<ItemType> _avaliableColors;

    public LevelFieldData GenerateField(BaseItem[,] mainField, BaseItem[,] backField)
    {
        return GenerateNormalField(mainField, backField);
    }

    /// <summary>
    /// Lays positive chances end to end. For example, chances {0.5, 0, 0.25} give red [0, 0.5),
    /// green -1, blue [0.5, 0.75) and _maxRange 0.75, with available colours red and blue. Chances
    /// may hold at most seven entries, since the range arrays have seven slots.
    /// </summary>
    public LevelFieldData PrepareGeneration(LevelFieldData loadedField)
    {
        _rangesMax = new float[7];
        _rangesMin = new float[7];

        _maxRange = 0f;
        _chances = loadedField.Chances;

        _avaliableColors = new List<ItemType>();
        for (int i = 0; i < loadedField.Chances.Length; i++)
        {
            _rangesMax[i] = -1f;
            _rangesMin[i] = -1f;

            if (loadedField.Chances[i] > 0f)
            {
                _rangesMin[i] = _maxRange;
                _rangesMax[i] = _maxRange + loadedField.Chances[i];
                _maxRange = _rangesMax[i];

                _avaliableColors.Add(GetItemTypeFromIndex(i));
            }
        }
        return loadedField;
    }
    

    private LevelFieldData GenerateNormalField(BaseItem[,] mainField, BaseItem[,] backField)
    {
        LevelFieldData loadedField = AppController.GetInstance().LoadCurrentLevel();
        
        // Centres a grid smaller than 8x8 with 80 units per cell. Six columns give x = 2*80/2 =
        // 80, and seven rows give y = 80, moved down by 40. The offset is added to the current
        // position, so this expects to run once per field.
        var x = (8 - loadedField.Columns) * 80 / 2;
        var y = (8 - loadedField.Rows) * 80;
        FieldParent.transform.localPosition += new Vector3(x, -y / 2, 0);
        FieldTaskParticlesParent.transform.localPosition += new Vector3(x, -y / 2, 0);

        // Order matters: ranges must exist before RandomizeField rolls colours, and colours must
        // be final before prefabs are created.
        PrepareGeneration(loadedField);
        RandomizeField(loadedField);
        GeneratePrefabs(loadedField, mainField, backField);
        return loadedField;
    }

    public ItemType GetRandomizedItem()
    {
        return GenerateNormalRandomizedItem();
    }
    
    /// <summary>
    /// Finds the range that holds the roll. A roll of 0.6 with the ranges above gives blue. A roll
    /// outside every range, including when _maxRange is 0, falls back to FishBlue.
    /// </summary>
    private ItemType GenerateNormalRandomizedItem()
    {
        float value = UnityEngine.Random.Range(0, _maxRange);
        for (int i = 0; i < _chances.Length; i++) 
        {
            if (_rangesMax[i] >= 0f && _rangesMin[i] >= 0f)
            {
                if (value >= _rangesMin[i] && value < _rangesMax[i])
                {
                    return GetItemTypeFromIndex(i);
                }
            }
        }

        return ItemType.FishBlue;
    }

    /// <summary>
    /// Picks uniformly among colours with a positive chance, ignoring their weights. It needs at
    /// least one such colour, or indexing the empty list throws.
    /// </summary>
    private ItemType GetEqualRandomizedItem()
    {
        int r = UnityEngine.Random.Range(0, _avaliableColors.Count);
        return _avaliableColors[r];
    }

    /// <summary>
    /// Returns the same list the generator uses, not a copy, so changes made by callers affect
    /// later picks.
    /// </summary>
    public List<ItemType> GetAvailableFishColors()
    {
        return _avaliableColors;
    }

    private ItemType GetItemTypeFromIndex(int i)
    {
        switch (i)
        {
            case 0:
                return ItemType.FishRed;
            case 1:
                return ItemType.FishGreen;
            case 2:
                return ItemType.FishBlue;
            case 3:
                return ItemType.FishYellow;
            case 4:
                return ItemType.FishPurple;
            case 5:
                return ItemType.FishOrange;
            case 6:
                return ItemType.FishWhite;
            default: 
                return ItemType.FishRed;
        }
    }

    /// <summary>
    /// Types other than the seven colours leave i at 0 and are answered with red's chance.
    /// </summary>
    private bool IsCanGenerateItem(ItemType type)
    {
        int i = 0;
        switch (type)
        {
            case ItemType.FishRed:
                i = 0;
                break;
            case ItemType.FishGreen:
                i = 1;
                break;
            case ItemType.FishBlue:
                i = 2;
                break;
            case ItemType.FishYellow:
                i = 3;
                break;
            case ItemType.FishPurple:
                i = 4;
                break;
            case ItemType.FishOrange:
                i = 5;
                break;
            case ItemType.FishWhite:
                i = 6;
                break;
        }

        if (_chances[i] > 0f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void RandomizeField(LevelFieldData loadedField)
    {
        DateTime t1 = DateTime.Now;
        // One buffer is reused across attempts. Each attempt copies the fixed cells from the level
        // and rerolls only RandomFish cells.
        ItemType[,] field = new ItemType[8, 8];
        for (int iter = 0; iter < RANDOM_ITERATIONS; iter++)
        {
            for (int i = 0; i < 8; i++) 
            {
                for (int j = 0; j < 8; j++)
                {
                    field[i, j] = loadedField.MainField[i, j];
                    if (loadedField.MainField[i, j] == ItemType.RandomFish)
                    {
                        field[i, j] = GetEqualRandomizedItem();
                    }
                }
            }

            if (CheckGeneration(field))
            {
                // The buffer replaces the level's array, so from here on MainField holds concrete
                // colours instead of RandomFish.
                loadedField.MainField = field;
                return;
            }
        }

        // Reached only after every attempt had a match; the field is still usable but starts with
        // a ready line of three.
        loadedField.MainField = field;
        Debug.LogError("cannot create field setup without combinations");
    }

    /// <summary>
    /// Returns true only when no cell ends a horizontal or vertical run of three equal fish.
    /// </summary>
    public bool CheckGeneration(ItemType[,] field)
    {
        for (int i = 0; i < 8; i++) 
        {
            for (int j = 0; j < 8; j++) 
            {
                if (CheckFieldGeneration(i, j, field[i, j], field))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Cells whose type matches no case leave the corresponding array entry unchanged, and the back
    /// layer is filled independently of the main one.
    /// </summary>
    private void GeneratePrefabs(LevelFieldData loadedField, BaseItem[,] mainField, BaseItem[,] backField)
    {
        for (int i = 0; i < 8; i++) 
        {
            for (int j = 0; j < 8; j++) 
            {
                switch (loadedField.MainField[i, j]) 
                {
                    case ItemType.FishRed:
                    case ItemType.FishGreen:
                    case ItemType.FishBlue:
                    case ItemType.FishYellow:
                    case ItemType.FishPurple:
                    case ItemType.FishOrange:
                    case ItemType.FishWhite:
                    {
                        // Pooled items are cast to Fish below, so the pool is expected to hand out
                        // Fish components.
                        mainField[i, j] = PoolController.GetFreeItem();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);

                        Fish f = mainField[i, j] as Fish;
                        // Overlay states come from parallel per-cell arrays and are applied only
                        // when set, leaving a fresh fish in its default state otherwise.
                        if (loadedField.Package[i, j])
                        {
                            f.SetPackageState(true);
                        }
                        if (loadedField.Star[i, j])
                        {
                            f.SetStarState(true);
                        }
                        if (loadedField.Aquarium[i, j] > 0)
                        {
                            f.SetAquariumState(loadedField.Aquarium[i, j]);
                        }
                        if (loadedField.Conch[i, j] > 0)
                        {
                            f.SetConchLevel(loadedField.Conch[i, j]);
                        }
                        if (loadedField.Oil[i, j])
                        {
                            f.SetOilState(true);
                        }
                        if (loadedField.Echinus[i, j] > 0)
                        {
                            f.SetEchinusState(loadedField.Echinus[i, j]);
                        }
                        if (loadedField.Seaweed[i, j])
                        {
                            f.SetSeaweedState(true);
                        }
                        if (loadedField.Rocks[i, j])
                        {
                            f.SetSandState(true, false);
                        }
                        break;
                    }
                    case ItemType.Hole:
                    {
                        mainField[i, j] = GenerateHole();
                        // Hides the background tile under a hole so the gap shows through.
                        BackgroundLines[j].Item[i].SetActive(false);
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        break;
                    }
                    case ItemType.Boot:
                    {
                        mainField[i, j] = GenerateBoot();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        break;
                    }
                    case ItemType.Bottle:
                    {
                        mainField[i, j] = GenerateBottle();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        break;
                    }
                    case ItemType.Wheel:
                    {
                        mainField[i, j] = GenerateWheel();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        break;
                    }
                    case ItemType.Anchor:
                    {
                        mainField[i, j] = GenerateAnchor();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        break;
                    }
                    case ItemType.Turtle:
                    {
                        mainField[i, j] = GenerateTurtle();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        break;
                    }
                    case ItemType.Coral:
                    {
                        mainField[i, j] = GenerateCoral();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        break;
                    }
                    case ItemType.Actinia:
                    {
                        mainField[i, j] = GenerateActinia();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        break;
                    }
                    case ItemType.EelNest:
                    {
                        EelNest item = GenerateEelNest();
                        mainField[i, j] = item;
                        item.Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        // Nest-specific data is applied after the common Init.
                        item.InitNest(loadedField.EelNest[i, j]);
                        break;
                    }
                    case ItemType.Sheaf:
                    {
                        mainField[i, j] = GenerateSheaf();
                        mainField[i, j].Init(new ItemCoords(i, j), FieldParent, loadedField.MainField[i, j], FieldController);
                        break;
                    }
                }


                switch (loadedField.BackField[i, j])
                {
                    case ItemType.Jar:
                        backField[i, j] = GenerateJar();
                        backField[i, j].Init(new ItemCoords(i, j), FieldBackgroundParent, loadedField.BackField[i, j], FieldController);
                        (backField[i,j] as Jar).SetLevel(false);
                        break;
                    // Jar2 is created as an ordinary Jar and differs only in SetLevel(true).
                    case ItemType.Jar2:
                        backField[i, j] = GenerateJar();
                        backField[i, j].Init(new ItemCoords(i, j), FieldBackgroundParent, ItemType.Jar, FieldController);
                        (backField[i,j] as Jar).SetLevel(true);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Each Generate method instantiates a new copy of its prefab and returns the component from
    /// it; unlike fish, these are not pooled.
    /// </summary>
    public Hole GenerateHole()
    {
        GameObject go = Instantiate(HolePrefab) as GameObject;
        return go.GetComponent<Hole>();
    }

    public Boot GenerateBoot()
    {
        GameObject go = Instantiate(BootPrefab) as GameObject;
        return go.GetComponent<Boot>();
    }

    public Turtle GenerateTurtle()
    {
        GameObject go = Instantiate(TurtlePrefab) as GameObject;
        return go.GetComponent<Turtle>();
    }

    public Coral GenerateCoral()
    {
        GameObject go = Instantiate(CoralPrefab) as GameObject;
        return go.GetComponent<Coral>();
    }

    public Actinia GenerateActinia()
    {
        GameObject go = Instantiate(ActiniaPrefab) as GameObject;
        return go.GetComponent<Actinia>();
    }

    public Bottle GenerateBottle()
    {
        GameObject go = Instantiate(BottlePrefab) as GameObject;
        return go.GetComponent<Bottle>();
    }

    public Wheel GenerateWheel()
    {
        GameObject go = Instantiate(WheelPrefab) as GameObject;
        return go.GetComponent<Wheel>();
    }

    public FieldAnchor GenerateAnchor()
    {
        GameObject go = Instantiate(AnchorPrefab) as GameObject;
        return go.GetComponent<FieldAnchor>();
    }

    public Jar GenerateJar()
    {
        GameObject go = Instantiate(JarPrefab) as GameObject;
        return go.GetComponent<Jar>();
    }

    public Crab GenerateCrab()
    {
        GameObject go = Instantiate(CrabPrefab) as GameObject;
        return go.GetComponent<Crab>();
    }

    public Octopus GenerateOctopus()
    {
        GameObject go = Instantiate(OctopusPrefab) as GameObject;
        return go.GetComponent<Octopus>();
    }

    public LilyBoss GenerateLilyBoss()
    {
        GameObject go = Instantiate(LilyBoss) as GameObject;
        return go.GetComponent<LilyBoss>();
    }

    public BombToss GenerateBombToss()
    {
        GameObject go = Instantiate(BossTossPrefab) as GameObject;
        return go.GetComponent<BombToss>();
    }

    public Eel GenerateEel()
    {
        GameObject go = Instantiate(EelPrefab) as GameObject;
        return go.GetComponent<Eel>();
    }
    
    public EelNest GenerateEelNest()
    {
        GameObject go = Instantiate(EelNestPrefab) as GameObject;
        return go.GetComponent<EelNest>();
    }

    public Sheaf GenerateSheaf()
    {
        GameObject go = Instantiate(SheafPrefab) as GameObject;
        return go.GetComponent<Sheaf>();
    }

    /// <summary>
    /// Looks back from the cell itself over two more cells upward and leftward. A count of 3 means
    /// cells n = 0, 1, 2 all match, so every run is caught at its last cell. For example, red at
    /// rows 3, 4 and 5 of one column is reported when i = 5. Empty and non-fish cells never count
    /// as a match.
    /// </summary>
    private bool CheckFieldGeneration(int i, int j, ItemType type, ItemType[,] arr)
    {
        if (type == ItemType.None)
        {
            return false;
        }

        if (FieldController.IsFish(type) == false)
        {
            return false;
        }

        List<Vector2> horizontal = new List<Vector2>();
        List<Vector2> vertical = new List<Vector2>();
        for (int n = 0; n < 3; n++)
        {
            if (i - n >= 0 && arr[i - n, j] == type)
            {
                vertical.Add(new Vector2(j, i - n));
            }
            if (j - n >= 0 && arr[i, j - n] == type)
            {
                horizontal.Add(new Vector2(j - n, i));
            }
            if (horizontal.Count == 3 || vertical.Count == 3)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects the fish types of the four orthogonal neighbours. It starts from a weighted roll,
    /// then replaces it with the first enum value from 1 to 6 that no neighbour has and that has a
    /// positive chance. The roll is kept only when no candidate qualifies.
    /// </summary>
    private ItemType GetTypeOtherThanNeighbours(int i, int j, ItemType type, ItemType[,] arr)
    {
        List<ItemType> forbidden = new List<ItemType>();
        if (i - 1 >= 0 && FieldController.IsFish(arr[i - 1, j]))
        {
            forbidden.Add(arr[i - 1, j]);
        }
        if (i + 1 <= 7 && FieldController.IsFish(arr[i + 1, j]))
        {
            forbidden.Add(arr[i + 1, j]);
        }
        if (j - 1 >= 0 && FieldController.IsFish(arr[i, j - 1]))
        {
            forbidden.Add(arr[i, j - 1]);
        }
        if (j + 1 <= 7 && FieldController.IsFish(arr[i, j + 1]))
        {
            forbidden.Add(arr[i, j + 1]);
        }

        ItemType newType = GetRandomizedItem();
        for (int n = 1; n < 7; n++)
        {
            if (forbidden.Contains((ItemType)n) == false && IsCanGenerateItem((ItemType)n))
            {
                newType = (ItemType)n;
                break;
            }
        }
        return newType;
    }
}

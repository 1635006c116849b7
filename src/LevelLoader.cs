/*
 * Loads the level text once, through LoadLevels or LoadLevelsRemote, and then builds boards on
 * demand: GetLevel and GetSpecialSeasonLevel pick a SeasonLevel and hand it to CreateField.
 * CreateField fills the 8x8 grids through ReadCell and then sets the terms and the goals. Read
 * replaces the hash, the seasons and the special seasons together, so a text loaded later takes
 * the place of the earlier one. The getters need a load to have run first; before that the seasons
 * are empty, and any index or mode fails.
 */
using System.Collections.Generic;
using LevelLoading;
using UnityEngine;

/// <summary>
/// Reads the level data (the "levels" text in Resources, or a newer text from the server) and
/// builds a fresh LevelFieldData for each level asked for. The text holds "hash", "seasons" (each
/// with "levels" and "bonus_levels") and "special_seasons" (one season per SpecialSeasonMode
/// name). Normal and bonus levels use terms a, the jar version b and the time version c.
/// </summary>
public class LevelLoader
{
  private const string LEVELS_PATH = "levels";

  private string _hash = string.Empty;
  private LevelLoading.Season[] _seasons = new LevelLoading.Season[0];
  private Dictionary<string, LevelLoading.Season> _specialSeasons = new Dictionary<string, LevelLoading.Season>();

  public void LoadLevels()
  {
    TextAsset file = Resources.Load<TextAsset>(LEVELS_PATH);
    Read(file.text);
  }

  public void LoadLevelsRemote(string text)
  {
    Read(text);
  }

  public string GetHash()
  {
    return _hash;
  }

  public LevelFieldData GetLevel(int season, int level, LevelType type)
  {
    // Neither index is checked, so an index past the data throws. Normal, Jar and Time all read
    // from levels; they differ only inside CreateField.
    LevelLoading.Season data = _seasons[season];
    SeasonLevel levelData = type == LevelType.Bonus ? data.bonus_levels[level] : data.levels[level];
    return CreateField(levelData, type);
  }

  public LevelFieldData GetSpecialSeasonLevel(SpecialSeasonMode mode, int level)
  {
    // The key is the enum's name, and a mode missing from the data throws. Special levels are
    // always built as Normal, so they use term a and never get jars.
    return CreateField(_specialSeasons[mode.ToString()].levels[level], LevelType.Normal);
  }

  private void Read(string text)
  {
    JsonObject.JSON json = new JsonObject.JSON(text);
    _hash = json.ToString("hash");

    JsonObject.JSON[] seasons = json.ToArray<JsonObject.JSON>("seasons");
    _seasons = new LevelLoading.Season[seasons.Length];
    for (int i = 0; i < seasons.Length; i++)
    {
      _seasons[i] = ReadSeason(seasons[i]);
    }

    // Clearing matters on a reload: a text without special_seasons must not keep the old ones,
    // since only the seasons array is replaced outright.
    _specialSeasons.Clear();
    JsonObject.JSON special = json.ToJSON("special_seasons");
    if (special != null)
    {
      foreach (string mode in special.fields.Keys)
      {
        _specialSeasons[mode] = ReadSeason(special.ToJSON(mode));
      }
    }
  }

  #region reading
  /// <summary>
  /// JsonUtility reads the levels; only a boss's bomb factors, which the data keys by colour, are
  /// read by hand.
  /// </summary>
  private LevelLoading.Season ReadSeason(JsonObject.JSON json)
  {
    LevelLoading.Season season = JsonUtility.FromJson<LevelLoading.Season>(json.serialized);
    // The JSON is walked a second time alongside the parsed arrays, so the indexes l, r and c
    // match only if JsonUtility kept every level, row and cell in the same order and count.
    ReadBombFactors(season.levels, json.ToArray<JsonObject.JSON>("levels"));
    ReadBombFactors(season.bonus_levels, json.ToArray<JsonObject.JSON>("bonus_levels"));
    return season;
  }

  private void ReadBombFactors(SeasonLevel[] levels, JsonObject.JSON[] json)
  {
    for (int l = 0; l < json.Length; l++)
    {
      // Each level's items are rows, and each row's items are its cells, so the factor of row r,
      // cell c lands on the boss already parsed at that spot.
      JsonObject.JSON[] rows = json[l].ToArray<JsonObject.JSON>("items");
      for (int r = 0; r < rows.Length; r++)
      {
        JsonObject.JSON[] cells = rows[r].ToArray<JsonObject.JSON>("items");
        for (int c = 0; c < cells.Length; c++)
        {
          JsonObject.JSON octopus = cells[c].ToJSON("octopus");
          if (octopus != null)
          {
            BombFactor bombFactor = new BombFactor();
            bombFactor.ReadFromJson(octopus.ToJSON("bombFactor"));
            levels[l].items[r][c].octopus.bombFactor = bombFactor;
          }
        }
      }
    }
  }
  #endregion

  #region building
  /// <summary>
  /// Row r, cell c of the data goes to [c, r]. Missing cells and those outside the board's columns
  /// and rows become holes.
  /// </summary>
  private LevelFieldData CreateField(SeasonLevel level, LevelType type)
  {
    LevelFieldData field = new LevelFieldData();
    field.Columns = level.cols;
    field.Rows = level.rows;
    Factor factor = level.factor;
    // This order must match Chances' colour order, because the board reads the weights by
    // position.
    field.Chances = new float[] { factor.red, factor.green, factor.blue, factor.yellow, factor.purple, factor.orange, factor.white };
    field.MaxTurtles = factor.maxTurtles;

    int jars = 0;
    for (int c = 0; c < Constants.FIELD_SIZE; c++)
    {
      for (int r = 0; r < Constants.FIELD_SIZE; r++)
      {
        // A cell is a hole when it lies outside cols or rows, or when its data row is short. For
        // example, with cols 6 and rows 7, columns 6 and 7 and row 7 are all holes.
        bool onBoard = c < level.cols && r < level.rows && r < level.items.Length && c < level.items[r].Length;
        LevelItem item = onBoard ? level.items[r][c] : null;
        if (item == null)
        {
          field.MainField[c, r] = ItemType.Hole;
          continue;
        }
        ReadCell(field, item, c, r);
        // Jars are made only in the Jar version and only under fish or random fish. A stone of 1
        // gives Jar, and 2 or more gives Jar2. Each cell counts as one jar, whatever its stone
        // value.
        if (type == LevelType.Jar && item.stone > 0 && IsFishCell(field.MainField[c, r]))
        {
          field.BackField[c, r] = item.stone > 1 ? ItemType.Jar2 : ItemType.Jar;
          jars++;
        }
      }
    }

    // Bonus levels fall through to term a, like Normal.
    LevelTerm term = type == LevelType.Jar ? level.terms.b : (type == LevelType.Time ? level.terms.c : level.terms.a);
    field.Task.Terms = new TermsData
    {
      Moves = term.moves,
      Time = term.time,
      Bronze = term.bronze,
      Silver = term.silver,
      Gold = term.gold
    };

    // The jar version asks for every jar; the others for the level's goals.
    if (jars > 0)
    {
      // A Jar version whose data has no stones under fish counts 0 jars, so it gets the normal
      // goals instead.
      field.Task.Tasks.Add(TaskType.jar, jars);
    }
    else
    {
      AddTargets(field, level.target_items);
    }
    return field;
  }

  private void ReadCell(LevelFieldData field, LevelItem item, int c, int r)
  {
    // The flags are checked in this order and the first true one wins; for example, a hole that is
    // also marked turtle stays a hole. With no flag set, the tile's type stands.
    ItemType type = GetTileType(item.tile);
    if (item.hole)
    {
      type = ItemType.Hole;
    }
    else if (item.turtle)
    {
      type = ItemType.Turtle;
    }
    else if (item.coral)
    {
      type = ItemType.Coral;
    }
    else if (item.actinia)
    {
      type = ItemType.Actinia;
    }
    else if (item.seaweed_sheaf)
    {
      type = ItemType.Sheaf;
    }
    else if (item.eelHole != null && item.eelHole.eel_hole)
    {
      type = ItemType.EelNest;
      field.EelNest[c, r] = new FieldEelNestData
      {
        Chance = item.eelHole.electric_chance,
        RoyalChance = item.eelHole.royal_chance,
        Period = item.eelHole.period
      };
    }
    field.MainField[c, r] = type;

    // The overlays are copied as read for every cell, whatever its type. The data's names map as
    // worm to Package, sand to Oil, lock to Aquarium, crate to Conch and bomb to Echinus.
    field.Package[c, r] = item.worm;
    field.Star[c, r] = item.star;
    field.Oil[c, r] = item.sand;
    field.Seaweed[c, r] = item.seaweed;
    field.Rocks[c, r] = item.rocks;
    field.Aquarium[c, r] = item.@lock;
    field.Conch[c, r] = item.crate;
    field.Echinus[c, r] = item.bomb;
    field.Crab[c, r] = item.crab;
    // A cell marked both royal and electric gets the royal eel.
    field.Eel[c, r] = item.royal_eel ? 2 : (item.electric_eel ? 1 : 0);

    // Only a positive hp makes a boss. The generator gets this cell as the top left of the boss's
    // block.
    if (item.octopus != null && item.octopus.hp > 0)
    {
      field.OctopusHP[c, r] = item.octopus.hp;
      BombTossGenerator generator = new BombTossGenerator();
      generator.ReadFromOctopusData(item.octopus, c, r);
      field.BombTossGenerators.Add(generator);
    }
  }

  /// <summary>
  /// A colour name gives that fish; boot, bottle, wheel and anchor give those pieces; anything else
  /// (usually empty or "random") a random fish.
  /// </summary>
  private ItemType GetTileType(string tile)
  {
    switch (tile)
    {
      case "red": return ItemType.FishRed;
      case "green": return ItemType.FishGreen;
      case "blue": return ItemType.FishBlue;
      case "yellow": return ItemType.FishYellow;
      case "purple": return ItemType.FishPurple;
      case "orange": return ItemType.FishOrange;
      case "white": return ItemType.FishWhite;
      case "boot": return ItemType.Boot;
      case "bottle": return ItemType.Bottle;
      case "wheel": return ItemType.Wheel;
      case "anchor": return ItemType.Anchor;
      default: return ItemType.RandomFish;
    }
  }

  private bool IsFishCell(ItemType type)
  {
    // RandomFish counts as a fish here because its colour is chosen only when the board is built.
    return type == ItemType.RandomFish || FieldController.IsFish(type);
  }

  /// <summary>
  /// Goals in the order of the data's keys, then the pieces that are counted on the board
  /// (fish in packages, boots, bottles, wheels and anchors).
  /// </summary>
  private void AddTargets(LevelFieldData field, LevelTargetItem targets)
  {
    Dictionary<TaskType, int> tasks = field.Task.Tasks;
    AddTask(tasks, TaskType.anyColor, targets.allcolor);
    AddTask(tasks, TaskType.red, targets.red);
    AddTask(tasks, TaskType.green, targets.green);
    AddTask(tasks, TaskType.blue, targets.blue);
    AddTask(tasks, TaskType.yellow, targets.yellow);
    AddTask(tasks, TaskType.purple, targets.purple);
    AddTask(tasks, TaskType.orange, targets.orange);
    AddTask(tasks, TaskType.white, targets.white);
    AddTask(tasks, TaskType.turtle, targets.turtle);
    AddTask(tasks, TaskType.star, targets.star);
    AddTask(tasks, TaskType.eel_royal, targets.royal_eel);
    AddTask(tasks, TaskType.eel, targets.electric_eel);
    AddTask(tasks, TaskType.bossSpecial, targets.octopus);
    AddTask(tasks, TaskType.crab, targets.crab);
    AddTask(tasks, TaskType.seaweed, targets.seaweed);

    // These are counted on the built grid, so holes and cells outside the board never add to them.
    // A package counts only on a fish cell.
    int packages = 0, boots = 0, bottles = 0, wheels = 0, anchors = 0;
    for (int c = 0; c < Constants.FIELD_SIZE; c++)
    {
      for (int r = 0; r < Constants.FIELD_SIZE; r++)
      {
        if (field.Package[c, r] && IsFishCell(field.MainField[c, r]))
        {
          packages++;
        }
        switch (field.MainField[c, r])
        {
          case ItemType.Boot: boots++; break;
          case ItemType.Bottle: bottles++; break;
          case ItemType.Wheel: wheels++; break;
          case ItemType.Anchor: anchors++; break;
        }
      }
    }
    AddTask(tasks, TaskType.package, packages);
    AddTask(tasks, TaskType.boot, boots);
    AddTask(tasks, TaskType.bottle, bottles);
    AddTask(tasks, TaskType.wheel, wheels);
    AddTask(tasks, TaskType.anchor, anchors);
  }

  private void AddTask(Dictionary<TaskType, int> tasks, TaskType type, int count)
  {
    // A count of 0 or less adds no goal, so the task lists only what the level asks for.
    if (count > 0)
    {
      tasks.Add(type, count);
    }
  }
  #endregion
}

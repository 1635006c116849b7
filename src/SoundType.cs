/// <summary>
/// Sound effects that SoundManager plays by type.
/// </summary>
public enum SoundType
{
  Bank,
  Bug,
  ButterflyCollected,
  Buttterfly,
  Click,
  Crate,
  Drop,
  Explosion,
  ExplosionBomb,
  LevelLoose,
  LevelStart,
  LevelWin,
  LightingCollected,
  Line1,
  Line2,
  Line3,
  Line4,
  Metal,
  MouseOver,
  Pithchfork,
  Plow,
  Sand,
  Score,
  Star,
  Stone,
  Swap,
  TargetsAll,
  Targret,
  Tornado,
  game_boss_damage,
  game_boss_death,
  game_boss_throw
}

using UnityEngine;

/// <summary>
/// Base of every board piece. It keeps the piece's cell, type and field, places it on the 80 px
/// grid, and by default reports each hit to the destroyer without being destroyed.
/// </summary>
public class BaseItem : MonoBehaviour
{
  public tk2dSprite MainSprite;
  public Transform MainGraphicsTransform;

  protected Transform _transform;
  protected TilesDestroyer _currentDestroyer;

  /// <summary>
  /// I is the column, J the row (0 at the top).
  /// </summary>
  public ItemCoords Coords { get; set; }
  public ItemType Type { get; set; }
  public FieldController MyFieldController { get; set; }

  /// <summary>
  /// True while the piece lies under a boss; fish hide their graphics then.
  /// </summary>
  public bool IsGrinchObject { get; private set; }

  protected virtual void Start()
  {
    GetTransform();
  }

  /// <summary>
  /// Caches the transform, so pooled pieces can use _transform before Start has run.
  /// </summary>
  public Transform GetTransform()
  {
    if (_transform == null)
    {
      _transform = transform;
    }
    return _transform;
  }

  public void Init(ItemCoords coords, Transform parent, ItemType type, FieldController fieldController)
  {
    GetTransform().parent = parent;
    InitAtPosition(coords, GetLocalPosition(coords), parent, type, fieldController);
  }

  public void InitAtPosition(ItemCoords coords, Vector3 localPosition, Transform parent, ItemType type, FieldController fieldController)
  {
    GetTransform().parent = parent;
    _transform.localPosition = localPosition;
    Coords = coords;
    Type = type;
    MyFieldController = fieldController;
    RefreshGraphics();
  }

  /// <summary>
  /// The cell's place under the field parent: 80 px per cell, rows going down. The piece keeps its
  /// own z, so crabs and eels stay in front of the tiles.
  /// </summary>
  public Vector3 GetLocalPosition(ItemCoords coords)
  {
    return new Vector3(coords.I * Constants.CELL_SIZE, -coords.J * Constants.CELL_SIZE, GetTransform().localPosition.z);
  }

  public void SetOctopus(bool isUnderOctopus)
  {
    IsGrinchObject = isUnderOctopus;
    RefreshGraphics();
  }

  protected virtual void RefreshGraphics()
  {
  }

  public virtual void Damage(TilesDestroyer destroyer)
  {
    destroyer.OnSingleTileDamaged(this, false);
  }

  public virtual void DamageAsCenter(TilesDestroyer destroyer)
  {
    Damage(destroyer);
  }

  public virtual void DamageAsNearItem(TilesDestroyer destroyer)
  {
    destroyer.OnSingleTileDamaged(this, false);
  }

  public virtual bool IsCanDamageBackField()
  {
    return true;
  }
}

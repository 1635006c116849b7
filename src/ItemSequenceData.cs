using System.Collections.Generic;

/// <summary>
/// The tiles that one item's destruction damages, split by how each is hit.
/// </summary>
public class ItemSequenceData
{
  public BaseItem MainItem;
  public List<BaseItem> DamageList;
  public List<BaseItem> CenterList;
  public List<BaseItem> NearList;
}

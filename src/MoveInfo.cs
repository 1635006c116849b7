/// <summary>
/// Pairs an item with the coordinates it should move to.
/// </summary>
public class MoveInfo
{
    public MovingItem Item;
    public ItemCoords Position;

    public MoveInfo(MovingItem item, ItemCoords position)
    {
        Item = item;
        Position = position;
    }
}

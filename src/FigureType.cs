/// <summary>
/// The special kind of a fish, made by the shape of its match. Simple is a plain fish.
/// </summary>
public enum FigureType
{
  Simple = 0,
  Cross,
  LongHorizontal,
  LongVertical,
  SuperLong,
  SixStarHorizontal,
  SixStarVertical,
  EigthStar
}

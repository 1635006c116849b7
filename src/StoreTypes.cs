/// <summary>
/// Stores named in the payment configuration; the name is the store's "type".
/// </summary>
public enum StoreTypes
{
  GooglePlay
}

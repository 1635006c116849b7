using OnePF;

/// <summary>
/// A billing purchase to be checked, with the default price and the purchase type of its item.
/// </summary>
public class OpenIabPaymentCheckItem : IPaymentCheckItem
{
  private Purchase _purchase;
  private float _price;
  private PurchaseType _type;

  public OpenIabPaymentCheckItem(Purchase purchase, float price, PurchaseType type)
  {
    _purchase = purchase;
    _price = price;
    _type = type;
  }

  public string Sku
  {
    get { return _purchase.Sku; }
  }

  public Purchase GetPurchase()
  {
    return _purchase;
  }

  public string GetOrderId()
  {
    return _purchase.OrderId;
  }

  public string GetPackageName()
  {
    return _purchase.PackageName;
  }

  public string GetProductId()
  {
    return _purchase.Sku;
  }

  public string GetToken()
  {
    return _purchase.Token;
  }

  public float GetPrice()
  {
    return _price;
  }

  public PurchaseType GetPurhaseType()
  {
    return _type;
  }
}

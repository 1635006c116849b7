/// <summary>
/// Holds the settings every offer shares: whether it is active and its analytics name. Both are set
/// only through ReadFromJson.
/// </summary>
public class BaseOfferData
{
    private string _analyticsName;

    public bool Active { get; private set; }

    public virtual void ReadFromJson(JsonObject.JSON jsonObject)
    {
        Active = jsonObject.ToBoolean("active");
        _analyticsName = jsonObject.ToString("analytics_name");
    }

    public virtual string GetAnalyticsName()
    {
        return _analyticsName;
    }
}

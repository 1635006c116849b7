// Stand-in for the event tracker's SimpleJSON (MobileTrackerSimpleJSON): JSON nodes parsed and written by Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MobileTrackerSimpleJSON
{
  /// <summary>A JSON value: object, array, string, number, bool or null. ToString gives compact JSON text.</summary>
  public class JSONNode
  {
    private readonly JToken Token;

    private JSONNode(JToken token)
    {
      Token = token;
    }

    public static JSONNode Parse(string aJSON)
    {
      var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None };
      return new JSONNode(JToken.Load(reader));
    }

    /// <summary>The member of an object (null when missing).</summary>
    public JSONNode this[string aKey]
    {
      get
      {
        var token = Token is JObject ? Token[aKey] : null;
        return token != null ? new JSONNode(token) : null;
      }
    }

    /// <summary>The text of a plain value ("" for objects and arrays).</summary>
    public string Value
    {
      get { var v = Token as JValue; return v != null && v.Value != null ? System.Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture) : ""; }
    }

    public override string ToString()
    {
      return Token.ToString(Formatting.None);
    }
  }
}

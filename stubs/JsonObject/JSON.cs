// Stand-in for the JsonObject library (JsonObject.JSON): a JSON object as a dictionary of fields, parsed and written by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonObject
{
  /// <summary>
  /// A JSON object. Fields hold strings, numbers, bools, nested JSON, arrays or lists and DateTime
  /// values (written in the round-trip ISO form that DateTime.Parse reads in any culture). Read back,
  /// a missing key gives "", 0, false, null (ToJSON) or an empty array.
  /// </summary>
  public class JSON
  {
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public Dictionary<string, object> fields = new Dictionary<string, object>();

    public JSON()
    {
    }

    public JSON(string text)
    {
      serialized = text;
    }

    public object this[string key]
    {
      set { fields[key] = value; }
    }

    /// <summary>The JSON text; setting it parses the text (empty text is an empty object).</summary>
    public string serialized
    {
      get { return ToToken(this).ToString(Formatting.None); }
      set
      {
        fields = new Dictionary<string, object>();
        if (string.IsNullOrWhiteSpace(value))
        {
          return;
        }
        var reader = new JsonTextReader(new StringReader(value)) { DateParseHandling = DateParseHandling.None };
        fields = ((JSON)FromToken(JObject.Load(reader))).fields;
      }
    }

    public override string ToString()
    {
      return serialized;
    }

    public string ToString(string key)
    {
      return Convert<string>(Get(key)) ?? "";
    }

    public int ToInt(string key)
    {
      return Convert<int>(Get(key));
    }

    public float ToFloat(string key)
    {
      return Convert<float>(Get(key));
    }

    public bool ToBoolean(string key)
    {
      return Convert<bool>(Get(key));
    }

    public JSON ToJSON(string key)
    {
      return Get(key) as JSON;
    }

    public T[] ToArray<T>(string key)
    {
      var list = Get(key) as IEnumerable;
      if (list == null || list is string)
      {
        return new T[0];
      }
      return list.Cast<object>().Select(Convert<T>).ToArray();
    }

    private object Get(string key)
    {
      object value;
      return key != null && fields.TryGetValue(key, out value) ? value : null;
    }

    private static T Convert<T>(object value)
    {
      if (value == null)
      {
        return default(T);
      }
      if (value is T)
      {
        return (T)value;
      }
      Type type = typeof(T);
      try
      {
        if (type == typeof(string))
        {
          if (value is DateTime)
          {
            return (T)(object)((DateTime)value).ToString("o", Inv);
          }
          if (value is bool)
          {
            return (T)(object)((bool)value ? "true" : "false");
          }
          return (T)(object)(value is IConvertible ? ((IConvertible)value).ToString(Inv) : ToToken(value).ToString(Formatting.None));
        }
        if (type == typeof(bool))
        {
          var text = value as string;
          return (T)(object)(text != null ? text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) : System.Convert.ToDouble(value, Inv) != 0);
        }
        if (type.IsPrimitive || type == typeof(decimal))
        {
          return (T)System.Convert.ChangeType(value is bool ? ((bool)value ? 1 : 0) : value, type, Inv);
        }
      }
      catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
      {
      }
      return default(T);
    }

    private static JToken ToToken(object value)
    {
      if (value == null)
      {
        return JValue.CreateNull();
      }
      var json = value as JSON;
      if (json != null)
      {
        var obj = new JObject();
        foreach (var pair in json.fields)
        {
          obj[pair.Key] = ToToken(pair.Value);
        }
        return obj;
      }
      if (value is DateTime || value is DateTimeOffset)
      {
        return new JValue(((IFormattable)value).ToString("o", Inv));
      }
      if (value is string)
      {
        return new JValue((string)value);
      }
      if (value is Enum)
      {
        return new JValue(System.Convert.ToInt64(value, Inv));
      }
      var dict = value as IDictionary;
      if (dict != null)
      {
        var obj = new JObject();
        foreach (DictionaryEntry entry in dict)
        {
          obj[System.Convert.ToString(entry.Key, Inv)] = ToToken(entry.Value);
        }
        return obj;
      }
      var list = value as IEnumerable;
      if (list != null)
      {
        return new JArray(list.Cast<object>().Select(ToToken));
      }
      return value is IConvertible ? new JValue(value) : JToken.FromObject(value);
    }

    private static object FromToken(JToken token)
    {
      switch (token.Type)
      {
        case JTokenType.Object:
          var json = new JSON();
          foreach (var property in (JObject)token)
          {
            json.fields[property.Key] = FromToken(property.Value);
          }
          return json;
        case JTokenType.Array:
          return token.Select(FromToken).ToList();
        case JTokenType.Null:
        case JTokenType.Undefined:
          return null;
        default:
          return ((JValue)token).Value;
      }
    }
  }
}

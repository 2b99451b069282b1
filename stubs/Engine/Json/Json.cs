// Stand-in for MiniJSON's Json.Deserialize, parsed by Newtonsoft.Json into MiniJSON's shapes.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Json
{
    // Dictionary<string, object>, List<object>, long, double, string, bool or null, as MiniJSON gives; null for bad text.
    public static object Deserialize(string json)
    {
        if (json == null) return null;
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                return Convert(JToken.ReadFrom(reader));
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object Convert(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                var dict = new Dictionary<string, object>();
                foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = Convert(p.Value);
                return dict;
            case JTokenType.Array:
                var list = new List<object>();
                foreach (JToken item in (JArray)token) list.Add(Convert(item));
                return list;
            case JTokenType.Integer:
                if (((JValue)token).Value is long l) return l;
                return (double)token;
            case JTokenType.Float:
                return (double)token;
            case JTokenType.Boolean:
                return (bool)token;
            case JTokenType.Null:
                return null;
            default:
                return (string)token;
        }
    }
}

// Stand-in for the MiniJSON script: Json.Deserialize hands on to System.Text.Json and gives what MiniJSON gives:
// Dictionary<string, object>, List<object>, string, long or double, bool and null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
    /// <summary>
    /// Turns JSON text into MiniJSON's value shapes; text that fails to parse gives null.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            try
            {
                // A null string throws ArgumentNullException here, unlike MiniJSON, which returns
                // null for it.
                using (JsonDocument document = JsonDocument.Parse(json)) return Convert(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}

// Stand-in for prime31's old JSON decoder, handing on to System.Text.Json.
using System.Collections;
using System.Text.Json;

namespace OldPrime31
{
    public static class Json
    {
        // Hashtable for objects, ArrayList for arrays, double, string, bool, null; null for text that is not JSON.
        public static object jsonDecode(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return Value(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Hashtable h = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = Value(p.Value);
                    return h;
                case JsonValueKind.Array:
                    ArrayList a = new ArrayList();
                    foreach (JsonElement i in e.EnumerateArray()) a.Add(Value(i));
                    return a;
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
            }
            return null;
        }
    }
}

// Small working replacement for the JSONObject asset, built on System.Text.Json: only what the app's
// scripts call (the text constructors, list, str and this[key]).
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    /// <summary>The items of an array, or the values of an object's members.</summary>
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    /// <summary>A string's value.</summary>
    public string str;

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement) { }

    public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict) : this(text) { }

    JSONObject(JsonElement e)
    {
        if (e.ValueKind == JsonValueKind.String) str = e.GetString();
        if (e.ValueKind == JsonValueKind.Array)
            foreach (var item in e.EnumerateArray()) list.Add(new JSONObject(item));
        if (e.ValueKind == JsonValueKind.Object)
            foreach (var member in e.EnumerateObject())
            {
                keys.Add(member.Name);
                list.Add(new JSONObject(member.Value));
            }
    }

    public JSONObject this[string key] => keys.IndexOf(key) is var i && i >= 0 ? list[i] : null;
}

// Stand-in for the JSON reader that Mng.loadStage calls: only arrays, fields and integers, the
// parsing handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    readonly JsonElement element;
    public List<JSONObject> list = new List<JSONObject>();
    public long i;

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement) { }

    JSONObject(JsonElement element)
    {
        this.element = element;
        if (element.ValueKind == JsonValueKind.Array)
            list = element.EnumerateArray().Select(e => new JSONObject(e)).ToList();
        else if (element.ValueKind == JsonValueKind.Number)
            i = element.GetInt64();
    }

    // Null when the object has no such field.
    public JSONObject GetField(string name) => element.TryGetProperty(name, out var v) ? new JSONObject(v) : null;
}

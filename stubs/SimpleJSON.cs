// A stand-in for the SimpleJSON library: the members that LeaderBoard calls, handing on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON;

/// <summary>A JSON value; a missing key or index gives a node whose Value is "", AsInt 0 and Count 0.</summary>
public class JSONNode
{
	private readonly JsonElement element;

	private JSONNode(JsonElement element) => this.element = element;

	public static JSONNode Parse(string text) => new(JsonDocument.Parse(text).RootElement);

	public JSONNode this[string key] => new(this.element.ValueKind == JsonValueKind.Object && this.element.TryGetProperty(key, out JsonElement value) ? value : default);

	public JSONNode this[int index] => new(this.element.ValueKind == JsonValueKind.Array ? this.element[index] : default);

	public string Value => this.element.ValueKind switch
	{
		JsonValueKind.String => this.element.GetString(),
		JsonValueKind.Number => this.element.GetRawText(),
		_ => string.Empty,
	};

	public int AsInt => int.TryParse(this.Value, out int value) ? value : 0;

	public int Count => this.element.ValueKind == JsonValueKind.Array ? this.element.GetArrayLength() : 0;
}

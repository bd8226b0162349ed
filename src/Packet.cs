using System.Collections.Generic;
using System.Text;

/// <summary>
/// One message to the game server: its type under "t", then string values in the order they are
/// set, written as one line of JSON.
/// </summary>
public class Packet
{
	private List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();

	public Packet(string type)
	{
		Set("t", type);
	}

	public void Set(string key, string value)
	{
		values.Add(new KeyValuePair<string, string>(key, value));
	}

	public string ToJson()
	{
		StringBuilder sb = new StringBuilder("{");
		for (int i = 0; i < values.Count; i++)
		{
			if (i > 0) sb.Append(',');
			Quote(sb, values[i].Key);
			sb.Append(':');
			Quote(sb, values[i].Value);
		}
		return sb.Append('}').ToString();
	}

	static void Quote(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s ?? string.Empty)
		{
			if (c == '"' || c == '\\') sb.Append('\\').Append(c);
			else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		sb.Append('"');
	}
}

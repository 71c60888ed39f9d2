// JSON writer replacement (JSONObject): builds a flat JSON object from named fields, as PayScene writes its payment info.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

	public void AddField(string name, string value)
	{
		fields.Add(new KeyValuePair<string, string>(name, value == null ? "null" : Quote(value)));
	}

	public void AddField(string name, int value)
	{
		fields.Add(new KeyValuePair<string, string>(name, value.ToString(CultureInfo.InvariantCulture)));
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder("{");
		for (int i = 0; i < fields.Count; i++)
		{
			if (i > 0)
			{
				sb.Append(',');
			}
			sb.Append(Quote(fields[i].Key)).Append(':').Append(fields[i].Value);
		}
		return sb.Append('}').ToString();
	}

	private static string Quote(string s)
	{
		StringBuilder sb = new StringBuilder("\"");
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						sb.Append(c);
					}
					break;
			}
		}
		return sb.Append('"').ToString();
	}
}

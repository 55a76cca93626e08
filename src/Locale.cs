/// <summary>
/// Texts of the settings file by key; a missing key shows as itself.
/// </summary>
public static class Locale
{
	public static string GetString(string key)
	{
		string text;
		if (PriveLio.Platform.locale != null && PriveLio.Platform.locale.TryGetValue(key, out text)) return text;
		return key;
	}
}

/*
 * Reads JSON resources from the Resources folder beside the running program with one shared set of
 * serializer options, then calls the result's LoadRecords so saved progress is applied after the
 * static data.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataBuilder
{
	public interface IRecordLoader
	{
		void LoadRecords();
	}

	public static class Loader
	{
		/// <summary>
		/// IncludeFields is needed because the data classes use public fields, not properties;
		/// enums are read and written by name.
		/// </summary>
		public static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

		public static string ResourcePath(string name)
		{
			return Path.Combine(AppContext.BaseDirectory, "Resources", name);
		}

		/// <summary>
		/// Reads Resources/{type name}.json, then the saved records.
		/// </summary>
		public static T Load<T>() where T : IRecordLoader
		{
			T data = JsonSerializer.Deserialize<T>(File.ReadAllText(ResourcePath(typeof(T).Name + ".json")), options);
			data.LoadRecords();
			return data;
		}
	}
}

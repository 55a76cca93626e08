/// <summary>
/// The level data with the player's records, loaded on first use.
/// </summary>
public class DataContainer<T> where T : class, DataBuilder.IRecordLoader
{
	private static T data;

	public static T Data
	{
		get {
			if (data == null) data = DataBuilder.Loader.Load<T>();
			return data;
		}
	}
}

/// <summary>
/// The social network's answer about the player.
/// </summary>
public class MyInfo
{
	public string id;
	public string first_name;
	public Picture picture;

	public class Picture
	{
		public PictureData data;
	}

	public class PictureData
	{
		public string url;
	}
}

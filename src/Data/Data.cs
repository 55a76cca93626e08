using System.Text.Json;
using UnityEngine;

namespace Data
{
	/// <summary>
	/// A piece of the level data with a record of the player's progress, saved to PlayerPrefs under key.
	/// </summary>
	public class ContextBase<TRecord> where TRecord : new()
	{
		public string key;
		public TRecord record = new TRecord();

		public void LoadContext(string _key)
		{
			key = _key;
			string saved = PlayerPrefs.GetString(key, string.Empty);
			if (saved != string.Empty)
				record = JsonSerializer.Deserialize<TRecord>(saved, DataBuilder.Loader.options);
		}

		public void SaveContext()
		{
			PlayerPrefs.SetString(key, JsonSerializer.Serialize(record, DataBuilder.Loader.options));
		}
	}

	public class Root : DataBuilder.IRecordLoader
	{
		public Packageset[] packagesets;
		public Options options = new Options();

		public Packageset currentPackageset;
		public Package currentPackage;
		public Level currentLevel;

		/// <summary>
		/// Keys follow the indexes, so two sets of one name keep their own records.
		/// </summary>
		public void LoadRecords()
		{
			options.LoadContext("Options");
			for (int s = 0; s < packagesets.Length; s++)
			{
				packagesets[s].LoadContext("Packageset" + s);
				for (int p = 0; p < packagesets[s].packages.Length; p++)
				{
					Package package = packagesets[s].packages[p];
					package.LoadContext("Package" + s + "_" + p);
					for (int l = 0; l < package.levels.Length; l++)
					{
						package.levels[l].num = l;
						package.levels[l].LoadContext("Level" + s + "_" + p + "_" + l);
					}
				}
			}
		}
	}

	public class Packageset : ContextBase<Packageset.Record>
	{
		public string name;
		public Package[] packages;

		public class Record
		{
			public bool isUnlockedPackageset;
			// pages[0] is the page the level menu opens on.
			public int[] pages = new int[1];
		}
	}

	public class Package : ContextBase<Package.Record>
	{
		public string name;
		public Level[] levels;

		public class Record
		{
			public bool isUnlockedPackage;
		}
	}

	public class Level : ContextBase<Level.Record>
	{
		public int num;
		public int width;
		public int height;
		// The cells (y * width + x, y = 0 the bottom row) of each block; the first block is the red one.
		public int[][] level;
		// Steps {x, y, code}: the moved block's top-left cell, then direction * 10 + cells.
		public int[][] solution;

		public class Record
		{
			// 9999 means not cleared.
			public int bestmove = 9999;
			public int star;
			public bool crown;
			public bool unlock;
		}
	}

	public class Options : ContextBase<Options.Record>
	{
		public class Record
		{
			public bool sfx = true;
			public bool isFacebookFirst = true;
		}
	}
}

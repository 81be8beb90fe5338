using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The player's progress, kept in one file under Application.persistentDataPath. It is read on the
/// first use of data (a new save when there is no file) and written by Save().
/// </summary>
public class SavesLoader
{
	public const int WORLD_COUNT = 8;
	public const int LEVEL_COUNT = 10;

	public class LevelRecord
	{
		public bool unlocked = false;
		public int deathCount = 0;
		// Indexed by miniTVBehaviour.miniTVLevelIndex.
		public bool[] miniTVunlocked = new bool[3];
		public bool[] BIGTVunlocked = new bool[5];

		/// <summary>
		/// One star a mini TV ever freed in this level, so 0 to 3.
		/// </summary>
		public int GetStarCount()
		{
			int count = 0;
			foreach (bool freed in miniTVunlocked)
				if (freed)
					count++;
			return count;
		}
	}

	public class WorldRecord
	{
		public bool unlocked = false;
		public LevelRecord[] levelArray = new LevelRecord[LEVEL_COUNT];

		/// <summary>
		/// The current level's record in this world.
		/// </summary>
		public LevelRecord level
		{
			get { return levelArray[data.currentLevelIndex]; }
		}

		public WorldRecord()
		{
			for (int i = 0; i < levelArray.Length; i++)
				levelArray[i] = new LevelRecord();
		}
	}

	public class SaveData
	{
		/// <summary>
		/// Level index across worlds, ten a world: 23 is world 2, level 3 (both zero-based). The
		/// world and level below are read from it, so they always name the same level.
		/// </summary>
		public int currentLevel = 0;
		public WorldRecord[] worldArray = new WorldRecord[WORLD_COUNT];

		public int outfit = 0;
		public int[] outfitUnlocked = new int[8];
		public bool outfitNotif = false;
		// Charges owned, indexed by PowerUpManager.powerUp.
		public int[] inventoryPowers = new int[6];
		// The power of each in-level button, -1 for an empty slot.
		public int[] powerUpSelected = new int[] { -1, -1 };
		public bool musicEnabled = true;

		public float ach_PLAYTIME = 0;
		public int ach_DEATHCOUNT = 0;
		public int ach_MINITVCOUNT = 0;
		public int ach_BIGTVCOUNT = 0;
		public int ach_CANNONCOUNT = 0;
		public int ach_CIRCUITCOUNT = 0;
		public int ach_DODGECOUNT = 0;
		public int ach_JUMPCOUNT = 0;
		public int ach_LIANECOUNT = 0;
		public int ach_SLIDECOUNT = 0;

		public int currentWorldIndex
		{
			get { return currentLevel / LEVEL_COUNT; }
		}

		public int currentLevelIndex
		{
			get { return currentLevel % LEVEL_COUNT; }
		}

		public WorldRecord world
		{
			get { return worldArray[currentWorldIndex]; }
		}

		public LevelRecord level
		{
			get { return world.level; }
		}

		/// <summary>
		/// A new save: the first level of the first world and the two first outfits.
		/// </summary>
		public SaveData()
		{
			for (int i = 0; i < worldArray.Length; i++)
				worldArray[i] = new WorldRecord();
			worldArray[0].unlocked = true;
			worldArray[0].levelArray[0].unlocked = true;
			outfitUnlocked[0] = 1;
			outfitUnlocked[1] = 1;
		}

		/// <summary>
		/// Called when the current level is finished: opens the next level, and after the last level
		/// of a world the next world.
		/// </summary>
		public void UnlockNextLevel()
		{
			int next = currentLevel + 1;
			if (next / LEVEL_COUNT < worldArray.Length)
			{
				worldArray[next / LEVEL_COUNT].unlocked = true;
				worldArray[next / LEVEL_COUNT].levelArray[next % LEVEL_COUNT].unlocked = true;
			}
		}
	}

	private static SaveData _data = null;

	public static SaveData data
	{
		get
		{
			if (_data == null)
				Load();
			return _data;
		}
	}

	static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "save.xml"); }
	}

	static void Load()
	{
		if (File.Exists(FilePath))
		{
			using (FileStream stream = File.OpenRead(FilePath))
				_data = (SaveData)new XmlSerializer(typeof(SaveData)).Deserialize(stream);
		}
		else
			_data = new SaveData();
	}

	public static void Save()
	{
		using (FileStream stream = File.Create(FilePath))
			new XmlSerializer(typeof(SaveData)).Serialize(stream, data);
	}
}

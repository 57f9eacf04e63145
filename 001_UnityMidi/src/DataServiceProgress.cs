using UnityEngine;

/// <summary>
/// A song's play progress (ProgressTable.db).
/// </summary>
public class SongProgress
{
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	public string TargetSong { get; set; }
	public float Completeness { get; set; }
}

/// <summary>
/// Single shared access point to the progress table, created on first use and emptied on logout.
/// </summary>
public class DataServiceProgress
{
	private SQLiteConnection _connection;
	private static DataServiceProgress _instance;

	private DataServiceProgress()
	{
		string dbPath = string.Format(@"{0}/{1}", Application.temporaryCachePath, "ProgressTable.db");
		_connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
		_connection.CreateTable<SongProgress>();
	}

	public static DataServiceProgress getInstance()
	{
		if (_instance == null)
		{
			_instance = new DataServiceProgress();
		}
		return _instance;
	}

	public void deleteAllProgress()
	{
		_connection.DeleteAll<SongProgress>();
	}
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Single shared access point to the songs table, created on first use.
/// </summary>
public class DataServiceSongs
{
	private SQLiteConnection _connection;
	private static DataServiceSongs _instance;

	private DataServiceSongs()
	{
		string dbPath = string.Format(@"{0}/{1}", Application.temporaryCachePath, "SongsTable.db");
		_connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
		_connection.CreateTable<Song>();
	}

	public static DataServiceSongs getInstance()
	{
		if (_instance == null)
		{
			_instance = new DataServiceSongs();
		}
		return _instance;
	}

	public Song GetSongByName(string targetSong)
	{
		return _connection.Table<Song>().Where(x => x.TargetSong == targetSong).FirstOrDefault();
	}

	public void InsertSong(Song song)
	{
		_connection.Insert(song);
	}

	public List<Song> GetSongsByChapter(int chapter)
	{
		return _connection.Table<Song>().Where(x => x.Chapter == chapter).OrderBy(x => x.Id).ToList();
	}

	public void UnlockSong(string targetSong)
	{
		_connection.Execute("update Song set Unlock = ? where TargetSong = ?", true, targetSong);
	}

	/// <summary>
	/// True when no song of the first chapter (Chapter 0) is still locked.
	/// </summary>
	public bool CheckSongsInChapterOneUnlocked()
	{
		return _connection.Table<Song>().Where(x => x.Chapter == 0 && x.Unlock == false).Count() == 0;
	}

	/// <summary>
	/// Marks or clears the song bonus retry for one difficulty: 0 easy, 1 normal, 2 hard.
	/// </summary>
	public void SetNeedRetry(string targetSong, int level, bool needRetry)
	{
		string column;
		switch (level)
		{
		case 0: column = "NeedRetryEasy"; break;
		case 1: column = "NeedRetryNormal"; break;
		case 2: column = "NeedRetryHard"; break;
		default: return;
		}
		_connection.Execute("update Song set " + column + " = ? where TargetSong = ?", needRetry, targetSong);
	}

	public void deleteAllSong()
	{
		_connection.DeleteAll<Song>();
	}
}

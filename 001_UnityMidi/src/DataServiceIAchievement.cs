/*
 * Stores achievement completion records in a local SQLite file under Unity's temporary cache path,
 * through one lazily created shared instance. The constructor opens or creates the file and the
 * AchievementCompleted table, so callers need only call getInstance before inserting, looking up
 * by achieveId, updating or listing records.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using SQLite4Unity3d;
using System.Linq;

public class DataServiceIAchievement
{
    private SQLiteConnection _connection;
    private static DataServiceIAchievement _instance;

    private DataServiceIAchievement()
    {
        string databaseName = "IAchievementTable.db";

        string dbPath = string.Format(@"{0}/{1}", Application.temporaryCachePath, databaseName);
        _connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        // Creates the table only when it is absent, so existing records survive each app start.
        _connection.CreateTable<AchievementCompleted>();
    }
	public static DataServiceIAchievement getInstance()
    {
        if (_instance == null)
        {
            _instance = new DataServiceIAchievement();
        }
        return _instance;
    }
    public void InsertIAchievemtn(AchievementCompleted item)
    {
        _connection.Insert(item);
    }
    public AchievementCompleted GetAchievementById(string achievementId)
    {
        // Returns null when no record has that id; if several share it, the first one found is
        // returned.
        return _connection.Table<AchievementCompleted>().Where(x => x.achieveId == achievementId).FirstOrDefault();
    }

    public void UpdataIAchievement(AchievementCompleted item)
    {
       // Update finds the row by the item's primary key, so the item must come from this table or
       // carry its key.
       _connection.Update(item);
    }

    public List<AchievementCompleted> GetAllAchievementI()
    {
        var items = _connection.Table<AchievementCompleted>();

        List<AchievementCompleted> results = new List<AchievementCompleted>();
        foreach (var item in items)
        {
            results.Add(item);
        }
        return results;
    }

    public void deleteAllCompleted()
    {
        if (_connection.Table<AchievementCompleted>().Count() > 0)
        {
            _connection.DeleteAll<AchievementCompleted>();
        }
    }
}

/*
 * Keeps one Player row in a local SQLite file and mirrors it in a cached object, shared through a
 * lazily created single instance. The constructor opens or creates the table and loads the cached
 * player, inserting a default row when none exists. UpdatePlayer replaces the whole row. The
 * per-field setters run a one-column SQL update and then copy the value onto the cached object, so
 * later GetPlayer calls see it without rereading. DeletePlayer empties the table and the cache,
 * and the next read starts a fresh default row.
 */
using UnityEngine;
using System.IO;
using SQLite4Unity3d;
using System.Linq;
using System;

public class DataServicePlayer
{
    #region PRIVATE MEMBERS

    private Player _player;
    private SQLiteConnection _connection;

    private static DataServicePlayer _instance;
    #endregion

    #region CONSTRUCTION

    private DataServicePlayer()
    {
        string databaseName = "PlayerTable.db";

        string dbPath = string.Format(@"{0}/{1}", Application.temporaryCachePath, databaseName);
        _connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        _connection.CreateTable<Player>();

        // Loading here makes sure a row exists from the first getInstance call onward.
        _player = GetPlayer();
    }

    public static DataServicePlayer getInstance()
    {
        if (_instance == null)
        {
            _instance = new DataServicePlayer();
        }
        return _instance;
    }
    #endregion

    #region PUBLIC METHODS
    public void UpdatePlayer(Player player)
    {
        if (player == null)
        {
            return;
        }
        // The table is kept to one row: when it is empty the player is inserted, otherwise the
        // caller's object takes the existing row's Id so Update overwrites that row instead of
        // adding another.
        if(_connection.Table<Player>().Count() == 0 )
        {
            _connection.Insert(player);
        }
        else
        {
            player.Id = _connection.Table<Player>().First().Id;
            _connection.Update(player);
        }
        // Caching the passed object means later setters change this same instance.
        this._player = player;
    }

    public Player GetPlayer()
    {
        // The cache is loaded only once, and reads do not touch the database again until
        // DeletePlayer clears it.
        if (_player == null)
        {
            if (_connection.Table<Player>().Count() == 0)
            {
                Player player = new Player();
                _connection.Insert(player);
            }
            _player = _connection.Table<Player>().First();
        }
        return _player;
    }

    public void DeletePlayer()
    {
        if (_connection.Table<Player>().Count() > 0)
        {
            _connection.DeleteAll<Player>();
        }
        // Clearing the cache makes the next GetPlayer insert and return a new default row.
        _player = null;
    }

    public void UpdateTotalScore(int totalScore)
    {
        // Each Update* method writes only its own column, to the row that GetPlayer caches (or
        // inserts after DeletePlayer).
        if (GetPlayer() != null)
        {
            string update = "update Player set totalScore = ? where Id = ?";
            _connection.Execute(update, totalScore, _player.Id);
        }
        // Setting the field on the cached object keeps it in step with the row just written.
        this.GetPlayer().totalScore = totalScore;
    }

    public void UpdateExp(int exp)
    {
        if (GetPlayer() != null)
        {
            string update = "update Player set exp = ? where Id = ?";
            _connection.Execute(update, exp, _player.Id);
        }
        this.GetPlayer().exp = exp;
    }

    public void UpdateLevel(int level)
    { 
        if (GetPlayer() != null)
        {
            string update = "update Player set level = ? where Id = ?";
            _connection.Execute(update, level, _player.Id);
        }
        this.GetPlayer().level = level;
    }
    public void UpdateGender(int num)
    {
        if (GetPlayer() != null)
        {
            string update = "update Player set gender = ? where Id = ?";
            _connection.Execute(update, num, _player.Id);
        }
        this.GetPlayer().gender = num;
    }
    public void UpdateAvatarStyle(string style)
    {
        if (GetPlayer() != null)
        {
            string update = "update Player set style = ? where Id = ?";
            _connection.Execute(update, style, _player.Id);
        }
        this.GetPlayer().style = style;
    }

    public void UpdateGold(int gold)
    {
        // A value of -1 is treated as no value and leaves both the row and the cache unchanged.
        if (gold == -1)
            return;
        if (GetPlayer() != null)
        {
            string update = "update Player set coinsCount = ? where Id = ?";
            _connection.Execute(update, gold, _player.Id);
        }
        this.GetPlayer().coinsCount = gold;
    }

    public void UpdateUnlockMIDI(bool unlock)
    {
        if (!unlock)
        {
            Debug.Log("Are You Sure to set unlock midi to false???????");
        }
        if (GetPlayer() != null)
        {
            string update = "update Player set midiUnlock = ? where Id = ?";
            _connection.Execute(update, unlock, _player.Id);
        }
        this.GetPlayer().midiUnlock = unlock;
    }

    public void UpdateFirstChargeStatus(bool charged)
    {
        if (!charged)
        {
            Debug.Log("Are You Sure to set unlock midi to false???????");
        }
        if (GetPlayer() != null)
        {
            string update = "update Player set firstCharge = ? where Id = ?";
            _connection.Execute(update, charged, _player.Id);
        }
        this.GetPlayer().firstCharge = charged;
    }

    public static bool IsPlayerLogin(Player player)
    {
        if(player == null)
        {
            return false;
        }
        // Both 0 and -1 count as logged out; for example, uid 42 gives true and uid -1 gives
        // false.
        return (player.uid != 0) && (player.uid != -1);
    }
    #endregion


}

// Stand-in for the game's HTTP server (not rebuilt): see README.md.
using System.Text.Json;
using Answer = System.Collections.Generic.Dictionary<string, object>;

public class GameServer
{
    // The stand-in's own rules.
    public const int NEW_ACCOUNT_GOLD = 1000;
    public const int SONG_PRICE = 300;
    public const int MIDI_UNLOCK_PRICE = 800;
    public const int ACHIEVEMENT_BONUS = 50;
    public const int LEVEL_UP_BONUS = 100;
    public const int STAR_BONUS = 20;
    public const int VIDEO_REWARD = 30;
    public const int VIDEOS_PER_DAY = 3;

    // The game's own codes (NetworkInterfaceManager).
    const int SUCCESS = 200, FAILED = 500, SONG_ALREADY_UNLOCK_SUCCESS = 211, SONG_NOT_EXIST = 101,
        PASSWORD_ERROR = 102, SONG_ALREADY_UNLOCKED = 103, SERVER_ERROR = 104, NO_USER_ID = 111,
        ACCOUNT_IN_USING = 113, INVALID_TOKEN = 115, USERNAME_IS_NOT_EXIST = 116, USERNAME_IS_EXIST = 120,
        GOLD_NOT_ENOUGH = 140, INVALIDATE_RECIPTE = 143;

    class Account
    {
        public int Uid, Gold = NEW_ACCOUNT_GOLD, Level, VideosLeft = VIDEOS_PER_DAY;
        public string Name = "", Token = "", Sex = "1";
        public string? Password, Imei, FbId;
        public bool MidiUnlock, FirstCharge;
        public DateTime VideoDay = DateTime.Today;
        public HashSet<string> Songs = new(), Achievements = new();
    }

    readonly List<Account> accounts = new();
    readonly Dictionary<string, bool> songs = new(); // TargetSong -> unlocked from the start

    public GameServer(string songsListPath)
    {
        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(songsListPath));
        foreach (JsonProperty chapter in doc.RootElement.EnumerateObject())
            foreach (JsonElement song in chapter.Value.GetProperty("SongsList").EnumerateArray())
                songs[song.GetProperty("TargetSong").GetString()!] = song.GetProperty("Unlock").GetBoolean();
    }

    public static void Map(WebApplication app, GameServer s)
    {
        void Get(string path, Func<Func<string, string>, Answer> handler) =>
            app.MapGet("/" + path, (HttpRequest r) => s.Reply(handler, k => r.Query[k].ToString()));
        void Post(string path, Func<Func<string, string>, Answer> handler) =>
            app.MapPost("/" + path, async (HttpRequest r) =>
            {
                IFormCollection form = r.HasFormContentType ? await r.ReadFormAsync() : FormCollection.Empty;
                return s.Reply(handler, k => form[k].ToString());
            });
        Get("regist", s.Register); // a guest's registration
        Post("regist", s.Register); // a user name's, with its password in the body
        Post("login", s.Login);
        Get("login_fb", s.LoginFacebook);
        Post("user/bind_fbid", s.BindFacebook);
        Get("gold/getGoldData", s.GetGold);
        Get("gold/donotcallthisConsumeGold", s.SpendGold);
        Post("gold/recharge_GooglePlay", f => Err(INVALIDATE_RECIPTE)); // a store receipt cannot be verified here
        Get("song/getSongPrice", s.SongPrice);
        Post("song/unlockSong", s.UnlockSong);
        Get("song/getUnlockSongs", s.UnlockedSongs);
        Post("achievement/unlockAchievement", s.Achievement);
        Post("user/level_upgrade", s.LevelUp);
        Post("song/getSongsReward", s.SongReward);
        Post("gold/adGetGold", s.VideoReward);
        Get("user/unlockMidi", s.UnlockMidi);
        Post("user/setFirstCharge", s.SetFirstCharge);
    }

    IResult Reply(Func<Func<string, string>, Answer> handler, Func<string, string> field)
    {
        lock (accounts) return Results.Json(handler(field));
    }

    static Answer Ok(params (string key, object value)[] fields)
    {
        Answer answer = new() { ["code"] = SUCCESS };
        foreach (var (key, value) in fields) answer[key] = value;
        return answer;
    }

    static Answer Err(int err) => new() { ["code"] = FAILED, ["err"] = err };

    Account NewAccount()
    {
        Account a = new() { Uid = accounts.Count + 1 };
        accounts.Add(a);
        return a;
    }

    Account? ByName(string name) => accounts.Find(a => a.Password != null && a.Name == name);
    Account? ByUid(string uid) => int.TryParse(uid, out int n) ? accounts.Find(a => a.Uid == n) : null;
    Account? ByToken(string token) => token == "" ? null : accounts.Find(a => a.Token == token);
    bool Unlocked(Account? a, string song) => songs[song] || (a != null && a.Songs.Contains(song));
    static string Sex(string sex) => sex == "0" ? "0" : "1";

    // Every login or registration gives the account a new token.
    static Answer LoggedIn(Account a)
    {
        a.Token = Guid.NewGuid().ToString("N");
        Answer answer = Ok(("token", a.Token), ("uid", a.Uid), ("username", a.Name), ("coinsCount", a.Gold),
            ("user_level", a.Level), ("midiUnlock", a.MidiUnlock ? 1 : 0), ("first_charge", a.FirstCharge ? 1 : 0), ("sex", a.Sex));
        if (a.Imei != null) answer["imei"] = a.Imei;
        return answer;
    }

    Answer Register(Func<string, string> f)
    {
        Account a;
        if (f("type") == "imei")
        {
            a = NewAccount();
            a.Imei = Guid.NewGuid().ToString("N");
            a.Name = "guest" + a.Uid;
            return LoggedIn(a);
        }
        if (ByName(f("username")) != null) return Err(USERNAME_IS_EXIST);
        a = NewAccount();
        a.Name = f("username");
        a.Password = f("password");
        a.Sex = Sex(f("sex"));
        return LoggedIn(a);
    }

    Answer Login(Func<string, string> f)
    {
        Account? a = ByName(f("username"));
        if (a == null) return Err(USERNAME_IS_NOT_EXIST);
        if (a.Password != f("password")) return Err(PASSWORD_ERROR);
        return LoggedIn(a);
    }

    // A Facebook id seen for the first time makes a new account.
    Answer LoginFacebook(Func<string, string> f)
    {
        Account? a = accounts.Find(x => x.FbId == f("fbid"));
        if (a == null)
        {
            a = NewAccount();
            a.FbId = f("fbid");
            a.Name = f("name");
            a.Sex = Sex(f("sex"));
        }
        return LoggedIn(a);
    }

    Answer BindFacebook(Func<string, string> f)
    {
        Account? a = ByUid(f("uid"));
        if (a == null) return Err(NO_USER_ID);
        if (accounts.Exists(x => x != a && x.FbId == f("fbid"))) return Err(ACCOUNT_IN_USING);
        a.FbId = f("fbid");
        return Ok();
    }

    Answer GetGold(Func<string, string> f)
    {
        Account? a = ByUid(f("uid"));
        return a == null ? Err(NO_USER_ID) : Ok(("last_gold", a.Gold));
    }

    Answer SpendGold(Func<string, string> f)
    {
        Account? a = ByUid(f("uid"));
        if (a == null) return Err(NO_USER_ID);
        if (!int.TryParse(f("gold_num"), out int n) || n < 0) return Err(SERVER_ERROR);
        if (n > a.Gold) return Err(GOLD_NOT_ENOUGH);
        a.Gold -= n;
        return Ok(("last_gold", a.Gold));
    }

    // Asked before login too (uid 0): then only the songs unlocked from the start count as unlocked.
    Answer SongPrice(Func<string, string> f)
    {
        string song = f("song_name");
        if (!songs.ContainsKey(song)) return Err(SONG_NOT_EXIST);
        Answer answer = Ok(("price", SONG_PRICE), ("song_name", song));
        if (Unlocked(ByUid(f("uid")), song)) answer["code"] = SONG_ALREADY_UNLOCK_SUCCESS;
        return answer;
    }

    Answer UnlockSong(Func<string, string> f)
    {
        Account? a = ByToken(f("token"));
        string song = f("song_name");
        if (a == null) return Err(INVALID_TOKEN);
        if (!songs.ContainsKey(song)) return Err(SONG_NOT_EXIST);
        if (Unlocked(a, song)) return Err(SONG_ALREADY_UNLOCKED);
        if (a.Gold < SONG_PRICE) return Err(GOLD_NOT_ENOUGH);
        a.Gold -= SONG_PRICE;
        a.Songs.Add(song);
        return Ok(("last_gold", a.Gold), ("song_name", song));
    }

    Answer UnlockedSongs(Func<string, string> f)
    {
        Account? a = ByUid(f("uid"));
        if (a == null) return Err(NO_USER_ID);
        return Ok(("songs_list", a.Songs.Select(song => new Answer { ["song_name"] = song }).ToList()));
    }

    Answer Achievement(Func<string, string> f)
    {
        Account? a = ByToken(f("token"));
        if (a == null) return Err(INVALID_TOKEN);
        if (a.Achievements.Add(f("achievementId"))) a.Gold += ACHIEVEMENT_BONUS;
        return Ok(("last_gold", a.Gold));
    }

    Answer LevelUp(Func<string, string> f)
    {
        Account? a = ByToken(f("token"));
        if (a == null) return Err(INVALID_TOKEN);
        if (!int.TryParse(f("level"), out int level)) return Err(SERVER_ERROR);
        int bonus = 0;
        if (level > a.Level)
        {
            a.Level = level;
            bonus = LEVEL_UP_BONUS;
            a.Gold += bonus;
        }
        return Ok(("last_gold", a.Gold), ("level_up_gold", bonus));
    }

    Answer SongReward(Func<string, string> f)
    {
        Account? a = ByToken(f("token"));
        if (a == null) return Err(INVALID_TOKEN);
        if (!songs.ContainsKey(f("song_name"))) return Err(SONG_NOT_EXIST);
        if (!int.TryParse(f("song_stars"), out int stars) || stars < 0) return Err(SERVER_ERROR);
        int bonus = stars * STAR_BONUS;
        a.Gold += bonus;
        return Ok(("last_gold", a.Gold), ("song_bonus", bonus));
    }

    Answer VideoReward(Func<string, string> f)
    {
        Account? a = ByToken(f("token"));
        if (a == null) return Err(INVALID_TOKEN);
        if (a.VideoDay != DateTime.Today)
        {
            a.VideoDay = DateTime.Today;
            a.VideosLeft = VIDEOS_PER_DAY;
        }
        if (a.VideosLeft == 0) return Ok(("is_getGold", false), ("last_gold", a.Gold), ("count", 0));
        a.VideosLeft--;
        a.Gold += VIDEO_REWARD;
        return Ok(("is_getGold", true), ("last_gold", a.Gold), ("count", a.VideosLeft));
    }

    Answer UnlockMidi(Func<string, string> f)
    {
        Account? a = ByUid(f("uid"));
        if (a == null) return Err(NO_USER_ID);
        if (!a.MidiUnlock)
        {
            if (a.Gold < MIDI_UNLOCK_PRICE) return Err(GOLD_NOT_ENOUGH);
            a.Gold -= MIDI_UNLOCK_PRICE;
            a.MidiUnlock = true;
        }
        return Ok(("unlocked", 1), ("last_gold", a.Gold));
    }

    Answer SetFirstCharge(Func<string, string> f)
    {
        Account? a = ByToken(f("token"));
        if (a == null) return Err(INVALID_TOKEN);
        a.FirstCharge = true;
        return Ok();
    }
}

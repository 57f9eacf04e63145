/// <summary>
/// The local player row (PlayerTable.db); uid 0 means not logged in.
/// </summary>
public class Player
{
	/// <summary>
	/// Filled in by SQLite on insert, apart from uid.
	/// </summary>
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	public int uid { get; set; }
	public string token { get; set; }
	public string userName { get; set; }
	public string password { get; set; }
	public int gender { get; set; }
	public int level { get; set; }
	public long exp { get; set; }
	// 0 to 1 through the current level.
	public float progress { get; set; }
	/// <summary>
	/// ProductsHelper overwrites this through UpdateGold with the gold left after a successful
	/// purchase.
	/// </summary>
	public int coinsCount { get; set; }
	public string loginType { get; set; }
	public string imei { get; set; }
	public string fbid { get; set; }
	public string avatarUrl { get; set; }
	public bool isVip { get; set; }
	/// <summary>
	/// Set true by ProductsHelper once the server confirms the midi_func purchase.
	/// </summary>
	public bool midiUnlock { get; set; }
	public bool firstCharge { get; set; }
	public string style { get; set; }
	public int totalScore { get; set; }

	public override string ToString()
	{
		// Leaves out token, password, imei, fbid, avatarUrl, isVip, style and totalScore.
		return string.Format("[Player: Id={0}, uid={1}, userName={2}, loginType={3}, gender={4}, level={5}, exp={6}, progress={7}, coinsCount={8}, midiUnlock={9}, firstCharge={10}]",
			Id, uid, userName, loginType, gender, level, exp, progress, coinsCount, midiUnlock, firstCharge);
	}
}

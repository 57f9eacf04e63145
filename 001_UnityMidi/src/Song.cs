/// <summary>
/// A song row (SongsTable.db): its chapter, lock state, stars per difficulty and the bonus retry
/// mark per difficulty.
/// </summary>
public class Song
{
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	[Indexed]
	public string TargetSong { get; set; }
	public string SongName { get; set; }
	public string Author { get; set; }
	public int Score { get; set; }
	public string Time { get; set; }
	public float Completeness { get; set; }
	public int Chapter { get; set; }
	public bool Unlock { get; set; }
	public string ChineseName { get; set; }
	public int StarEasy { get; set; }
	public int StarNormal { get; set; }
	public int StarHard { get; set; }
	public bool NeedRetryEasy { get; set; }
	public bool NeedRetryNormal { get; set; }
	public bool NeedRetryHard { get; set; }
}

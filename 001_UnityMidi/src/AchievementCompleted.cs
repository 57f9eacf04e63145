/// <summary>
/// A completed achievement row (IAchievementTable.db).
/// </summary>
public class AchievementCompleted
{
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	public string achieveId { get; set; }
	public bool completed { get; set; }
}

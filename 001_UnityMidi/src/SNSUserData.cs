/// <summary>
/// Profile of a social-network account, handed from the login helper to the game server login.
/// </summary>
public class SNSUserData
{
	public string userId;
	public string userName;
	public int gender;
	public string photoUrl;
}

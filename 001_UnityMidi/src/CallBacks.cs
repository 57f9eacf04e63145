// Callbacks that the network helpers answer through.
public interface SNSLoginCallBack
{
	void onSNSLoginFailed();
	void onSNSLoginSuccess(SNSUserData userData);
}

public interface LoginResponseCallBack
{
	void responseData(int status, Player playerObj);
}

public interface GoldOperationCallBack
{
	void goldResponseData(int status, int goldNum);
}

public interface SongOperationCallBack
{
	void responseData(int status, int goldNum, int price, string songOrList);
}

/// <summary>
/// Implemented by ProductsHelper and UnlockMidi; status is matched against NetworkInterfaceManager
/// codes such as SUCCESS and GOLD_NOT_ENOUGH.
/// </summary>
public interface BuyOperationCallBack
{
	/// <summary>
	/// ProductsHelper stores the unlock and leftGold only when status is SUCCESS, productName is
	/// midi_func and result is true.
	/// </summary>
	void buyResponseData(int status, string productName, int leftGold, bool result);
}

public interface LevelUpCallBack
{
	void goldResponseData(int status, int goldNum, int bonus);
}

public interface SongBonusCallBack
{
	void goldResponseData(int status, int goldNum, int songBonus);
}

public interface RewardVideoCallback
{
	void rewardVideoResponseData(int status, int goldNum, int leftTimes);
}

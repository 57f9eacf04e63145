/*
 * Requests a song bonus through GetBonusHelper, passing itself as the SongBonusCallBack, and shows
 * one progress bar instance while it waits. The response handler clears the static reload flag,
 * stores the new gold total and raises the refresh flags on success, and records for the song and
 * difficulty whether a retry is needed. On success the bonus amount appears by instantiating the
 * gold prefab under the canvas after a delay, which is destroyed 1.5 seconds later through Invoke.
 * The target song, difficulty and level-up fields carry the request's context into the response.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldCoinByStar : MonoBehaviour , SongBonusCallBack{

	public static long[] TevList = new long[] {0,108,1600,3807,6534,9423,12474,15687,19062,22599,26298,30159,34182,38367,42714,47223,51894,56727,61722,66879,72198,77679,83322,89127,95094,101223,107514,113967,120582,127359,134298,141399,148662,156087,163674,171423,179334,187407,195642,204039,212598,221319,230202,239247,248454,257823,267354,277047,286902,296919,307514,313967,320582,337359,344298,351399,368662,376087,383674,391423,409334,417407,425642,434039,442598,451319,460202,479247,488454,497823,507354,517047,526902,1296919 };

	#region bonus run
	public GameObject mProgressBarPrefb;
	public Transform  mProgressBarParent;
	private GameObject mProgressBar;
	private string mTargetSong;
	private int mGameDifficultLevel;
	public static bool mNeedReloadGoldData = false;

	public void ShowProgressBar()
	{
		// This guard keeps a single bar, so repeated requests reuse the one already shown.
		if (mProgressBar != null)
		return;
		mProgressBar = Picker.Util.Instantiate(mProgressBarPrefb , mProgressBarParent);
		mProgressBar.transform.localPosition = Vector3.zero;
	}

	public void DismissProgressBar()
	{
		if (mProgressBar != null)
		{
			Destroy(mProgressBar);
			// Clearing the field lets the next ShowProgressBar create a fresh bar.
			mProgressBar = null;
		}
	}

	public void GetSongBonus(string TargetSong,int _gameDifficultLevel,int star,bool levelUp)
	{
		mTargetSong = TargetSong;
		mGameDifficultLevel = _gameDifficultLevel;

		//获得歌曲奖励要重新拉一次数据 所以设为true
		mNeedReloadGoldData = true;
		ShowProgressBar();
		GetBonusHelper.GetSongBonus(this,TargetSong,_gameDifficultLevel,star,this);
		mLevelUp = levelUp;
	}

	/// <summary>
	/// Only NETWORK_ERROR keeps the progress bar up and marks this song and difficulty for retry;
	/// other statuses dismiss the bar and clear the flag.
	/// </summary>
	public void goldResponseData(int status , int goldNum , int songBonus){
		mNeedReloadGoldData = false;
		if(status == NetworkInterfaceManager.SUCCESS){
			DismissProgressBar();
			DataServicePlayer.getInstance().UpdateGold(goldNum);
			PlayerInfoController.sRefreshDisplay = true;
			SongListPicker.SongPickRefresh =true;
			goldNumber = songBonus;
			float delayTime = 1f;
			// Example: a bonus with level-up starts the gold animation 2.5 seconds after the
			// response instead of 1 second.
			if (mLevelUp) {
				delayTime += 1.5f;
			}
			Invoke ("playAnimation", delayTime);
			DataServiceSongs.getInstance().SetNeedRetry(mTargetSong, mGameDifficultLevel, false);
		}else if(status == NetworkInterfaceManager.NETWORK_ERROR){
			showToast(SmartLocalization.LanguageManager.Instance.GetTextValue("networkError"));
			DataServiceSongs.getInstance().SetNeedRetry(mTargetSong, mGameDifficultLevel, true);
		}else{
			DismissProgressBar();
			Debug.Log ("Get Song Bonus or Level Up Bonus Failed");
			DataServiceSongs.getInstance().SetNeedRetry(mTargetSong, mGameDifficultLevel, false);
		}
	}

	private void playAnimation(){
		// Each call makes a new copy, and goldObject holds only the latest one, so destoryGold
		// removes just that copy.
		goldObject = Instantiate (goldOpen);
		goldObject.transform.SetParent (canvas,false);
		GoldNumber goldnum = goldObject.GetComponent<GoldNumber> ();
		goldnum.setNum (goldNumber);
		Invoke ("destoryGold", 1.5f);
	}

	public void showToast(string msg){
		Debug.Log ("show toast not implement: "+msg);
	}

	#endregion bonus run

	private bool mLevelUp;
	public GameObject goldOpen;
	private GameObject goldObject;
	private int goldNumber;
	public Transform canvas;
	private void destoryGold(){
		if(goldObject != null){
			DestroyImmediate (goldObject);
		}
	}
}

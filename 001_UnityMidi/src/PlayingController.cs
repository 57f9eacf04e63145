using AudioSynthesis.Midi;
using SoundPlugin;
using UnityEngine;

/// <summary>
/// The play scene's controller (tagged GameController), as far as the falling note balls use it.
/// </summary>
public class PlayingController : MonoBehaviour, LoadSoundCallBack
{
	public BallPool mBallPool;
	public float mSelfDestroyLineY;
	// World units a second at game speed 1.
	public float mFallSpeed = 5f;
	public bool mPaused;
	public int mMissedCount;

	private SoundPlayer mSoundPlayer;
	// The speed chosen in the start menu, read once as the play scene starts.
	private float mGameSpeed;

	void Start()
	{
		mGameSpeed = StartMenuController.GetGameSpeed();
		PluginFactory.GetPlugin<SoundEnginePlugin>().OpenSoundEngine();
		mSoundPlayer = SoundFactory.GetSoundPlayer(null);
		mSoundPlayer.loadSounds(this);
	}

	public float GetSelfDestroyLineY()
	{
		return mSelfDestroyLineY;
	}

	public bool isPausedState()
	{
		return mPaused;
	}

	/// <summary>
	/// How far every ball falls this frame.
	/// </summary>
	public float GetCurrentMovingLength()
	{
		return mFallSpeed * mGameSpeed * Time.deltaTime;
	}

	public void OnNoteMissed()
	{
		mMissedCount++;
	}

	/// <summary>
	/// An automatic note reached the line: it sounds as the MIDI player plays notes.
	/// </summary>
	public void onNoteBallDestoried(GameObject ball, MidiMessage message)
	{
		mSoundPlayer.playNote4Auto(message.data1, message.data2);
	}

	/// <summary>
	/// A ball fell past the line; a note meant for the player's touch counts as missed.
	/// </summary>
	public void onNoteBallDestoriedByGC(GameObject ball, MidiMessage message)
	{
		if (message.noteForUserTouch)
		{
			OnNoteMissed();
		}
	}

	public void loadUpdate(int maxProgress, int currentProgress)
	{
	}

	public void loadFinish()
	{
		Debug.Log("PlayingController sounds loaded");
	}
}

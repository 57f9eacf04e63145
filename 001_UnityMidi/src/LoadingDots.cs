using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The loading screen: loads sceneName beside itself and animates dots on its text until the loaded
/// scene clears updatingDot.
/// </summary>
public class LoadingDots : MonoBehaviour
{
	public static string sceneName;
	public static bool updatingDot;

	private const float DOT_INTERVAL = 0.3f;

	private Text mText;
	private string mBaseText;
	private int mDots;
	private float mElapsed;

	void Start()
	{
		mText = GetComponentInChildren<Text>();
		mBaseText = mText.text.TrimEnd('.');
		updatingDot = true;
		SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
	}

	void Update()
	{
		if (!updatingDot)
		{
			return;
		}
		mElapsed += Time.deltaTime;
		if (mElapsed < DOT_INTERVAL)
		{
			return;
		}
		mElapsed = 0;
		mDots = (mDots + 1) % 4;
		mText.text = mBaseText + new string('.', mDots);
	}
}

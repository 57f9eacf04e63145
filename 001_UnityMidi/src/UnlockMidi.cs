using UnityEngine;

/// <summary>
/// The MIDI unlock dialog, which MIdiManager makes and hands its ScreenManager.
/// </summary>
public class UnlockMidi : MonoBehaviour
{
	public ScreenManager mScreenManager;
}

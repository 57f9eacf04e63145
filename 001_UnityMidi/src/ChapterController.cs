using UnityEngine;

/// <summary>
/// The chapter screen: a chapter button opens the song picker on that chapter's songs.
/// </summary>
public class ChapterController : MonoBehaviour
{
	public CanvasGroupManager mCanvasGroupManager;

	/// <summary>
	/// Chapter buttons call this with the chapter index, 0 for the first chapter.
	/// </summary>
	public void OnChapterClick(int chapter)
	{
		PlayerPrefs.SetInt("chapterNum", chapter);
		SongListPicker.refreshAll = true;
		mCanvasGroupManager.openSongPicker();
		mCanvasGroupManager.flower.switchStateSonglist();
	}

	/// <summary>
	/// The song list is rebuilt so its names follow the new language.
	/// </summary>
	public void switchLanguage()
	{
		SongListPicker.refreshAll = true;
	}
}

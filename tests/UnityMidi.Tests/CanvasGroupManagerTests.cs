/*
 * Drives the menu fader through choosing a chapter and pressing back, frame by frame at 60 frames
 * per second. It checks the input lock, the alpha fades, the sibling order on the canvas and when
 * the flower is reparented. It then checks that, once a song is unlocked, the purchase prompt
 * appears only while the first-charge status is false, and not again after the dialog is closed.
 */
using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    public class CanvasGroupManagerTests : MenuScene
    {
        /// <summary>
        /// Presses back on the song list and waits 0.9 s, which Seconds rounds up to 54 frames,
        /// then reports whether the purchase prompt dialog is showing.
        /// </summary>
        bool Prompted()
        {
            fader.songListBackClick();
            Seconds(0.9f);
            return On(fader.mIAPPromptDialog);
        }

        [Fact]
        public void ChapterChoiceFadesInPickerAndBackFadesOutAndPromptsPurchaseOnce()
        {
            BuildMenu();
            var chapters = Add<ChapterController>("Chapters");
            chapters.mCanvasGroupManager = fader;
            DataServiceSongs.getInstance().InsertSong(new Song { TargetSong = "A", Chapter = 0 });
            root.SetActive(true);
            chapters.OnChapterClick(3);
            // Choosing chapter 3 stores it and sets the flower animator's State to 1 before any
            // frame has run.
            Assert.True(PlayerPrefs.GetInt("chapterNum", 0) == 3 && flower.GetInteger("State") == 1);
            Seconds(0.5f);
            // After 0.5 s (30 frames) input is locked and the picker is still fading in; 0.3 s
            // later (18 more frames, 48 in all) the lock is released.
            Assert.True(CanvasGroupManager.InputLock && picker.alpha < 1);
            Seconds(0.3f);
            Assert.False(CanvasGroupManager.InputLock);
            Assert.True(picker.alpha == 1 && picker.interactable && chapter.GetComponent<CanvasGroup>().alpha == 0);
            var canvas = picker.transform.parent;
            // The picker must sit just below the fader's foreground, which stays the canvas's last
            // child.
            Assert.Same(picker.transform, canvas.GetChild(canvas.childCount - 2));
            Assert.Same(fader.mForeground, canvas.GetChild(canvas.childCount - 1));

            fader.closeSongPicker();
            fader.songListBackClick();
            Assert.True(CanvasGroupManager.InputLock && flower.GetInteger("State") == 2);
            Seconds(0.25f);
            // The flower moves under the chapter foreground between 0.25 s and 0.35 s after the
            // back click, that is between frame 15 and frame 21.
            Assert.NotSame(fader.chapterForeground, flower.transform.parent);
            Seconds(0.1f);
            Assert.Same(fader.chapterForeground, flower.transform.parent);
            Seconds(0.5f);
            // With no unlocked song, the back path reopens neither the picker nor the purchase
            // prompt.
            Assert.False(CanvasGroupManager.InputLock || On(picker) || On(fader.mIAPPromptDialog)); // "A" is locked
            Assert.True(chapter.GetComponent<CanvasGroup>().interactable);

            DataServiceSongs.getInstance().UnlockSong("A");
            DataServicePlayer.getInstance().UpdateFirstChargeStatus(true);
            Assert.False(Prompted());
            DataServicePlayer.getInstance().UpdateFirstChargeStatus(false);
            Assert.True(Prompted());
            screen.CloseDialog(fader.mIAPPromptDialog);
            Assert.False(Prompted());
        }
    }
}

/*
 * Builds the main menu on the shared menu scene and checks switching between the chapter screen,
 * the song picker and the start dialog. It also checks the launch into playing: the camera, the
 * canvas group, the particle canvas and the loading scene name. Finally it checks the way back,
 * covering the stored music setting, the MIDI-file route and the gold reload.
 */
using SoundPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    public class MainMenuTests : MenuScene
    {
        MainMenuController menu;
        Camera camera;
        AudioSource music;
        CanvasGroup group;

        void Build()
        {
            BuildMenu();
            camera = Add<Camera>("Main Camera");
            camera.gameObject.tag = "MainCamera";
            menu = Add<MainMenuController>("MainMenu");
            menu.mScreenManager = screen;
            menu.Canvas = Child("MenuCanvas");
            group = menu.Canvas.AddComponent<CanvasGroup>();
            music = menu.Canvas.AddComponent<AudioSource>();
            menu.ChapterScreen = chapter.gameObject;
            menu.SongPickerScreen = picker.gameObject;
            menu.mStartDialog = dialog;
            menu.m_blackScreenCover = Add<Image>("Cover");
            menu.m_blackScreenCover.gameObject.SetActive(false);
            menu.midiPlayer = Child("MidiPlayer");
            // The MIDI player is bound to the screen. On the way back, the stored previewSong is
            // expected to produce notes in SoundPlayer.PlayedNotes.
            menu.midiPlayer.AddComponent<IndependentMidiPlayer>().mScreenManager = screen;
            menu.particleCanvas = Add<Canvas>("Particles", prefabs).gameObject;
            menu.particleCanvas.tag = "Particle";
            root.SetActive(true);
        }

        [Fact]
        public void ScreensStartDialogAndPlayingRoundTripRestartsPreviewAndRefreshesGold()
        {
            StartServer();
            Server("regist?type=imei"); // uid 1
            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = 1 });
            PlayerPrefs.SetString("previewSong", "Ode to Joy - Beethoven");
            Build();
            menu.SwitchToSongPickerScreen(2);
            Assert.True(On(picker) && !On(chapter));
            menu.SwitchFromSongPickerToChapter();
            Assert.True(!On(picker) && On(chapter));
            menu.ShowStartDialog();
            Assert.True(Open(dialog));
            Frames(1);
            menu.LaunchPlayingScene();
            // Launching makes the camera orthographic with size 500, hides the menu canvas group
            // and disables it, deactivates the MIDI player and shows the black cover.
            Assert.True(CanvasGroupManager.playing && camera.orthographic && camera.orthographicSize == 500);
            Assert.True(group.alpha == 0 && !group.interactable && !group.blocksRaycasts);
            Assert.True(!menu.midiPlayer.activeSelf && On(menu.m_blackScreenCover));
            Assert.Equal("Playing", LoadingDots.sceneName);
            // The particle canvas, found by its Particle tag, is switched to render through the
            // main camera.
            var canvas = GameObject.FindWithTag("Particle").GetComponent<Canvas>();
            Assert.True(canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera == camera);

            // The flag set before the return makes the menu reload gold. Until then waits in real
            // time for both a preview note and the server's NEW_ACCOUNT_GOLD in the local player.
            GoldCoinByStar.mNeedReloadGoldData = true;
            menu.SwitchFromPlayingToMainMenu();
            Assert.True(group.alpha == 1 && group.interactable && group.blocksRaycasts && !camera.orthographic);
            Back();
            Assert.False(Open(dialog));
            Until(() => SoundPlayer.PlayedNotes.Count > 0 && DataServicePlayer.getInstance().GetPlayer().coinsCount == GameServer.NEW_ACCOUNT_GOLD);
        }

        [Fact]
        public void MenuMusicMutedByStoredSettingStopsForMidiFileSongAndPlaysOnReturn()
        {
            // A stored music value of 0 mutes the menu AudioSource at build time. readFromMidi 1
            // sends the launch down the MIDI-file route, which keeps the MIDI player active and
            // stops the music.
            PlayerPrefs.SetInt("music", 0);
            PlayerPrefs.SetInt("readFromMidi", 1);
            Build();
            Assert.Equal(0, music.volume);
            music.Play();
            menu.ShowStartDialog();
            menu.LaunchPlayingScene();
            Assert.True(menu.midiPlayer.activeSelf && !music.isPlaying);
            // Returning through SwitchFromPlayingToMidi and then Back must restart the music and
            // restore the canvas group and perspective camera.
            menu.SwitchFromPlayingToMidi();
            Back();
            Assert.False(Open(dialog));
            Assert.True(music.isPlaying && group.alpha == 1 && group.interactable && !camera.orthographic);
        }
    }
}

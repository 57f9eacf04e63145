/*
 * Tests the title scene from first launch. The system language picks and stores the localization
 * key and songs are loaded into the database. The prompt stays hidden for 5.5 s, then switchScene
 * is set and the prompt pulses, and a tap after that switches the camera and loads the main menu.
 * A second, untapped start with another system language shows that the stored key wins and that
 * the song table is unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace UnityMidi.Tests
{
    public class TitleScreenTests : GameTest
    {
        LauchManager launch;
        ImageEvent imageEvent;
        Camera camera;

        [Fact]
        public void FirstLaunchPicksSystemLanguageLoadsSongsAndTapsSwitchToMainMenu()
        {
            Language("ja_JP.UTF-8");
            (launch, imageEvent) = TitleSceneHost.BuildTitleScene(); // the start's own scene
            camera = Camera.main;
            Frames(1);
            Assert.Equal("ja-JP", PlayerPrefs.GetString("LocalizationKey", ""));
            Assert.Equal(1, PlayerPrefs.GetInt("firstLanguage", 0));
            Assert.Equal(Text("clickScreen"), launch.prompt.text);
            Assert.True(launch.prompt.text[0] > 0x3000, "a Japanese prompt");
            // A tap before 5.5 s leaves camera and title without animators, the camera at (0, 14,
            // 8) and the title fully opaque.
            imageEvent.startButtonClick(); // a first tap, before 5.5 s
            Frames(1);
            Assert.True(camera.GetComponent<Animator>() == null);
            Assert.True(launch.titleText.GetComponent<Animator>() == null);
            Assert.Equal(new Vector3(0, 14, 8), camera.transform.position);
            Assert.Equal(1f, launch.titleStatic.color.a);
            Seconds(6);
            // Over 120 frames the prompt's alpha swings between 0.1 and 1.
            float low = 1, high = 0;
            for (int i = 0; i < 120; i++)
            {
                Frames(1);
                low = System.Math.Min(low, launch.prompt.color.a);
                high = System.Math.Max(high, launch.prompt.color.a);
            }
            Assert.Equal(0.1f, low, 3);
            Assert.Equal(1f, high, 3);

            Language("en_US.UTF-8");
            Object.Instantiate(launch); // a second start, left untapped
            Object.DestroyImmediate(launch);
            imageEvent.switchScene = false;
            Frames(1);
            // The key stored on first launch outlasts the en_US system language.
            Assert.Equal("ja-JP", PlayerPrefs.GetString("LocalizationKey", ""));
            // Chapter 0 holds three songs with Canon locked; chapters 1 to 9 hold one each.
            Assert.Equal(3, DataServiceSongs.getInstance().GetSongsByChapter(0).Count);
            Assert.False(DataServiceSongs.getInstance().GetSongByName("Canon in D - Pachelbel").Unlock);
            for (int c = 1; c < 10; c++) Assert.Single(DataServiceSongs.getInstance().GetSongsByChapter(c));
            // At 5.4 s neither switchScene nor the prompt is up; by 5.6 s both are.
            Seconds(5.4f);
            Assert.False(imageEvent.switchScene || launch.prompt.color.a > 0);
            Seconds(0.2f);
            Assert.True(imageEvent.switchScene && launch.prompt.color.a > 0);

            string loaded = null;
            System.Action<Scene, LoadSceneMode> onLoaded = (s, m) => loaded = s.name;
            SceneManager.sceneLoaded += onLoaded;
            try
            {
                // The tap hides plane and main canvas, makes the camera orthographic at size 500
                // and renders the Particle-tagged canvas through it; two frames later NoraMainMenu
                // has loaded.
                imageEvent.startButtonClick();
                Assert.False(imageEvent.plane.activeSelf);
                Assert.False(imageEvent.mainCanvas.activeSelf);
                Assert.True(camera.orthographic);
                Assert.Equal(500, camera.orthographicSize);
                var canvas = GameObject.FindWithTag("Particle").GetComponent<Canvas>();
                Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
                Assert.Same(camera, canvas.worldCamera);
                Frames(2);
                Assert.Equal("NoraMainMenu", loaded);
            }
            finally { SceneManager.sceneLoaded -= onLoaded; }
        }
    }
}

/*
 * Tests the splash sequence. The cover stays transparent for the first 1.4 s; by 2.7 s it is fully
 * opaque, and the loading screen has loaded, its dots have loaded the main menu and the loading
 * screen has been unloaded with updatingDot cleared.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    public class SplashTests : GameTest
    {
        [Fact]
        public void SplashFadesInLoadsLoadingScreenWhoseDotsLoadTheMenuThatUnloadsIt()
        {
            var cover = Add<Image>("Cover");
            cover.color = new Color(0, 0, 0, 0);
            // The cover's FadeSprite is written into the splash's private field by reflection.
            typeof(SplashController).GetField("m_blackScreenCover", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(Add<SplashController>("Splash"), cover.gameObject.AddComponent<FadeSprite>());
            string loaded = ""; // each scene, with the cover's alpha when it loaded
            // Each loaded scene gets the components its scripts need: Text with LoadingDots for
            // the loading screen, otherwise a MainMenuController whose canvas is its own object.
            Action<Scene, LoadSceneMode> fill = (s, m) =>
            {
                loaded += s.name + cover.color.a + " ";
                var go = new GameObject(s.name);
                if (s.name == "LoadingScreen")
                {
                    go.AddComponent<Text>().text = "Loading";
                    go.AddComponent<LoadingDots>();
                }
                else go.AddComponent<MainMenuController>().Canvas = go;
            };
            SceneManager.sceneLoaded += fill;
            // The handler is removed in finally so this static event keeps no hook into later
            // tests.
            try
            {
                root.SetActive(true);
                Seconds(1.4f);
                Assert.True(loaded == "" && cover.color.a == 0);
                Seconds(1.3f);
                Assert.Equal("LoadingScreen1 NoraMainMenu1 ", loaded);
                Assert.False(SceneManager.GetSceneByName("LoadingScreen").isLoaded);
                Assert.False(LoadingDots.updatingDot);
            }
            finally { SceneManager.sceneLoaded -= fill; }
        }
    }
}

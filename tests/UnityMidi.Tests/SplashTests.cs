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
            typeof(SplashController).GetField("m_blackScreenCover", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(Add<SplashController>("Splash"), cover.gameObject.AddComponent<FadeSprite>());
            float coverAtLoad = -1;
            string loaded = "";
            Action<Scene, LoadSceneMode> fill = (s, m) =>
            {
                var go = new GameObject(s.name);
                loaded += s.name + " ";
                if (s.name == "LoadingScreen")
                {
                    coverAtLoad = cover.color.a;
                    go.AddComponent<Text>().text = "Loading";
                    go.AddComponent<LoadingDots>();
                }
                else
                {
                    go.SetActive(false);
                    go.AddComponent<MainMenuController>().Canvas = go;
                    go.AddComponent<CanvasGroup>();
                    go.SetActive(true);
                }
            };
            SceneManager.sceneLoaded += fill;
            try
            {
                root.SetActive(true);
                Seconds(1.4f);
                Assert.Equal(-1, coverAtLoad);
                Assert.True(cover.color.a == 0);
                Seconds(1.3f);
                Assert.Equal(1, coverAtLoad);
                Assert.Equal("LoadingScreen NoraMainMenu ", loaded);
                Assert.True(SceneManager.GetSceneByName("NoraMainMenu").isLoaded);
                Assert.False(SceneManager.GetSceneByName("LoadingScreen").isLoaded);
                Assert.False(LoadingDots.updatingDot);
            }
            finally { SceneManager.sceneLoaded -= fill; }
        }
    }
}

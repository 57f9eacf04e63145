/*
 * Tests the start menu: its slider shows the stored game speed, its difficulty toggles show the
 * stored level, and changes write both back. The speed the game uses differs from the slider:
 * slider 0.6 reads as speed 1.0 and slider 1.0 as 1.4.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    public class StartMenuTests : GameTest
    {
        [Fact]
        public void StartShowsStoredSpeedAndLevelAndChangesStoreThem()
        {
            Assert.Equal(1.0f, StartMenuController.GetGameSpeed(), 3);
            PlayerPrefs.SetInt("gameLevel", 2);
            var menu = Add<StartMenuController>("StartMenu");
            menu.mSpeedSlider = Add<Slider>("Speed");
            menu.mEasyBtn = Add<Toggle>("Easy");
            menu.mNormalBtn = Add<Toggle>("Normal");
            menu.mHardBtn = Add<Toggle>("Hard");
            foreach (var t in new[] { menu.mEasyBtn, menu.mNormalBtn, menu.mHardBtn }) Add<Text>("Label", t.gameObject);
            menu.fastText = menu.slowText = menu.GuideText = menu.PlayText = Add<Text>("Labels");
            root.SetActive(true);
            Frames(1);
            Assert.Equal(0.6f, menu.mSpeedSlider.value, 3);
            Assert.True(menu.mHardBtn.isOn && !menu.mNormalBtn.isOn && !menu.mEasyBtn.isOn);

            // Each value is stored after adjustment and the slider is set to what was stored: 0.64
            // becomes 0.603, 0.05 becomes 0.090, 1.0 stays.
            foreach (var (value, stored) in new[] { (0.64f, 0.603f), (0.05f, 0.090f), (1.0f, 1.000f) })
            {
                menu.OnSpeedChanged(value);
                Assert.Equal((stored, stored), (PlayerPrefs.GetFloat("gameSpeed", 0), menu.mSpeedSlider.value));
            }
            Assert.Equal(1.4f, StartMenuController.GetGameSpeed(), 3);

            // Unchecking Hard leaves level 2; checking Easy stores 0.
            menu.mHardBtn.isOn = false;
            menu.startGameHard(false);
            Assert.Equal(2, PlayerPrefs.GetInt("gameLevel", 1));
            menu.mEasyBtn.isOn = true;
            menu.startGameEasy(true);
            Assert.Equal(0, PlayerPrefs.GetInt("gameLevel", 1));
            // OnDifficultyLevelChanged goes by the object's tag: hardButton stores 2, an untagged
            // object stores 1.
            menu.mHardBtn.gameObject.tag = "hardButton";
            menu.OnDifficultyLevelChanged(menu.mHardBtn.gameObject);
            Assert.Equal(2, PlayerPrefs.GetInt("gameLevel", 1));
            menu.OnDifficultyLevelChanged(menu.mSpeedSlider.gameObject);
            Assert.Equal(1, PlayerPrefs.GetInt("gameLevel", 0));
        }
    }
}

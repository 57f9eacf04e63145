using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    public class SettingsTests : GameTest
    {
        SettingsMenuController settings;
        AudioManager audio;
        AudioSource music;

        void BuildSettings()
        {
            var menu = Add<MainMenuController>("MainMenu");
            menu.Canvas = Child("Canvas");
            music = menu.Canvas.AddComponent<AudioSource>();
            settings = Add<SettingsMenuController>("Settings");
            settings.mMainMenuController = menu;
            settings.musicOnBtn = Add<Toggle>("MusicOn");
            settings.musicOffBtn = Add<Toggle>("MusicOff");
            settings.soundONBtn = Add<Toggle>("SoundOn");
            settings.soundOffBtn = Add<Toggle>("SoundOff");
            settings.languageText = Add<Text>("Language");
            settings.soundEffectText = Add<Text>("SoundEffect");
            settings.musicText = Add<Text>("Music");
            audio = Add<AudioManager>("AudioManager");
            audio.tSClick = Add<AudioSource>("Click");
            audio.tSBack = Add<AudioSource>("Back");
            root.SetActive(true);
            Frames(1);
        }

        bool Touch()
        {
            audio.tSClick.Stop(); audio.tSBack.Stop();
            audio.touchSoundClick(); audio.touchSoundBack();
            Assert.Equal(audio.tSClick.isPlaying, audio.tSBack.isPlaying);
            return audio.tSClick.isPlaying;
        }

        [Fact]
        public void TogglesShowStoredFlagsAndSwitchesMuteMusicAndEffects()
        {
            PlayerPrefs.SetInt("soundEffect", 2);
            BuildSettings();
            Assert.True(settings.musicOnBtn.isOn && !settings.musicOffBtn.isOn);
            Assert.True(settings.soundONBtn.isOn && !settings.soundOffBtn.isOn);
            Assert.Equal("Sound Effects", settings.soundEffectText.text);
            Assert.True(Touch());

            settings.changeMusicVolume(0);
            Assert.Equal(0f, music.volume);
            Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
            settings.changeSoundEffectVolume(0);
            Assert.Equal(0, PlayerPrefs.GetInt("soundEffect", 1));
            Frames(1);
            Assert.False(Touch());
            settings.changeSoundEffectVolume(1);
            Frames(1);
            Assert.True(Touch());
        }

        [Fact]
        public void StoredOffFlagsMuteFromLaunch()
        {
            PlayerPrefs.SetInt("music", 0);
            PlayerPrefs.SetInt("soundEffect", 0);
            BuildSettings();
            Assert.Equal(0f, music.volume);
            Assert.True(!settings.musicOnBtn.isOn && settings.musicOffBtn.isOn);
            Assert.True(!settings.soundONBtn.isOn && settings.soundOffBtn.isOn);
            Assert.False(Touch());
        }
    }
}

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    /// <summary>Builds the settings panel's parts as the main-menu scene joins them.</summary>
    public abstract class SettingsScene : GameTest
    {
        /// <summary>A component whose empty Text, Image, Toggle, CanvasGroup and RectTransform fields get objects of their own.</summary>
        protected T Wire<T>(string name, GameObject parent = null) where T : Component
        {
            var c = Add<T>(name, parent);
            foreach (var f in typeof(T).GetFields())
                if (f.GetValue(c) == null && (typeof(Graphic).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(RectTransform)
                    || typeof(Selectable).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(CanvasGroup)))
                    f.SetValue(c, Child(f.Name, c.gameObject).AddComponent(f.FieldType));
            return c;
        }

        protected MainMenuController Menu()
        {
            var menu = Add<MainMenuController>("MainMenu");
            menu.Canvas = Child("Canvas");
            menu.Canvas.AddComponent<AudioSource>();
            return menu;
        }

        protected ScreenManager Screens()
        {
            var screens = Add<ScreenManager>("ScreenManager");
            screens.mForeground = Child("Foreground").transform;
            screens.mProgressBarParent = screens.transform;
            var prefabs = Child("Prefabs");
            prefabs.SetActive(false);
            screens.mProgressBarPrefb = Child("Busy", prefabs);
            Add<EventSystem>("EventSystem");
            return screens;
        }

        protected AudioManager Sounds()
        {
            var audio = Add<AudioManager>("AudioManager");
            audio.tSClick = Add<AudioSource>("Click");
            audio.tSBack = Add<AudioSource>("Back");
            return audio;
        }
    }

    public class SettingsTests : SettingsScene
    {
        SettingsMenuController settings;
        AudioManager audio;
        AudioSource music;

        void BuildSettings()
        {
            settings = Wire<SettingsMenuController>("Settings");
            settings.mMainMenuController = Menu();
            music = settings.mMainMenuController.Canvas.GetComponent<AudioSource>();
            audio = Sounds();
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

        [Fact]
        public void GenderThemeAndInstrumentFollowTheStoreAndClicksStoreThem()
        {
            DataServicePlayer.getInstance().UpdateGender(0);
            PlayerPrefs.SetInt("Special Effects", 2);
            PlayerPrefs.SetInt("SoundInstrProgram", 25);
            PlayerPrefs.SetString("previewSong", "Fur Elise - Beethoven");
            var gender = Wire<GenderControl>("Gender");
            gender.audioManager = Sounds();
            var info = Wire<PlayerInfoController>("PlayerInfo");
            var theme = Wire<SceneController>("Theme");
            var instruments = Wire<InstrumentsManger>("Instruments");
            instruments.mainMeneController = Menu();
            var midi = Add<IndependentMidiPlayer>("MidiPlayer");
            midi.mScreenManager = Screens();
            instruments.mainMeneController.midiPlayer = midi.gameObject;
            root.SetActive(true);
            Frames(1);
            Assert.True(gender.femaleToggle.isOn && !gender.maleToggle.isOn);
            Assert.True(theme.toggle2.isOn && !theme.toggle0.isOn && !theme.toggle1.isOn);
            Assert.True(instruments.quitarBtn.isOn && !instruments.painoBtn.isOn && !instruments.electronicBtn.isOn);
            Assert.Equal("Forest", theme.mScene3Text.text);
            Assert.Equal("Guitar", instruments.quitarText.text);
            Assert.Equal("woman", info.mHeadPortrait.sprite.name);

            gender.maleBtnClick();
            Frames(1);
            Assert.Equal(1, DataServicePlayer.getInstance().GetPlayer().gender);
            Assert.Equal("man", info.mHeadPortrait.sprite.name);
            Assert.True(gender.audioManager.tSClick.isPlaying);
            gender.femaleBtnClick();
            Frames(1);
            Assert.Equal("woman", info.mHeadPortrait.sprite.name);

            theme.toggleClick(1);
            Assert.Equal(1, PlayerPrefs.GetInt("Special Effects", 0));

            midi.StartPlayMidiFile();
            Seconds(1);
            instruments.quitarBtn.isOn = false;
            instruments.musicBtn.isOn = true;
            instruments.onButtonClick(10);
            instruments.onButtonClick(0);
            Assert.Equal(10, PlayerPrefs.GetInt("SoundInstrProgram", 0));
            SoundPlugin.SoundPlayer.PlayedNotes.Clear();
            Seconds(2);
            Assert.NotEmpty(SoundPlugin.SoundPlayer.PlayedNotes);
            Assert.All(SoundPlugin.SoundPlayer.PlayedNotes, n => Assert.Equal(10, n.program));
        }

        [Fact]
        public void LevelsAndTheFirstRechargeFreeInstrumentsAndTheThirdTheme()
        {
            var pd = DataServicePlayer.getInstance();
            pd.UpdateLevel(15);
            PlayerPrefs.SetInt("SoundInstrProgram", 7);
            var theme = Wire<SceneController>("Theme");
            theme.canvasGroup.interactable = false;
            theme.spriteWoods = Resources.Load<Sprite>("man");
            var instruments = Wire<InstrumentsManger>("Instruments");
            var locked = new Selectable[] { instruments.electronicBtn, instruments.musicBtn, instruments.quitarBtn, instruments.BassBtn };
            foreach (var t in locked) t.interactable = false;
            root.SetActive(true);
            Frames(1);
            Assert.True(instruments.electronicBtn.isOn && !instruments.painoBtn.isOn && !instruments.BassBtn.isOn);
            Assert.Equal(new[] { false, true, true, false }, System.Array.ConvertAll(locked, t => t.interactable));
            Assert.True(instruments.electronicLock.enabled && !instruments.quitarLock.enabled && instruments.bassLock.enabled);
            Assert.False(theme.canvasGroup.interactable);
            Assert.Null(theme.toggle2Image.sprite);
            Assert.True(theme.mRechargeUnlockCoverText.enabled);

            pd.UpdateLevel(20);
            pd.UpdateFirstChargeStatus(true);
            root.SetActive(false);
            root.SetActive(true);
            Assert.All(locked, t => Assert.True(t.interactable));
            Assert.False(instruments.electronicLock.enabled || instruments.bassLock.enabled);
            Assert.True(theme.canvasGroup.interactable);
            Assert.Equal(theme.spriteWoods, theme.toggle2Image.sprite);
            Assert.False(theme.mRechargeUnlockCoverText.enabled);
        }
    }
}

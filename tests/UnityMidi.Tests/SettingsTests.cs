/*
 * Tests the settings panel and its neighbours: music and sound-effect switches, gender, theme and
 * instrument toggles, and which instruments and themes unlock by level and first recharge. Each
 * test seeds PlayerPrefs or the player data first. It then wires the components and activates the
 * root so their start-up code reads the stored values into the toggles, and it checks clicks by
 * reading the keys back. SettingsScene supplies the MainMenuController, whose canvas carries the
 * AudioSource used as music, and the AudioManager with its click and back sources.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    /// <summary>Builds the settings panel's parts as the main-menu scene joins them.</summary>
    public abstract class SettingsScene : GameTest
    {
        protected MainMenuController Menu()
        {
            var menu = Add<MainMenuController>("MainMenu");
            menu.Canvas = Child("Canvas");
            // This AudioSource is the one changeMusicVolume sets, as the first test reads its
            // volume.
            menu.Canvas.AddComponent<AudioSource>();
            return menu;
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

        /// <summary>
        /// Stops and replays both touch sounds and requires them to agree, so the result says
        /// whether sound effects are on for clicks and backs alike.
        /// </summary>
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
            // music 0 must show the Off toggle; soundEffect 2, a non-zero value, shows sound on.
            PlayerPrefs.SetInt("music", 0);
            PlayerPrefs.SetInt("soundEffect", 2);
            BuildSettings();
            Assert.True(!settings.musicOnBtn.isOn && settings.musicOffBtn.isOn);
            Assert.True(settings.soundONBtn.isOn && !settings.soundOffBtn.isOn);
            Assert.Equal("Sound Effects", settings.soundEffectText.text);
            Assert.True(Touch());

            settings.changeMusicVolume(1);
            // Each GetInt default differs from the expected value, so every check proves the key
            // was written rather than defaulted.
            Assert.Equal((1f, 1), (music.volume, PlayerPrefs.GetInt("music", 0)));
            settings.changeMusicVolume(0);
            Assert.Equal((0f, 0), (music.volume, PlayerPrefs.GetInt("music", 1)));
            settings.changeSoundEffectVolume(0);
            Assert.Equal(0, PlayerPrefs.GetInt("soundEffect", 1));
            // The effect switch reaches the touch sounds a frame later, hence the waits before
            // each Touch.
            Frames(1);
            Assert.False(Touch());
            settings.changeSoundEffectVolume(1);
            Frames(1);
            Assert.True(Touch());
        }

        [Fact]
        public void GenderThemeAndInstrumentFollowTheStoreAndClicksStoreThem()
        {
            // Theme 2 maps to the third toggle, labelled Forest, and program 25 to the guitar
            // toggle, as the asserts below check.
            PlayerPrefs.SetInt("Special Effects", 2);
            PlayerPrefs.SetInt("SoundInstrProgram", 25);
            PlayerPrefs.SetString("previewSong", "Fur Elise - Beethoven");
            var gender = Wire<GenderControl>("Gender");
            gender.audioManager = Sounds();
            var portrait = Wire<PlayerInfoController>("PlayerInfo").mHeadPortrait;
            var theme = Wire<SceneController>("Theme");
            var ins = Wire<InstrumentsManger>("Instruments");
            var midi = Add<IndependentMidiPlayer>("MidiPlayer");
            midi.mScreenManager = Screens();
            (ins.mainMeneController = Menu()).midiPlayer = midi.gameObject;
            root.SetActive(true);
            Frames(1);
            Assert.True(gender.femaleToggle.isOn && !gender.maleToggle.isOn);
            Assert.True(theme.toggle2.isOn && !theme.toggle0.isOn && !theme.toggle1.isOn);
            Assert.True(ins.quitarBtn.isOn && !ins.painoBtn.isOn && !ins.electronicBtn.isOn);
            Assert.Equal("Forest", theme.mScene3Text.text);
            Assert.Equal("Guitar", ins.quitarText.text);

            gender.maleBtnClick();
            Frames(1);
            Assert.Equal(1, DataServicePlayer.getInstance().GetPlayer().gender);
            Assert.Equal("man", portrait.sprite.name);
            // Clearing the toggle and re-enabling the object shows the toggles are reset from the
            // stored gender on enable.
            gender.maleToggle.isOn = false;
            gender.gameObject.SetActive(false);
            gender.gameObject.SetActive(true);
            Assert.True(gender.maleToggle.isOn && !gender.femaleToggle.isOn);
            gender.femaleBtnClick();
            Frames(1);
            Assert.Equal("woman", portrait.sprite.name);
            theme.toggleClick(1);
            Assert.Equal(1, PlayerPrefs.GetInt("Special Effects", 0));

            midi.StartPlayMidiFile();
            Seconds(1);
            ins.quitarBtn.isOn = false;
            ins.musicBtn.isOn = true;
            // Program 10 is clicked with its toggle on and gets stored; the click for 0, whose
            // piano toggle is off, leaves 10 stored.
            ins.onButtonClick(10);
            ins.onButtonClick(0);
            Assert.Equal(10, PlayerPrefs.GetInt("SoundInstrProgram", 0));
            // Every note played after the switch carries program 10, so the running preview takes
            // up the new instrument.
            var notes = SoundPlugin.SoundPlayer.PlayedNotes;
            notes.Clear();
            Seconds(2);
            Assert.NotEmpty(notes);
            Assert.All(notes, n => Assert.Equal(10, n.program));
        }

        [Fact]
        public void LevelsAndTheFirstRechargeFreeInstrumentsAndTheThirdTheme()
        {
            var pd = DataServicePlayer.getInstance();
            // Level 10 with program 7 selects the electronic toggle. Toggles and the theme group
            // start non-interactable, so any unlock seen is set by the code.
            pd.UpdateLevel(10);
            PlayerPrefs.SetInt("SoundInstrProgram", 7);
            var theme = Wire<SceneController>("Theme");
            theme.canvasGroup.interactable = false;
            theme.spriteWoods = Resources.Load<Sprite>("man");
            var ins = Wire<InstrumentsManger>("Instruments");
            var toggles = new Selectable[] { ins.electronicBtn, ins.musicBtn, ins.quitarBtn, ins.BassBtn };
            var locks = new[] { ins.electronicLock, ins.musicLock, ins.quitarLock, ins.bassLock };
            foreach (var t in toggles) t.interactable = false;
            root.SetActive(true);
            Frames(1);
            Assert.True(ins.electronicBtn.isOn && !ins.painoBtn.isOn && !ins.BassBtn.isOn);
            // One character per instrument in toggle order: 1 unlocked, 0 locked, and ? when the
            // toggle's interactable state and its lock image disagree.
            string Unlocked() => string.Concat(toggles.Zip(locks, (t, l) => t.interactable == l.enabled ? '?' : t.interactable ? '1' : '0'));
            Assert.Equal("0100", Unlocked());
            Assert.True(!theme.canvasGroup.interactable && theme.mRechargeUnlockCoverText.enabled);

            pd.UpdateLevel(15);
            // Deactivating and reactivating the root reruns the enable-time refresh, so the new
            // level is read.
            root.SetActive(false);
            root.SetActive(true);
            Assert.Equal("0110", Unlocked());

            pd.UpdateLevel(20);
            // Level 20 with a first recharge opens all four instruments and the theme group, drops
            // the cover text and puts spriteWoods on the third theme's image.
            pd.UpdateFirstChargeStatus(true);
            root.SetActive(false);
            root.SetActive(true);
            Assert.Equal("1111", Unlocked());
            Assert.True(theme.canvasGroup.interactable && !theme.mRechargeUnlockCoverText.enabled);
            Assert.Equal(theme.spriteWoods, theme.toggle2Image.sprite);
        }
    }
}

/*
 * Checks the song preview player and how it reloads when the instrument changes. Progress bars go
 * under a Bars object, and SoundPlayer records the played and sounding notes. Build wires the
 * screen and the player, and each test activates the root afterwards. The first test follows one
 * stored song from start to stop. The second holds sound-bank loads to keep a progress bar up,
 * then lets loads through and checks the note plays again on the new program.
 */
using System.Linq;
using SoundPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    public class MidiPreviewTests : GameTest
    {
        IndependentMidiPlayer midi;
        Transform bars;

        void Build()
        {
            var screen = Add<ScreenManager>("Screen");
            bars = screen.mProgressBarParent = Child("Bars").transform;
            var prefabs = Child("Prefabs");
            // The prefab holder is inactive, so the bar template itself never shows or runs.
            prefabs.SetActive(false);
            screen.mProgressBarPrefb = Child("Bar", prefabs);
            midi = Add<IndependentMidiPlayer>("MidiPlayer");
            midi.mScreenManager = screen;
        }

        /// <summary>
        /// Keys of every note played so far, in play order.
        /// </summary>
        int[] Keys => SoundPlayer.PlayedNotes.Select(n => n.key).ToArray();

        [Fact]
        public void PreviewPlaysTheStoredSongsNotesAtItsTempoUntilStopped()
        {
            Build();
            root.SetActive(true);
            Frames(1);
            // With no previewSong stored, starting plays nothing, even a second later.
            midi.StartPlayMidiFile();
            Seconds(1);
            Assert.Empty(SoundPlayer.PlayedNotes);

            PlayerPrefs.SetString("previewSong", "Ode to Joy - Beethoven");
            midi.StartPlayMidiFile();
            Frames(1);
            Assert.Equal(new[] { 64 }, Keys);
            Assert.Equal(90, SoundPlayer.PlayedNotes[0].velocity);
            // After 29 frames only the first note has played, and by frame 31 the second has. The
            // gap comes from the song's own timing.
            Frames(28);
            Assert.Single(SoundPlayer.PlayedNotes);
            Frames(2);
            Assert.Equal(2, SoundPlayer.PlayedNotes.Count);
            Seconds(8);
            // After eight more seconds the tune's 15 notes have all played and released, so
            // nothing is left sounding.
            Assert.Equal(new[] { 64, 64, 65, 67, 67, 65, 64, 62, 60, 60, 62, 64, 64, 62, 62 }, Keys);
            Assert.Empty(SoundPlayer.SoundingKeys);

            // Starting again plays from the top: the first key sounds. Stop silences it at once,
            // and no note follows, so the count stays at 15 + 1 = 16.
            midi.StartPlayMidiFile();
            Frames(1);
            Assert.Equal(new[] { 64 }, SoundPlayer.SoundingKeys);
            midi.Stop();
            Assert.Empty(SoundPlayer.SoundingKeys);
            Seconds(1);
            Assert.Equal(16, SoundPlayer.PlayedNotes.Count);
        }

        [Fact]
        public void AnotherInstrumentReloadsThePlayerAndALoadCutShortIsRedone()
        {
            Build();
            var main = Add<MainMenuController>("MainMenu");
            main.Canvas = Add<AudioSource>("Canvas").gameObject;
            main.midiPlayer = midi.gameObject;
            var im = Add<InstrumentsManger>("Instruments");
            im.mainMeneController = main;
            im.painoBtn = Add<Toggle>("Piano");
            im.electronicBtn = Add<Toggle>("Electronic");
            // The three unused instruments share one toggle and every label shares one Text, since
            // only piano and electronic are exercised.
            im.musicBtn = im.quitarBtn = im.BassBtn = Add<Toggle>("Others");
            im.painoText = im.electronicText = im.musicText = im.quitarText = im.bassText = im.electronicUnlockCondition = Add<Text>("Labels");
            PlayerPrefs.SetString("previewSong", "Ode to Joy - Beethoven");
            root.SetActive(true);
            Frames(1);
            midi.StartPlayMidiFile();
            Frames(1);
            Assert.Equal(0, SoundPlayer.PlayedNotes.Single().program);

            // While HoldLoads is set, the instrument load does not complete, so its progress bar
            // stays up and no new note is played.
            SoundPlayer.HoldLoads = true;
            im.painoBtn.isOn = false;
            im.onButtonClick(0);
            im.electronicBtn.isOn = true;
            im.onButtonClick(4);
            // The chosen program is stored at once, even though its load has not finished.
            Assert.Equal(4, PlayerPrefs.GetInt("SoundInstrProgram", 0));
            Seconds(1);
            Assert.Equal(1, bars.childCount);
            Assert.Single(SoundPlayer.PlayedNotes);

            // The player is switched off and on with loads released, and program 4 is chosen
            // again. The held load is then redone: the bar goes away and the next note plays key
            // 64 on program 4.
            midi.gameObject.SetActive(false);
            SoundPlayer.HoldLoads = false;
            midi.gameObject.SetActive(true);
            im.onButtonClick(4);
            Frames(1);
            Assert.Equal(0, bars.childCount);
            Assert.Equal((64, 4), (SoundPlayer.PlayedNotes[1].key, SoundPlayer.PlayedNotes[1].program));
        }
    }
}

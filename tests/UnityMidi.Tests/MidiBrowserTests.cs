/*
 * Exercises the main menu's MIDI file browser against a throwaway folder posed as external
 * storage. MidiScreenTest points EXTERNAL_STORAGE at a fresh temp folder in its constructor.
 * BuildMidiScreen wires the menu, MIdiManager and both button prefabs together before it activates
 * the root. Dispose restores the variable and deletes the folder. MidiBrowserTests creates its
 * folders and files before building the screen, so the first listing already sees them, then reads
 * the listing back from the active Text labels and clicks an entry through its label's parent
 * Button.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    // The main menu's MIDI screen on a temporary SD card.
    public abstract class MidiScreenTest : GameTest, IDisposable
    {
        /// <summary>
        /// Read before the constructor overwrites the variable, so Dispose can put the earlier
        /// value back.
        /// </summary>
        readonly string storage = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
        /// <summary>
        /// A fresh GUID in the name gives each test instance its own card folder, apart from any
        /// other run or leftover.
        /// </summary>
        protected readonly string sd = Path.Combine(Path.GetTempPath(), "sdcard-" + Guid.NewGuid().ToString("N"));
        protected MIdiManager midi;
        protected MainMenuController menu;

        protected MidiScreenTest()
        {
            Directory.CreateDirectory(sd);
            // Set before BuildMidiScreen so the browser takes this folder as its root.
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", sd);
        }

        protected void BuildMidiScreen()
        {
            Screens();
            menu = Add<MainMenuController>("MainMenu");
            menu.mScreenManager = screen;
            menu.Canvas = Child("Canvas");
            menu.mStartDialog = Add<Animator>("StartDialog");
            midi = Add<MIdiManager>("MIdiManager");
            var mb = Add<MidiButton>("MidiButton", prefabs);
            (midi.midiButton, mb.componentButton, mb.nameText) = (mb.gameObject, mb.gameObject.AddComponent<Button>(), Add<Text>("Text", mb.gameObject));
            var fb = Add<FileButton>("FileButton", prefabs);
            (midi.fileButton, fb.componentButton, fb.nameText) = (fb.gameObject, fb.gameObject.AddComponent<Button>(), Add<Text>("Text", fb.gameObject));
            midi.dialog = Add<UnlockMidi>("UnlockDialog", prefabs).gameObject;
            midi.mContentPanel = Child("Content").transform;
            midi.printText = Add<Text>("Path");
            midi.mMainMenuController = menu;
            midi.mScreenManager = screen;
            midi.Midi = Child("Midi");
            // Activating the root only after every reference is assigned means the components see
            // a complete setup when they enable; one frame then lets the first listing appear.
            root.SetActive(true);
            Frames(1);
        }

        /// <summary>
        /// Hides the base Dispose; the variable is restored before the card is deleted, and base
        /// cleanup runs last.
        /// </summary>
        public new void Dispose()
        {
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", storage);
            Directory.Delete(sd, true);
            base.Dispose();
        }
    }

    public class MidiBrowserTests : MidiScreenTest
    {
        /// <summary>
        /// Passing false skips inactive labels, so only entries currently on screen count.
        /// </summary>
        Text[] Shown() => midi.mContentPanel.gameObject.GetComponentsInChildren<Text>(false);
        /// <summary>
        /// Sorting makes the comparison independent of the order the browser creates its buttons.
        /// </summary>
        string Listing() => string.Join(",", Shown().Select(t => t.text).OrderBy(s => s));
        /// <summary>
        /// First throws if no shown label has exactly that text.
        /// </summary>
        void Click(string name) => Shown().First(t => t.text == name).transform.parent.GetComponent<Button>().onClick.Invoke();

        [Fact]
        public void ListsFoldersAndMidiFilesWalksFoldersAndPicksASong()
        {
            string classics = Path.Combine(sd, "Classics");
            Directory.CreateDirectory(Path.Combine(classics, "Deep"));
            Directory.CreateDirectory(Path.Combine(sd, "Pop"));
            // The text file must be left out of the listing. The doubled ".mid" in the Classics
            // file checks that only the final extension is cut when the song name is stored.
            foreach (string f in new[] { "Top.mid", "notes.txt", "Classics/Canon.mid-edit.mid" }) File.WriteAllText(Path.Combine(sd, f), "");
            BuildMidiScreen();
            Assert.Equal("Classics,Pop,Top.mid", Listing());
            Assert.Equal(sd, midi.printText.text);
            Assert.Equal(Text("midiReminderAndroid"), screen.mToastMessage.text);

            Click("Classics");
            Frames(1);
            Assert.Equal("Canon.mid-edit.mid,Deep", Listing());
            Assert.Equal(classics, midi.printText.text);
            Click("Canon.mid-edit.mid");
            // The stored song name drops only the last extension: "Canon.mid-edit.mid" becomes
            // "Canon.mid-edit".
            Assert.Equal("Canon.mid-edit", PlayerPrefs.GetString("targetSong", ""));
            Assert.Equal(1, PlayerPrefs.GetInt("readFromMidi", 0));
            Assert.Equal(Path.Combine(classics, "Canon.mid-edit.mid"), PlayerPrefs.GetString("androidPath", ""));
            Assert.Equal(classics, PlayerPrefs.GetString("androidSubPath", ""));
            // Picking a song also opens the start dialog.
            Assert.True(Open(menu.mStartDialog));

            Click("Deep");
            Frames(1);
            // One step up from Deep lands back in Classics, with the path label following.
            midi.upperButtonClick();
            Frames(1);
            Assert.Equal("Canon.mid-edit.mid,Deep", Listing());
            Assert.Equal(classics, midi.printText.text);
            // Both presses show the root listing, so going up from the card root stays at the
            // root.
            for (int i = 0; i < 2; i++)
            {
                midi.upperButtonClick();
                Frames(1);
                Assert.Equal("Classics,Pop,Top.mid", Listing());
                Assert.Equal(sd, midi.printText.text);
            }
            Click("Top.mid");
            Assert.Equal("Top", PlayerPrefs.GetString("targetSong", ""));
            // The default "x" is not returned, so a pick at the root writes an empty androidPath
            // instead of keeping the Classics path from before.
            Assert.Equal("", PlayerPrefs.GetString("androidPath", "x"));
            Assert.Equal(sd, PlayerPrefs.GetString("androidSubPath", ""));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    /// <summary>The main menu's MIDI screen, as the scene joins it, on a temporary SD card.</summary>
    public abstract class MidiScreenTest : GameTest, IDisposable
    {
        readonly string storage = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
        protected readonly string sd = Path.Combine(Path.GetTempPath(), "sdcard-" + Guid.NewGuid().ToString("N"));
        protected MIdiManager midi;
        protected ScreenManager screens;
        protected MainMenuController menu;

        protected MidiScreenTest()
        {
            Directory.CreateDirectory(sd);
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", sd);
        }

        protected void BuildMidiScreen()
        {
            Add<EventSystem>("EventSystem");
            screens = Add<ScreenManager>("ScreenManager");
            screens.mToast = Add<Animator>("Toast");
            screens.mToastMessage = Add<Text>("ToastText");
            menu = Add<MainMenuController>("MainMenu");
            menu.mScreenManager = screens;
            menu.Canvas = Child("Canvas");
            menu.mStartDialog = Add<Animator>("StartDialog");
            var prefabs = Child("Prefabs");
            prefabs.SetActive(false);
            var midiButton = Add<MidiButton>("MidiButton", prefabs);
            midiButton.componentButton = midiButton.gameObject.AddComponent<Button>();
            midiButton.nameText = Add<Text>("Text", midiButton.gameObject);
            var fileButton = Add<FileButton>("FileButton", prefabs);
            fileButton.componentButton = fileButton.gameObject.AddComponent<Button>();
            fileButton.nameText = Add<Text>("Text", fileButton.gameObject);
            var dialog = Add<UnlockMidi>("UnlockDialog", prefabs);
            midi = Add<MIdiManager>("MIdiManager");
            midi.midiButton = midiButton.gameObject;
            midi.fileButton = fileButton.gameObject;
            midi.dialog = dialog.gameObject;
            midi.mContentPanel = Child("Content").transform;
            midi.printText = Add<Text>("Path");
            midi.upperImage = Add<Image>("Upper");
            midi.mMainMenuController = menu;
            midi.mScreenManager = screens;
            midi.Midi = Child("Midi");
            root.SetActive(true);
            Frames(1);
        }

        public new void Dispose()
        {
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", storage);
            Directory.Delete(sd, true);
            base.Dispose();
        }
    }

    public class MidiBrowserTests : MidiScreenTest
    {
        string[] Listing() => Enumerable.Range(0, midi.mContentPanel.childCount)
            .Select(i => midi.mContentPanel.GetChild(i).GetComponentInChildren<Text>().text).OrderBy(s => s).ToArray();

        T Button<T>(string name) where T : Component => Enumerable.Range(0, midi.mContentPanel.childCount)
            .Select(i => midi.mContentPanel.GetChild(i).GetComponent<T>())
            .First(b => b != null && b.GetComponentInChildren<Text>().text == name);

        [Fact]
        public void ListsFoldersAndMidiFilesWalksFoldersAndPicksASong()
        {
            File.WriteAllText(Path.Combine(sd, "Top.mid"), "");
            File.WriteAllText(Path.Combine(sd, "notes.txt"), "");
            Directory.CreateDirectory(Path.Combine(sd, "Pop"));
            string classics = Path.Combine(sd, "Classics");
            Directory.CreateDirectory(Path.Combine(classics, "Deep"));
            File.WriteAllText(Path.Combine(classics, "Canon.mid"), "");
            BuildMidiScreen();

            Assert.Equal(new[] { "Classics", "Pop", "Top.mid" }, Listing());
            Assert.Equal(sd, midi.printText.text);
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("midiReminderAndroid"), screens.mToastMessage.text);

            Button<FileButton>("Classics").componentButton.onClick.Invoke();
            Frames(1);
            Assert.Equal(new[] { "Canon.mid", "Deep" }, Listing());
            Assert.Equal(classics, midi.printText.text);

            Button<MidiButton>("Canon.mid").componentButton.onClick.Invoke();
            Assert.Equal("Canon", PlayerPrefs.GetString("targetSong", ""));
            Assert.Equal(1, PlayerPrefs.GetInt("readFromMidi", 0));
            Assert.Equal(Path.Combine(classics, "Canon.mid"), PlayerPrefs.GetString("androidPath", ""));
            Assert.Equal(classics, PlayerPrefs.GetString("androidSubPath", ""));
            Assert.True(menu.mStartDialog.GetCurrentAnimatorStateInfo(0).IsName("Open"));

            midi.upperButtonClick();
            Frames(1);
            Assert.Equal(new[] { "Classics", "Pop", "Top.mid" }, Listing());
            midi.upperButtonClick();
            Frames(1);
            Assert.Equal(new[] { "Classics", "Pop", "Top.mid" }, Listing());

            Button<MidiButton>("Top.mid").componentButton.onClick.Invoke();
            Assert.Equal("Top", PlayerPrefs.GetString("targetSong", ""));
            Assert.Equal("", PlayerPrefs.GetString("androidPath", "x"));
            Assert.Equal(sd, PlayerPrefs.GetString("androidSubPath", ""));
        }
    }
}

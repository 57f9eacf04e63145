/*
 * Tests the main menu's screen manager. They cover opening and swapping panels, the timed toast,
 * the single progress bar, and the order in which Back closes a dialog, the song picker and panels
 * before it reaches the chapter and arms an exit. MenuScene puts a CanvasGroupManager on the
 * manager's object and hangs every panel under one canvas. All panels but the chapter start
 * inactive, so each test begins with the chapter open.
 */
using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    // The main menu's panels, picker cross-fade and screen manager, joined as the scene joins them.
    public abstract class MenuScene : GameTest
    {
        protected CanvasGroupManager fader;
        protected Animator chapter, settings, dialog, flower;
        protected CanvasGroup picker;

        /// <summary>
        /// Reads only the object's own active flag, which lets a panel's closing bool be told apart
        /// from its later deactivation.
        /// </summary>
        protected static bool On(Component c) => c.gameObject.activeSelf;

        /// <summary>
        /// Deactivated at once, so every panel but the chapter starts closed.
        /// </summary>
        protected Animator Panel(string name, GameObject parent)
        {
            var a = Add<Animator>(name, parent);
            a.gameObject.SetActive(false);
            return a;
        }

        protected void BuildMenu()
        {
            var canvas = Child("Canvas");
            // The toast starts hidden so the toast checks see the manager show it and then hide
            // it.
            Screens(canvas).mToast.gameObject.SetActive(false);
            // mainMenuController is left unwired on purpose: an armed second Back calls ExitGame, which kills the process.
            fader = screen.gameObject.AddComponent<CanvasGroupManager>();
            fader.mForeground = screen.mForeground;
            // The chapter is the initially open panel and its Open bool is set by hand, so the
            // first OpenPanel has something to close and Back can return to it.
            screen.initiallyOpen = chapter = Add<Animator>("Chapter", canvas);
            chapter.SetBool("Open", true);
            fader.chapter = chapter.gameObject;
            chapter.gameObject.AddComponent<CanvasGroup>();
            picker = Add<CanvasGroup>("SongPicker", canvas);
            // Transparent and inactive: the state a cross-fade into the picker starts from.
            picker.alpha = 0;
            screen.SongPicker = fader.songPicker = picker.gameObject;
            picker.gameObject.SetActive(false);
            settings = Panel("Settings", canvas);
            dialog = Panel("Dialog", canvas);
            fader.chapterForeground = Child("ChapterForeground").transform;
            fader.flower = Add<Flower>("Flower");
            // The flower's Animator is kept so its State integer can be read after Back leaves the
            // picker.
            flower = fader.flower.anim = fader.flower.gameObject.AddComponent<Animator>();
            fader.mIAPPromptDialog = Panel("IAPPrompt", canvas);
        }

        protected void Back()
        {
            EngineHost.PressKey(KeyCode.Escape);
            Frames(1);
        }
    }

    public class ScreenManagerTests : MenuScene
    {
        [Fact]
        public void PanelsToastAndProgressBar()
        {
            BuildMenu();
            root.SetActive(true);
            screen.OpenPanel(settings);
            // OpenPanel flips both bools at once but leaves the chapter active until the next
            // frame.
            Assert.True(Open(settings) && On(chapter) && !chapter.GetBool("Open"));
            Frames(1);
            Assert.False(On(chapter));
            screen.OpenPanel(settings); // already open: nothing happens
            Frames(1);
            Assert.True(Open(settings));

            screen.ShowToast("hello");
            Assert.Equal("hello", screen.mToastMessage.text);
            // At 2.9 s the toast is still up with Show set; 0.6 s later, 3.5 s in all, it is
            // hidden.
            Seconds(2.9f);
            Assert.True(On(screen.mToast) && screen.mToast.GetBool("Show"));
            Seconds(0.6f);
            Assert.False(On(screen.mToast));

            screen.ShowProgressBar();
            // A second call adds no second bar, so one child sits under the parent.
            screen.ShowProgressBar();
            Assert.Equal(1, screen.mProgressBarParent.childCount);
            screen.DismissProgressBar();
            // The bar is destroyed, which Unity finishes at the end of the frame, hence the wait.
            Frames(1);
            Assert.Equal(0, screen.mProgressBarParent.childCount);

            screen.stopCurrent();
            screen.OpenPanel(chapter);
            Seconds(0.6f);
            Assert.True(Open(chapter) && !On(settings));
            screen.stopCurrent();
            Seconds(0.6f);
            Assert.False(On(chapter));
            // With nothing current, Back reopens the initially open chapter.
            Back();
            Assert.True(Open(chapter));
        }

        [Fact]
        public void BackKeyClosesDialogThenPickerThenReturnsToChapterWhereItArmsExit()
        {
            PlayerPrefs.SetInt("whetherShowIAP", 1);
            BuildMenu(); // no MainMenuController: an armed exit fails on it instead of ending the process
            root.SetActive(true);
            screen.OpenDialog(dialog);
            Assert.True(Open(dialog));
            // Back is ignored while InputLock is set and again while playing is set; only the
            // third press closes the dialog.
            CanvasGroupManager.InputLock = true;
            Back();
            CanvasGroupManager.InputLock = false;
            CanvasGroupManager.playing = true;
            Back();
            Assert.True(Open(dialog));
            CanvasGroupManager.playing = false;
            Back();
            Assert.False(dialog.GetBool("Open"));
            Frames(1);
            Assert.False(On(dialog));

            fader.openSongPicker();
            Seconds(1);
            // Back from the picker locks input and sets the flower to State 2; a second later the
            // picker is inactive.
            Back();
            Assert.True(CanvasGroupManager.InputLock && flower.GetInteger("State") == 2);
            Seconds(1);
            Assert.False(On(picker));

            screen.OpenPanel(settings);
            Frames(1);
            Back();
            Assert.True(Open(chapter));
            Frames(1);
            Assert.False(On(settings));

            string exit = Text("exitGame");
            // The first Back on the chapter shows the exit toast instead of leaving.
            Back();
            Assert.Equal(exit, screen.mToastMessage.text);
            screen.mToastMessage.text = "";
            Seconds(2.5f);
            Back(); // armed: goes to the exit, not the toast
            Assert.Equal("", screen.mToastMessage.text);
            // A further second on, Back shows the exit toast again instead of going to the exit.
            Seconds(1);
            Back();
            Assert.Equal(exit, screen.mToastMessage.text);
        }
    }
}

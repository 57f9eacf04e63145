using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    /// <summary>The main menu's panels, picker cross-fade and screen manager, joined as the scene joins them.</summary>
    public abstract class MenuScene : GameTest
    {
        protected ScreenManager screens;
        protected CanvasGroupManager fader;
        protected Animator chapter, settings, dialog, flower;
        protected CanvasGroup picker;

        protected Animator Panel(string name, GameObject parent = null)
        {
            var a = Add<Animator>(name, parent);
            a.gameObject.SetActive(false);
            return a;
        }

        protected void BuildMenu()
        {
            Add<EventSystem>("EventSystem");
            screens = Add<ScreenManager>("ScreenManager");
            fader = screens.gameObject.AddComponent<CanvasGroupManager>();
            var canvas = Child("Canvas");
            screens.mForeground = fader.mForeground = Child("Foreground", canvas).transform;
            screens.initiallyOpen = chapter = Add<Animator>("Chapter", canvas);
            chapter.SetBool("Open", true);
            fader.chapter = chapter.gameObject;
            chapter.gameObject.AddComponent<CanvasGroup>();
            picker = Add<CanvasGroup>("SongPicker", canvas);
            picker.alpha = 0;
            picker.gameObject.SetActive(false);
            screens.SongPicker = fader.songPicker = picker.gameObject;
            settings = Panel("Settings", canvas);
            dialog = Panel("Dialog", canvas);
            screens.mToast = Panel("Toast", canvas);
            screens.mToastMessage = Add<Text>("Message", screens.mToast.gameObject);
            screens.mProgressBarParent = Child("Bars").transform;
            var prefabs = Child("Prefabs");
            prefabs.SetActive(false);
            screens.mProgressBarPrefb = Child("Bar", prefabs);
            fader.chapterForeground = Child("ChapterForeground").transform;
            fader.flower = Add<Flower>("Flower");
            flower = fader.flower.anim = fader.flower.gameObject.AddComponent<Animator>();
            fader.mIAPPromptDialog = Panel("IAPPrompt", canvas);
        }
    }

    public class ScreenManagerTests : MenuScene
    {
        void Back()
        {
            EngineHost.PressKey(KeyCode.Escape);
            Frames(1);
        }

        [Fact]
        public void PanelsDialogsToastAndProgressBar()
        {
            BuildMenu();
            root.SetActive(true);
            screens.OpenPanel(settings);
            Assert.True(settings.gameObject.activeSelf && settings.GetBool("Open"));
            Assert.True(chapter.gameObject.activeSelf && !chapter.GetBool("Open"));
            Frames(1);
            Assert.False(chapter.gameObject.activeSelf);
            screens.OpenPanel(settings);
            Frames(1);
            Assert.True(settings.gameObject.activeSelf && settings.GetBool("Open"));

            screens.OpenDialog(dialog);
            Assert.True(dialog.gameObject.activeSelf && dialog.GetBool("Open"));
            screens.CloseDialog(dialog);
            Frames(1);
            Assert.False(dialog.gameObject.activeSelf);

            screens.ShowToast("hello");
            Assert.Equal("hello", screens.mToastMessage.text);
            Seconds(2.9f);
            Assert.True(screens.mToast.gameObject.activeSelf && screens.mToast.GetBool("Show"));
            Seconds(0.6f);
            Assert.False(screens.mToast.gameObject.activeSelf);

            screens.ShowProgressBar();
            screens.ShowProgressBar();
            Assert.Equal(1, screens.mProgressBarParent.childCount);
            screens.DismissProgressBar();
            Frames(1);
            Assert.Equal(0, screens.mProgressBarParent.childCount);
        }

        [Fact]
        public void BackKeyClosesDialogThenPickerThenReturnsToChapterWhereItArmsExit()
        {
            PlayerPrefs.SetInt("whetherShowIAP", 1);
            BuildMenu(); // no MainMenuController: an armed exit fails on it instead of ending the process
            root.SetActive(true);
            screens.OpenDialog(dialog);
            CanvasGroupManager.InputLock = true;
            Back();
            CanvasGroupManager.InputLock = false;
            CanvasGroupManager.playing = true;
            Back();
            Assert.True(dialog.GetBool("Open"));
            CanvasGroupManager.playing = false;
            Back();
            Assert.False(dialog.GetBool("Open"));

            fader.openSongPicker();
            Seconds(1);
            Back();
            Assert.True(CanvasGroupManager.InputLock);
            Assert.Equal(2, flower.GetInteger("State"));
            Seconds(1);
            Assert.False(picker.gameObject.activeSelf);

            screens.OpenPanel(settings);
            Frames(1);
            Back();
            Assert.True(chapter.gameObject.activeSelf && chapter.GetBool("Open"));
            Frames(1);
            Assert.False(settings.gameObject.activeSelf);

            string exit = LanguageManager.Instance.GetTextValue("exitGame");
            Back();
            Assert.Equal(exit, screens.mToastMessage.text);
            screens.mToastMessage.text = "";
            Seconds(2.5f);
            Back(); // armed: goes to the exit, not the toast
            Assert.Equal("", screens.mToastMessage.text);
            Seconds(1);
            Back();
            Assert.Equal(exit, screens.mToastMessage.text);
        }
    }
}

// Plays Unity's part as the host for the game's first scene: loads the title scene, built as its
// scene file would hold it, runs frames at 60 per second of game time, taps the screen as the
// full-screen button does and prints what a player would see. No game logic lives here.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class TitleSceneHost
{
    static GameObject root;

    static void Main()
    {
        LauchManager launch = null;
        ImageEvent imageEvent = null;
        string asked = null;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("Scene load: " + scene.name);
            if (scene.name == "Title") (launch, imageEvent) = BuildTitleScene();
            else asked = scene.name;
        };
        SceneManager.LoadSceneAsync("Title");
        EngineHost.RunFrame(1 / 60f);
        Console.WriteLine("Prompt: " + launch.prompt.text);
        Console.WriteLine("Language: " + PlayerPrefs.GetString("LocalizationKey", ""));
        Console.Write("Songs per chapter (1 to 10):");
        for (int i = 0; i < 10; i++) Console.Write(" " + DataServiceSongs.getInstance().GetSongsByChapter(i).Count);
        Console.WriteLine();

        Tap(imageEvent, 1);
        Tap(imageEvent, 6);
        while (asked == null && Time.time < 30) EngineHost.RunFrame(1 / 60f);
        if (asked == "NoraMainMenu") Console.WriteLine("The game asks for NoraMainMenu: that scene is not written here, so the example ends.");
    }

    // The full-screen button calls startButtonClick when the screen is tapped.
    static void Tap(ImageEvent imageEvent, int second)
    {
        while (Time.time < second) EngineHost.RunFrame(1 / 60f);
        Console.WriteLine("Tap at " + second + " s");
        imageEvent.startButtonClick();
    }

    // Inactive objects, fields wired, then activated, as Unity deserialises a scene before Awake.
    public static (LauchManager, ImageEvent) BuildTitleScene()
    {
        root = new GameObject("Title");
        root.SetActive(false);
        var camera = Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<Animator>();
        var launch = Add<LauchManager>("LauchManager");
        var imageEvent = Add<ImageEvent>("ImageEvent");
        launch.titleText = Add<Image>("Title");
        launch.titleText.gameObject.AddComponent<Animator>();
        launch.titleStatic = Add<Image>("TitleStatic");
        launch.prompt = Add<Text>("Prompt");
        launch.imageEvent = imageEvent;
        imageEvent.lauchManager = launch;
        imageEvent.titleImage = launch.titleText;
        imageEvent.titleStatic = launch.titleStatic;
        imageEvent.plane = Child("Plane");
        imageEvent.mainCanvas = Child("MainCanvas");
        var prefabs = Child("Prefabs");
        prefabs.SetActive(false);
        var particle = Child("ParticleCanvas", prefabs);
        particle.AddComponent<Canvas>();
        particle.tag = "Particle";
        particle.AddComponent<LoadingDots>();
        Add<Text>("Dots", particle).text = "Loading";
        imageEvent.particleCanvas = particle;
        root.SetActive(true);
        return (launch, imageEvent);
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component => Child(name, parent).AddComponent<T>();

    static GameObject Child(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent((parent ?? root).transform, false);
        return go;
    }
}

/*
 * Runs the title screen: it sets the language, seeds the song database from the bundled song list,
 * and animates the title and a pulsing click prompt. LauchManager.Start applies the language,
 * hides the title and prompt, fills the database, and starts the prompt pulse after 5.5 seconds.
 * startLightText also sets ImageEvent.switchScene. ImageEvent.startButtonClick works in two
 * stages. A click before that point skips the intro animation and starts the pulse at once. A
 * later click hides the scene, sets LoadingDots.sceneName to NoraMainMenu and spawns the particle
 * canvas.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using SmartLocalization;
public class ImageEvent : MonoBehaviour
{
    public GameObject plane;
    private Camera mainCamera;
    public GameObject mainCanvas;
    public GameObject particleCanvas;
    /// <summary>
    /// Stays false during the intro. It is set true by the first click or by
    /// LauchManager.startLightText, after which the next click takes the scene-switch branch.
    /// </summary>
    public bool switchScene = false;
    public Image titleImage;
    public Image titleStatic;
    public LauchManager lauchManager;

    public void startButtonClick()
    {
        // Second stage: the camera becomes orthographic before the spawned canvas is bound to it
        // in ScreenSpaceCamera mode, and the title plane and canvas are hidden.
        if (switchScene)
        {
            mainCamera = Camera.main;
            mainCamera.orthographic = true;
            mainCamera.orthographicSize = 500;

            LoadingDots.sceneName = "NoraMainMenu";
            plane.SetActive(false);
            mainCanvas.SetActive(false);
            GameObject particle = Instantiate(particleCanvas);
            Canvas canvas = particle.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = mainCamera;
            particle.transform.SetAsLastSibling();
        }
        else
        {
            mainCamera = Camera.main;
            // First stage: the camera is placed at (0, 14, 8) and its Animator destroyed so the
            // intro animation stops driving it; Destroy takes effect at the end of the frame.
            mainCamera.transform.position = new Vector3(0, 14, 8);
            Animator animatorCam = mainCamera.gameObject.GetComponent<Animator>();
            Destroy(animatorCam);
            switchScene = true;
            Animator animatorText = titleImage.gameObject.GetComponent<Animator>();
            Destroy(animatorText);
            // titleColor copies titleImage's color. Alpha 0 hides the animated title, and the same
            // RGB with alpha 1 then shows titleStatic at full opacity, so the static title
            // replaces it in one click.
            Color titleColor = titleImage.color;
            titleColor.a = 0;
            titleImage.color = titleColor;
            // Starts the prompt pulse now instead of waiting for the 5.5-second timer, and sets
            // switchScene true again.
            lauchManager.startLightText();
            titleColor.a = 1;
            titleStatic.color = titleColor;
        }
    }
}
public class LauchManager : MonoBehaviour
{
    public Image titleText;
    public Image titleStatic;
    public Text prompt;
    /// <summary>
    /// White; Start sets its alpha to 0 and uses it to hide the title, static title and prompt
    /// together.
    /// </summary>
    Color titleColor = Color.white;
    /// <summary>
    /// Turns on the per-frame pulse in Update.
    /// </summary>
    private bool lightFlag = false;
    /// <summary>
    /// Pulse direction: true while the prompt alpha rises, false while it falls.
    /// </summary>
    private bool intenseFlag = false;
    public ImageEvent imageEvent;

    void Awake()
    {
        // Update changes alphas by fixed steps per frame, so the pulse speed follows this frame
        // rate.
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        // Runs before initLanguage. On first launch it may store a new LocalizationKey, which
        // initLanguage then applies.
        initSystemLanguage();
        titleColor.a = 0;
        titleText.color = titleColor;
        titleStatic.color = titleColor;
        prompt.color = titleColor;
        initLanguage();

        LanguageManager languageManger = LanguageManager.Instance;
        // Read after initLanguage so the prompt uses the chosen language.
        prompt.text = languageManger.GetTextValue("clickScreen");
        initSongDB();
        // Starts the pulse after 5.5 seconds; a click can start it earlier through ImageEvent.
        Invoke("startLightText", 5.5f);
    }
    public void startLightText()
    {
        lightFlag = true;
        Color color = prompt.color;
        // Starting at 0.12, the falling phase takes one step: 0.12 minus 0.04 is 0.08, below 0.1,
        // so it is clamped to 0.1 and the rise begins.
        color.a = 0.12f;
        prompt.color = color;
        imageEvent.switchScene = true;
    }
    void Update()
    {
        if (lightFlag)
        {
            Color color = prompt.color;
            Color sColor = titleStatic.color;
            if (intenseFlag)
            {
                // Rising phase: the alpha gains 0.02 per frame, and once it passes 1 it is clamped
                // and the phase flips. From 0.1 this takes about 45 frames, roughly 0.75 seconds
                // at 60 fps.
                if (color.a < 1)
                {
                    color.a += 0.02f;
                    if (color.a > 1)
                    {
                        color.a = 1;
                        intenseFlag = false;
                    }
                    prompt.color = color;
                }
            }
            else
            {
                // The static title gains 0.05 per frame, and any alpha above 0.1 jumps straight to
                // 1, so it appears within a few frames.
                if (sColor.a < 1)
                {
                    sColor.a += 0.05f;
                    if (sColor.a > 0.1f)
                    {
                        sColor.a = 1;
                    }
                    titleStatic.color = sColor;
                }
                // Falling phase: the alpha loses 0.04 per frame down to a floor of 0.1, where the
                // phase flips to rising; from 1 that takes about 23 frames.
                if (color.a > 0.1f)
                {
                    color.a -= 0.04f;
                    if (color.a < 0.1f)
                    {
                        color.a = 0.1f;
                        intenseFlag = true;
                    }
                }
                prompt.color = color;
            }
        }
    }

    /// <summary>
    /// Applies the stored language key, or "en" when none is stored.
    /// </summary>
    public void initLanguage()
    {
        string selectedLanguage = PlayerPrefs.GetString("LocalizationKey", "en");
        LanguageManager.Instance.ChangeLanguage(selectedLanguage);
    }

    /// <summary>
    /// Applies the stored key first. On first launch only, it then stores a key chosen from the
    /// device language; later launches skip this, so a key saved afterwards is not replaced. The
    /// key stored here takes effect at the next initLanguage call.
    /// </summary>
    private void initSystemLanguage()
    {
        string selectedLanguage = PlayerPrefs.GetString("LocalizationKey", "en");
        LanguageManager.Instance.ChangeLanguage(selectedLanguage);

        int isfirstLanguage = PlayerPrefs.GetInt("firstLanguage",0);
        //only set language at the first time
        if (isfirstLanguage == 0)
        {
            // Matches the enum name of the system language. For example, Japanese stores "ja-JP",
            // and any unlisted language stores "en".
            switch (Application.systemLanguage.ToString())
            {
                case "Chinese":

                    PlayerPrefs.SetString("LocalizationKey", "zh-CN");
                    break;
                case "ChineseSimplified":

                    PlayerPrefs.SetString("LocalizationKey", "zh-CN");
                    break;
                case "ChineseTraditional":

                    PlayerPrefs.SetString("LocalizationKey", "zh-TW");
                    break;
                case "French":

                    PlayerPrefs.SetString("LocalizationKey", "fr-FR");
                    break;
                case "German":

                    PlayerPrefs.SetString("LocalizationKey", "de-DE");
                    break;
                case "Indonesian":

                    PlayerPrefs.SetString("LocalizationKey", "id-ID");
                    break;
                case "Japanese":

                    PlayerPrefs.SetString("LocalizationKey", "ja-JP");
                    break;
                case "Korean":

                    PlayerPrefs.SetString("LocalizationKey", "ko-KR");
                    break;
                case "Portuguese":

                    PlayerPrefs.SetString("LocalizationKey", "pt-PT");
                    break;
                case "Russian":

                    PlayerPrefs.SetString("LocalizationKey", "ru-RU");
                    break;
                case "English":

                    PlayerPrefs.SetString("LocalizationKey", "en");
                    break;
                case "Spanish":

                    PlayerPrefs.SetString("LocalizationKey", "es");
                    break;
                default:

                    PlayerPrefs.SetString("LocalizationKey", "en");
                    break;
            }
            // Marks the first-launch mapping as done so later launches skip it.
            PlayerPrefs.SetInt("firstLanguage", 1);
        }
    }


    /**
     * Init the database of the songs
    **/
    public void initSongDB()
    {
        // Seeds the song database from the bundled JSON. It needs LoadJsonFromFile to return an
        // object whose ten chapters and song lists are all present.
        AllChaptersSongs allChapter = LoadJsonFromFile();
        DataServiceSongs dService = DataServiceSongs.getInstance();
        // The chapter index is zero-based: Chapter1 is stored as 0 and Chapter10 as 9.
        int chapter = 0;

        List<SongListItem> ChapterData = allChapter.Chapter1.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            // Only songs not found by TargetSong are inserted, so stored score, time, completeness
            // and unlock state survive each launch. Changes to Unlock or ChineseName in the JSON
            // do not reach songs already stored.
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                // New songs start unplayed: score 0, empty time, completeness 0.
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
        chapter = 1; 
        ChapterData = allChapter.Chapter2.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
        chapter = 2;
        ChapterData = allChapter.Chapter3.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
        chapter = 3;
        ChapterData = allChapter.Chapter4.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
        chapter = 4;
        ChapterData = allChapter.Chapter5.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
        chapter = 5;
        ChapterData = allChapter.Chapter6.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
        chapter = 6;
        ChapterData = allChapter.Chapter7.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
        chapter = 7;
        ChapterData = allChapter.Chapter8.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
        chapter = 8;
        ChapterData = allChapter.Chapter9.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
        // Last chapter: Chapter10 gets index 9.
        chapter = 9;
        ChapterData = allChapter.Chapter10.SongsList;
        foreach (SongListItem item in ChapterData)
        {
            if (dService.GetSongByName(item.TargetSong) == null)
            {
                Song s = new Song();
                s.TargetSong = item.TargetSong;
                s.SongName = item.SongName;
                s.Author = item.Author;
                s.Score = 0;
                s.Time = string.Empty;
                s.Completeness = 0;
                s.Chapter = chapter;
                s.Unlock = item.Unlock;
                s.ChineseName = item.ChineseName;
                dService.InsertSong(s);
            }
        }
    }

    /// <summary>
    /// JsonUtility fills only classes marked Serializable and matches public fields by name, so
    /// Chapter1 to Chapter10 must match the JSON keys exactly.
    /// </summary>
    [System.Serializable]
    public class AllChaptersSongs
    {
        public ChapterSongs Chapter1;
        public ChapterSongs Chapter2;
        public ChapterSongs Chapter3;
        public ChapterSongs Chapter4;
        public ChapterSongs Chapter5;
        public ChapterSongs Chapter6;
        public ChapterSongs Chapter7;
        public ChapterSongs Chapter8;
        public ChapterSongs Chapter9;
        public ChapterSongs Chapter10;
    }
    [System.Serializable]
    public class ChapterSongs
    {
        /// <summary>
        /// Filled from each chapter's SongsList array.
        /// </summary>
        public List<SongListItem> SongsList;
    }
    /// <summary>
    /// Returns null when the file is missing or empty. On Android the streaming assets sit inside
    /// the APK and cannot be read with System.IO. There the file is fetched with WWW, copied to
    /// persistentDataPath on every call, and read from the copy; on other platforms it is read in
    /// place.
    /// </summary>
    public static AllChaptersSongs LoadJsonFromFile()
    {
        string filePath = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            string sourcePath = System.IO.Path.Combine(Application.streamingAssetsPath, "Json/SongsList.json");
            // GetFileName drops the folder, so the copy lands at
            // persistentDataPath/SongsList.json.
            string destPath = Application.persistentDataPath + "/" + System.IO.Path.GetFileName("Json/SongsList.json");
            Debug.LogError("BRANEDOR:  Add version checking before replace the target file!");
            WWW dataWWW = new WWW(sourcePath);
            // Spins until the request is done, so the bytes written next are the complete file.
            while (!dataWWW.isDone) { }
            System.IO.File.WriteAllBytes(destPath, dataWWW.bytes);
            filePath = destPath;

            if (!System.IO.File.Exists(filePath)) return null;
            // The reader is closed when the method returns. The null checks after "new" can never
            // be true.
            using StreamReader r = new StreamReader(filePath);
            if (r == null) return null;
            string jsonContent = r.ReadToEnd();
            if (jsonContent.Length > 0) return JsonUtility.FromJson<AllChaptersSongs>(jsonContent);
            else return null;
        }
        else
        {
            filePath = System.IO.Path.Combine(Application.streamingAssetsPath, "Json/SongsList.json");
            if (!System.IO.File.Exists(filePath)) return null;
            using StreamReader r = new StreamReader(filePath);
            if (r == null) return null;
            string jsonContent = r.ReadToEnd();
            if (jsonContent.Length > 0) return JsonUtility.FromJson<AllChaptersSongs>(jsonContent);
            else return null;
        }
    }
}

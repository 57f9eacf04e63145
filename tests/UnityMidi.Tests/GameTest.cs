using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using SQLite;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnityMidi.Tests
{
    /// <summary>
    /// Each test starts as a fresh launch: a new UNITY_DATA_HOME, the game's and plug-ins' static
    /// state as the process first had it, and an empty scene. Objects are built under an inactive
    /// root, wired, then activated, as Unity deserialises a scene.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        static readonly List<(FieldInfo field, object value)> initialStatics = Snapshot();
        readonly string lang = Environment.GetEnvironmentVariable("LANG");
        readonly string home = Path.Combine(Path.GetTempPath(), "unitymidi-" + Guid.NewGuid().ToString("N"));
        protected readonly GameObject root;
        protected ScreenManager screen;
        protected GameObject prefabs;
        protected Microsoft.AspNetCore.Builder.WebApplication server;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_HOME", home);
            Environment.SetEnvironmentVariable("UNITY_HOSTS", "game-api.example=127.0.0.1");
            foreach (var (field, value) in initialStatics) field.SetValue(null, value);
            SoundPlugin.SoundPlayer.PlayedNotes.Clear();
            SoundPlugin.SoundPlayer.SoundingKeys.Clear();
            SceneManager.LoadSceneAsync("Test");
            EngineHost.RunFrame(0);
            root = new GameObject("root");
            root.SetActive(false);
        }

        static List<(FieldInfo, object)> Snapshot()
        {
            var list = new List<(FieldInfo, object)>();
            foreach (var asm in new[] { typeof(ScreenManager).Assembly, typeof(SmartLocalization.LanguageManager).Assembly })
                foreach (var t in asm.GetTypes())
                {
                    if (t.ContainsGenericParameters) continue;
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) list.Add((f, f.GetValue(null)));
                }
            return list;
        }

        /// <summary>A component on a new object under parent (default: the inactive root).</summary>
        protected T Add<T>(string name, GameObject parent = null) where T : Component
        {
            var go = Child(name, parent);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        protected GameObject Child(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent((parent ?? root).transform, false);
            return go;
        }

        /// <summary>An object under the scene's inactive Prefabs holder.</summary>
        protected GameObject Prefab(string name)
        {
            if (prefabs == null)
            {
                prefabs = Child("Prefabs");
                prefabs.SetActive(false);
            }
            return Child(name, prefabs);
        }

        /// <summary>The event system and the ScreenManager with its foreground, toast and progress bar (foreground and toast under canvas).</summary>
        protected ScreenManager Screens(GameObject canvas = null)
        {
            Add<EventSystem>("EventSystem");
            screen = Add<ScreenManager>("ScreenManager");
            screen.mForeground = Child("Foreground", canvas).transform;
            screen.mToast = Add<Animator>("Toast", canvas);
            screen.mToastMessage = Add<Text>("Message", screen.mToast.gameObject);
            screen.mProgressBarParent = Child("Bars").transform;
            screen.mProgressBarPrefb = Prefab("Bar");
            return screen;
        }

        // Each empty engine-typed field gets a child object (a button with its label); a ScreenManager field the screen.
        protected T Wire<T>(T c) where T : Component
        {
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(ScreenManager)) f.SetValue(c, screen);
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType.Namespace?.StartsWith("UnityEngine") == true)
                {
                    GameObject go = Child(f.Name, c.gameObject);
                    if (f.FieldType == typeof(Button)) Add<Text>("Label", go);
                    f.SetValue(c, go.GetComponent(f.FieldType) ?? go.AddComponent(f.FieldType));
                }
            }
            return c;
        }

        protected T Wire<T>(string name, GameObject parent = null) where T : Component => Wire(Add<T>(name, parent));

        protected static bool Open(Animator a) => a.gameObject.activeSelf && a.GetBool("Open");

        // The player row as the database holds it.
        protected static Player Stored()
        {
            using var db = new SQLiteConnection(Application.temporaryCachePath + "/PlayerTable.db");
            return db.Table<Player>().First();
        }

        // A request of the test's own to the server stand-in: GET without form fields, else POST.
        protected static string Server(string path, params string[] form)
        {
            using var client = new HttpClient();
            string url = "http://127.0.0.1:3001/" + path;
            if (form.Length == 0) return client.GetStringAsync(url).Result;
            var fields = new Dictionary<string, string>();
            for (int i = 0; i < form.Length; i += 2) fields[form[i]] = form[i + 1];
            return client.PostAsync(url, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
        }

        // A new server guest account (1000 gold) as the local player, at level.
        protected static int Guest(int level = 0)
        {
            var a = JsonDocument.Parse(Server("regist?type=imei")).RootElement;
            int uid = a.GetProperty("uid").GetInt32();
            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = uid, token = a.GetProperty("token").GetString(), level = level, coinsCount = 1000 });
            return uid;
        }

        protected void Frames(int count, float dt = 1 / 60f)
        {
            for (int i = 0; i < count; i++) EngineHost.RunFrame(dt);
        }

        protected void Seconds(float seconds) => Frames((int)Math.Ceiling(seconds * 60));

        /// <summary>Runs frames until done() holds, giving real time for HTTP answers.</summary>
        protected void Until(Func<bool> done, float timeoutSeconds = 10)
        {
            var end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                EngineHost.RunFrame(1 / 60f);
                Thread.Sleep(5);
            }
        }

        protected static string Text(string key) => SmartLocalization.LanguageManager.Instance.GetTextValue(key);

        // Clicks, then runs frames until the toast of key shows.
        protected void Expect(string key, Action click)
        {
            screen.mToastMessage.text = "";
            click();
            Assert.False(string.IsNullOrEmpty(Text(key)));
            Until(() => screen.mToastMessage.text == Text(key));
        }

        protected void StartServer() => server = GameServerHost.Start();

        protected void Language(string lang) => Environment.SetEnvironmentVariable("LANG", lang);

        public void Dispose()
        {
            server?.StopAsync().Wait();
            Environment.SetEnvironmentVariable("LANG", lang);
            if (Directory.Exists(home)) Directory.Delete(home, true);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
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
        Microsoft.AspNetCore.Builder.WebApplication server;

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
            var go = new GameObject(name);
            go.transform.SetParent((parent ?? root).transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        protected GameObject Child(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent((parent ?? root).transform, false);
            return go;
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

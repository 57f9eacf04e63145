// Stand-in for Unity's scene manager (UnityEngine.dll): see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneManager.Data data;
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
    }

    // Scenes are not read from files: a host fills a loaded scene in a sceneLoaded handler.
    public static class SceneManager
    {
        internal sealed class Data { public string name; public bool loaded = true; }

        sealed class Request { public string name; public Data unload; public LoadSceneMode mode; public AsyncOperation op; }

        static readonly List<Data> scenes = new List<Data> { new Data { name = "Default" } };
        static readonly List<Request> pending = new List<Request>();
        static Data active = scenes[0], loading;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static Data CreationScene => loading ?? active;

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var r = new Request { name = sceneName, mode = mode, op = new AsyncOperation() };
            pending.Add(r);
            return r.op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var s = scenes.Find(d => d.name == sceneName);
            if (s == null) return null;
            var r = new Request { unload = s, op = new AsyncOperation() };
            pending.Add(r);
            return r.op;
        }

        public static Scene GetSceneByName(string name) => new Scene { data = scenes.Find(d => d.name == name) };

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene.data;
            return true;
        }

        // Runs at the start of a frame: requested loads and unloads complete in order.
        internal static void Process()
        {
            var requests = pending.ToArray();
            pending.Clear();
            foreach (var r in requests)
            {
                if (r.unload != null) Unload(r.unload);
                else
                {
                    if (r.mode == LoadSceneMode.Single) foreach (var s in scenes.ToArray()) Unload(s);
                    var d = new Data { name = r.name };
                    scenes.Add(d);
                    if (r.mode == LoadSceneMode.Single || active == null) active = d;
                    loading = d;
                    try { sceneLoaded?.Invoke(new Scene { data = d }, r.mode); }
                    catch (Exception e) { Console.WriteLine(e); }
                    finally { loading = null; }
                }
                r.op.Finish();
            }
        }

        /// <summary>
        /// The last loaded scene can be unloaded here, which leaves no active scene, unlike Unity,
        /// which does not unload its last loaded scene.
        /// </summary>
        static void Unload(Data s)
        {
            if (!s.loaded) return;
            s.loaded = false;
            scenes.Remove(s);
            if (active == s) active = scenes.Count > 0 ? scenes[0] : null;
            foreach (var g in Engine.objects.ToArray())
                if (g.transform.parentT == null && g.sceneData == s) Object.DestroyImmediate(g);
        }
    }
}

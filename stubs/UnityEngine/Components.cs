// Stand-in for Unity's built-in components, sprites and textures (UnityEngine.dll): see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;

        // The camera of the first active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    // Nothing is heard: it only keeps whether it plays.
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        public float volume = 1;

        public bool isPlaying => playing && isActiveAndEnabled;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => name == state;
    }

    // Stands in for the scenes' animation controllers: parameters only, and the state is "Open"
    // while the Open bool is true, else "Closed"; no transition is ever in progress.
    public sealed class Animator : Behaviour
    {
        static readonly int OpenId = StringToHash("Open");
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        bool initialized;

        // FNV-1a: any fixed hash of the name will do.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out bool v) && v;
        public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
        public int GetInteger(string name) => ints.TryGetValue(StringToHash(name), out int v) ? v : 0;
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(GetBool(OpenId) ? "Open" : "Closed");

        public bool isInitialized => initialized;

        void OnEnable() { initialized = true; }
    }

    public sealed class Light : Behaviour { }

    // Nothing is simulated: a host places the live particles with SetParticles.
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public int maxParticles => system.maxParticles;
        }

        int maxParticles = 1000;
        Particle[] particles = new Particle[0];

        public MainModule main => new MainModule(this);
        public int particleCount => particles.Length;

        public int GetParticles(Particle[] array)
        {
            int n = Math.Min(array.Length, particles.Length);
            Array.Copy(particles, array, n);
            return n;
        }

        public void SetParticles(Particle[] array, int size)
        {
            particles = new Particle[Math.Min(size, maxParticles)];
            Array.Copy(array, particles, particles.Length);
        }
    }

    public class Collider : Component { }
    public sealed class BoxCollider : Collider { }
    public sealed class SphereCollider : Collider { }

    public sealed class Texture2D : Object
    {
        public int width { get; }

        public Texture2D(int width) { this.width = width; }
    }

    public sealed class Sprite : Object
    {
        // Named after its texture, so a host can tell which image is shown.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }
}

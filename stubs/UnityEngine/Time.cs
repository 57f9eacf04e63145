// Stand-in for Unity's Time (UnityEngine.dll): see README.md.
namespace UnityEngine
{
    // Game time advances only by the frames a host runs (EngineHost.RunFrame).
    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
    }
}

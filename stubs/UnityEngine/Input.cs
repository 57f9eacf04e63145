// Stand-in for Unity's Input and KeyCode (UnityEngine.dll): see README.md.
namespace UnityEngine
{
    // Keys are pressed by a host (EngineHost.PressKey) and are down during the next frame.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public enum KeyCode { Escape = 27 }
}

// Stand-in for the native sound engine plug-in (a device): opens nothing audible; see README.md.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SoundPlugin
{
    public static class PluginFactory
    {
        private static readonly Dictionary<Type, object> plugins = new Dictionary<Type, object>();

        public static T GetPlugin<T>() where T : new()
        {
            object plugin;
            if (!plugins.TryGetValue(typeof(T), out plugin))
            {
                plugin = new T();
                plugins[typeof(T)] = plugin;
            }
            return (T)plugin;
        }
    }

    public class SoundEnginePlugin
    {
        public static bool IsOpen { get; private set; }

        public void OpenSoundEngine()
        {
            IsOpen = true;
            Debug.Log("SoundEnginePlugin: sound engine open");
        }
    }
}

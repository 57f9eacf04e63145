// Stand-in for the native sound engine plug-in's player (a device): nothing is audible, the notes are kept for tests; see README.md.
using System.Collections.Generic;
using UnityEngine;

namespace SoundPlugin
{
    public interface LoadSoundCallBack
    {
        void loadUpdate(int maxProgress, int currentProgress);
        void loadFinish();
    }

    public class PlayedNote
    {
        public int key, velocity, program;

        public PlayedNote(int key, int velocity, int program)
        {
            this.key = key; this.velocity = velocity; this.program = program;
        }
    }

    public static class SoundFactory
    {
        public static SoundPlayer GetSoundPlayer(LoadSoundCallBack callback)
        {
            return new SoundPlayer(callback);
        }
    }

    public class SoundPlayer
    {
        // One sample per piano key, 21 to 108.
        public const int SampleCount = 88;

        // The device's state, for tests: the keys that sound now and every note asked for.
        public static readonly List<int> SoundingKeys = new List<int>();
        public static readonly List<PlayedNote> PlayedNotes = new List<PlayedNote>();

        // For tests: while set, loads start but do not finish (a slow device).
        public static bool HoldLoads;

        public bool _isSoundLoaded;
        public bool _needReload;

        private readonly LoadSoundCallBack factoryCallback;
        private readonly int programId;

        public SoundPlayer(LoadSoundCallBack callback)
        {
            factoryCallback = callback;
            programId = PlayerPrefs.GetInt("SoundInstrProgram", 0);
        }

        public int getProgramId()
        {
            return programId;
        }

        // Loads at once: the callback hears loadUpdate then loadFinish before this returns.
        public void loadSounds(LoadSoundCallBack callback)
        {
            if (!SoundEnginePlugin.IsOpen)
            {
                Debug.LogError("SoundPlayer: the sound engine is not open");
                return;
            }
            if (HoldLoads)
            {
                return;
            }
            _isSoundLoaded = true;
            LoadSoundCallBack listener = callback ?? factoryCallback;
            if (listener != null)
            {
                listener.loadUpdate(SampleCount, SampleCount);
                listener.loadFinish();
            }
        }

        public void releaseSounds()
        {
            stopAllSoundImmediately();
            _isSoundLoaded = false;
        }

        public void playNote4Auto(int key, int velocity)
        {
            if (!_isSoundLoaded)
            {
                return;
            }
            PlayedNotes.Add(new PlayedNote(key, velocity, programId));
            if (!SoundingKeys.Contains(key))
            {
                SoundingKeys.Add(key);
            }
        }

        public void stopNote4Auto(int key)
        {
            SoundingKeys.Remove(key);
        }

        public void stopAllSoundImmediately()
        {
            SoundingKeys.Clear();
        }
    }
}

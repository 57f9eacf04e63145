using System;
using System.IO;
using UnityEngine;

namespace UnityMidi {
    /// <summary>
    /// A file the player reads: a path under the streaming assets, or a full path on external storage.
    /// </summary>
    [Serializable]
    public class StreamingAssetResouce {
        public string streamingAssetPath;
        public bool isFromExternalStorage;

        public byte[] ReadAllBytes () {
            if (isFromExternalStorage) {
                return File.ReadAllBytes (streamingAssetPath);
            }
            string path = Path.Combine (Application.streamingAssetsPath, streamingAssetPath);
            // On Android the streaming assets sit inside the package and are fetched with WWW.
            if (Application.platform == RuntimePlatform.Android) {
                WWW www = new WWW (path);
                while (!www.isDone) { }
                return www.bytes;
            }
            return File.ReadAllBytes (path);
        }
    }
}

// Stand-in for Unity's WWW and WWWForm (UnityEngine.dll): see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Reads a local path or file:// URL, done before the constructor returns; a missing file gives
    // no bytes.
    public class WWW
    {
        public bool isDone { get; }
        public byte[] bytes { get; }

        public WWW(string url)
        {
            // An http or https URL is taken as a file path here, so it never loads, unlike Unity's
            // WWW, which downloads it.
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else
            {
                bytes = new byte[0];
                Debug.LogError("WWW: cannot read " + url);
            }
            isDone = true;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        // application/x-www-form-urlencoded
        internal byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}

// Stand-in for Unity's Resources (UnityEngine.dll): see README.md.
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // Loads Resources/<path>.<any extension> next to the game assembly as a Sprite or a
        // Texture2D named after the file; null when there is no such file.
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(dir, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != name || file.EndsWith(".meta")) continue;
                if (typeof(T) == typeof(Sprite)) return new Sprite { name = name } as T;
                if (typeof(T) == typeof(Texture2D)) return LoadTexture(file, name) as T;
            }
            return null;
        }

        // Reads the size from a PNG header; other images get size 0.
        static Texture2D LoadTexture(string file, string name)
        {
            byte[] head = new byte[24];
            int n;
            using (FileStream s = File.OpenRead(file)) n = s.Read(head, 0, head.Length);
            bool png = n == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G';
            int Int(int at) => head[at] << 24 | head[at + 1] << 16 | head[at + 2] << 8 | head[at + 3];
            return new Texture2D(png ? Int(16) : 0) { name = name };
        }
    }
}

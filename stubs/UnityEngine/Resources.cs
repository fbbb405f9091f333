// Stand-in for UnityEngine.Resources and TextAsset: assets are read from the game's Resources folder
// (002_CALTAVIA/Resources), found from the working or output directory, or set by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public byte[] bytes { get { return data; } }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
    }

    public static class Resources
    {
        private static string root;

        public static string Root
        {
            get
            {
                if (root == null) root = FindRoot();
                return root;
            }
            set { root = value; }
        }

        private static string FindRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "002_CALTAVIA", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        private static IEnumerable<string> Files(string path)
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal);
        }

        private static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
        }

        private static TextAsset ReadText(string file)
        {
            return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
        }

        public static T Load<T>(string path) where T : Object
        {
            var file = FindFile(path);
            if (file == null) return null;
            if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object)) return ReadText(file) as T;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset)) return Files(path).Select(f => (T)(Object)ReadText(f)).ToArray();
            return new T[0];
        }
    }
}

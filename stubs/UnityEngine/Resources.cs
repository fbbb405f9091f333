// Stand-in for UnityEngine.Resources and TextAsset: assets are read from the game's Resources folder
// (002_CALTAVIA/Resources), found upward from the working or output directory, or set by the host
// (Resources.Root). A path names a file with or without its extension ("Meta/Vip/VipDb" finds
// "Meta/Vip/VipDb.json"); LoadAll reads a folder and its subfolders in name order.
//
// What a file becomes:
//   TextAsset         any file (its bytes).
//   Texture2D/Sprite  a .png or .jpg file.
//   ScriptableObject  a JSON object of its fields, read with Newtonsoft.Json into the type asked for,
//                     e.g. {"Items": [...]}. An optional "$type": "ClassName" names the class (it must
//                     derive from the type asked for); untyped loads (Load(path), LoadAsync(path)) need it.
//                     Awake/OnEnable run after the fields are read; the asset's name is the file name.
//   GameObject        a prefab: {"$type": "GameObject", "name": "X", "active": true,
//                     "components": ["UILabel", {"type": "UIButton", "fields": {"isEnabled": true}}],
//                     "children": [ {"name": "Child", "components": [...], "children": [...]} ]}.
//                     Components are named by class name (or full name) and get the listed fields;
//                     Load<SomeComponent> returns that component of the prefab's root. A field
//                     holding an engine object names it by its path from the prefab's root ("" the
//                     root, "A/B" a descendant, "A/B#Type" its component of that type), e.g. a
//                     button's "onClick": [{"mTarget": "Panel#UIView", "mMethodName": "Hide"}];
//                     private [SerializeField] fields are read too. Fields are set once the whole
//                     prefab exists.
// Prefabs are assets: they never run Awake/Start and are not found by Find; Instantiate makes live copies.
// A loaded asset is kept, so each load of a path returns the same object (as in Unity).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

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
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        public static string Root
        {
            get
            {
                if (root == null) root = FindRoot();
                return root;
            }
            set { root = value; cache.Clear(); }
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
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal);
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

        /// <summary>
        /// Unlike Unity, where a Resources path must leave out the file extension, this stub also
        /// matches a path that includes it, since FindFile compares the whole file name as well as
        /// the name without extension.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            var file = FindFile(path);
            return file == null ? null : Read(file, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type type)
        {
            return Files(path).Select(f => Read(f, type)).Where(o => o != null).ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        /// <summary>
        /// The asset is read synchronously during this call, unlike Unity, where LoadAsync loads in
        /// the background; only the request's completion goes through Queue.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { loaded = Load(path, type) };
            request.Queue();
            return request;
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which frees the asset; the object also stays in the
        /// cache, so a later load of the path returns it again.
        /// </summary>
        public static void UnloadAsset(Object asset) { }

        internal static void ClearCache() { cache.Clear(); }

        private static Object Read(string file, Type type)
        {
            string key = file + "|" + type.FullName;
            if (cache.TryGetValue(key, out var cached) && cached != null) return cached;
            Object asset = null;
            try { asset = Create(file, type); }
            catch (Exception e) { Debug.LogError("Resources: cannot read " + file + " as " + type.Name + ": " + e.Message); }
            if (asset != null) cache[key] = asset;
            return asset;
        }

        private static Object Create(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            // Any file, whatever its extension, becomes a TextAsset when one is asked for; Unity
            // imports only text-like extensions as TextAsset, so there a .png loaded this way
            // gives null.
            if (type == typeof(TextAsset)) return new TextAsset(name, File.ReadAllBytes(file));
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
            {
                if (ext != ".png" && ext != ".jpg" && ext != ".jpeg") return null;
                var texture = new Texture2D(2, 2) { name = name };
                texture.LoadImage(File.ReadAllBytes(file));
                if (type == typeof(Sprite)) return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                return type.IsInstanceOfType(texture) ? texture : null;
            }
            JObject json = null;
            if (ext == ".json")
            {
                try { json = JObject.Parse(File.ReadAllText(file)); }
                catch (JsonException) { json = null; }
            }
            if (json == null) return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(name, File.ReadAllBytes(file)) : null;
            var hint = (string)json["$type"];
            json.Remove("$type");
            var target = hint == null ? null : hint == "GameObject" ? typeof(GameObject) : FindType(hint);
            if (target == null && hint == null && type != typeof(Object)) target = typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type;
            if (target == null) return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(name, File.ReadAllBytes(file)) : null;
            if (target == typeof(GameObject))
            {
                EngineLoop.CreatingAssets++;
                GameObject prefab;
                var fieldsLater = new List<Action<JsonSerializer>>();
                try
                {
                    prefab = Prefab(json, name, fieldsLater);
                    var reader = JsonSerializer.Create(new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace, ContractResolver = new SerializedFields(), Converters = { new PrefabReference(prefab) } });
                    fieldsLater.ForEach(set => set(reader));
                }
                finally { EngineLoop.CreatingAssets--; }
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
                return type.IsAssignableFrom(typeof(GameObject)) ? prefab : null;
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(target) || !type.IsAssignableFrom(target)) return null;
            var so = (ScriptableObject)Activator.CreateInstance(target, true);
            so.name = name;
            using (var reader = json.CreateReader()) JsonSerializer.Create(settings).Populate(reader, so);
            ScriptableObject.Wake(so);
            return so;
        }

        private static GameObject Prefab(JObject json, string defaultName, List<Action<JsonSerializer>> fieldsLater)
        {
            var go = new GameObject((string)json["name"] ?? defaultName);
            if (json["active"] != null) go.activeSelfValue = (bool)json["active"];
            if (json["tag"] != null) go.tag = (string)json["tag"];
            foreach (var child in json["children"] ?? new JArray())
                Prefab((JObject)child, "GameObject", fieldsLater).transform.SetParentInternal(go.transform, false);
            foreach (var entry in json["components"] ?? new JArray())
            {
                var typeName = entry.Type == JTokenType.String ? (string)entry : (string)entry["type"];
                var type = FindType(typeName);
                if (type == null) { Debug.LogError("Resources: unknown component " + typeName + " in prefab " + go.name); continue; }
                var c = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
                var fields = entry.Type == JTokenType.Object ? entry["fields"] as JObject : null;
                if (c != null && fields != null)
                    fieldsLater.Add(serializer => { using (var reader = fields.CreateReader()) serializer.Populate(reader, c); });
            }
            return go;
        }

        private sealed class SerializedFields : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = base.GetSerializableMembers(objectType);
                for (var t = objectType; t != null; t = t.BaseType)
                    members.AddRange(t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
                        .Where(f => f.IsDefined(typeof(SerializeField), true)));
                return members;
            }

            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (member.IsDefined(typeof(SerializeField), true)) property.Writable = true;
                return property;
            }
        }

        private sealed class PrefabReference : JsonConverter
        {
            private readonly GameObject root;

            public PrefabReference(GameObject root) { this.root = root; }

            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override bool CanWrite { get { return false; } }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType != JsonToken.String) return null;
                var parts = ((string)reader.Value).Split('#');
                var target = parts[0].Length == 0 ? root.transform : root.transform.Find(parts[0]);
                if (target == null) { Debug.LogError("Resources: no object " + parts[0] + " in prefab " + root.name); return null; }
                var type = parts.Length > 1 ? FindType(parts[1]) : objectType;
                return type == typeof(GameObject) || type == typeof(Object) ? target.gameObject : (object)target.GetComponent(type);
            }
        }

        internal static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var found)) return found;
                var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); }
                    catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                }).Where(t => typeof(Object).IsAssignableFrom(t)).ToArray();
                found = all.FirstOrDefault(t => t.FullName == name) ?? all.FirstOrDefault(t => t.Name == name);
                types[name] = found;
                return found;
            }
        }
    }
}

// Stand-in for Unity's Resources folder and its assets: prefabs (a JSON description of the object
// tree, see README), text assets, and art. Art that the project lacks is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object asset = LoadFile(path);
            if (type == typeof(Sprite) && asset is Texture2D tex)
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            if (asset != null && type.IsInstanceOfType(asset)) return asset;
            // A missing texture, sprite or audio clip gives a blank placeholder named after the
            // path (a 1x1 texture or an empty clip), unlike Unity, which returns null for any
            // asset it can't find.
            if (asset == null && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite) || type == typeof(AudioClip)))
                return Placeholder(path, type);
            return null;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            Engine.RunLater(() => request.Complete(Load(path, type)));
            return request;
        }


        static Object LoadFile(string path)
        {
            if (cache.TryGetValue(path, out var cached)) return cached;
            string baseName = Path.Combine(Root, path.Replace('\\', '/'));
            Object asset = null;
            // Only .prefab, .json and .png files are looked up, in that order; Unity also loads
            // other formats, such as .txt or .bytes text assets and .jpg textures.
            if (File.Exists(baseName + ".prefab")) asset = PrefabLoader.Load(File.ReadAllText(baseName + ".prefab"), path);
            else if (File.Exists(baseName + ".json")) asset = new TextAsset(File.ReadAllText(baseName + ".json")) { m_Name = Path.GetFileName(path) };
            else if (File.Exists(baseName + ".png")) asset = Texture2D.FromPng(File.ReadAllBytes(baseName + ".png"), Path.GetFileName(path));
            if (asset != null) cache[path] = asset;
            return asset;
        }

        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(AudioClip)) return new AudioClip { m_Name = name };
            var tex = new Texture2D(1, 1) { m_Name = name };
            if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            return tex;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal void Finish() { isDone = true; completed?.Invoke(this); }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; private set; }
        internal void Complete(Object a) { asset = a; Finish(); }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    public class Texture : Object
    {
        internal int m_Width = 1, m_Height = 1;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

        internal static Texture2D FromPng(byte[] png, string name)
        {
            int w = 1, h = 1;
            // Only the size is read from the PNG header and no pixels are decoded; a file shorter
            // than 24 bytes gives a 1x1 texture.
            if (png.Length >= 24)
            {
                w = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
                h = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
            }
            return new Texture2D(w, h) { m_Name = name };
        }

        /// <summary>
        /// Always a blank transparent image of the texture's size; Unity encodes the texture's
        /// actual pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return PngWriter.Blank(m_Width, m_Height); }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, m_Name = texture != null ? texture.name : "" };
        }
    }

    public sealed class AudioClip : Object { }
}

namespace UnityEngine.StandIn
{
    /// <summary>Writes a blank (transparent) PNG of the given size.</summary>
    internal static class PngWriter
    {
        internal static byte[] Blank(int w, int h)
        {
            w = Math.Max(1, w); h = Math.Max(1, h);
            var raw = new MemoryStream();
            for (int y = 0; y < h; y++) { raw.WriteByte(0); raw.Write(new byte[w * 4], 0, w * 4); }
            byte[] data;
            using (var z = new MemoryStream())
            {
                using (var zl = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zl);
                data = z.ToArray();
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", data); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; BE(len, 0, data.Length); s.Write(len, 0, 4);
            var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(td, 0, td.Length);
            uint crc = 0xffffffff;
            foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1; }
            var c = new byte[4]; BE(c, 0, (int)~crc); s.Write(c, 0, 4);
        }
    }

    /// <summary>
    /// Builds a prefab asset from its JSON description: {"n": name, "a": active, "ui": true for a
    /// RectTransform, "tag", "layer", "p"/"r"/"s": local position, Euler rotation and scale, "c":
    /// components ({"$": type, field or property: value}), "ch": children}. A value for an object
    /// reference is the path of an object in the prefab ("" is its root, "./x" is below the component's
    /// own object) or "res:path" for another
    /// asset; a UnityEvent is a list of "[path:]Method[(argument)]" persistent calls.
    /// </summary>
    internal static class PrefabLoader
    {
        static Dictionary<string, Type> types;

        internal static GameObject Load(string json, string assetPath)
        {
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                var root = Build(doc.RootElement, null, pending, assetPath);
                foreach (var p in pending) Apply(p.Key, p.Value, root.transform);
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending, string assetPath)
        {
            string name = e.TryGetProperty("n", out var n) ? n.GetString() : Path.GetFileName(assetPath);
            bool ui = e.TryGetProperty("ui", out var u) ? u.GetBoolean() : parent != null && parent is RectTransform;
            var go = new GameObject(name, ui, true);
            if (e.TryGetProperty("a", out var a)) go.m_ActiveSelf = a.GetBoolean();
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out var layer)) go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            var t = go.transform;
            if (e.TryGetProperty("p", out var p)) t.m_LocalPosition = (Vector3)JsonValue.Read(p, typeof(Vector3), null);
            if (e.TryGetProperty("r", out var r)) t.m_LocalRotation = Quaternion.Euler((Vector3)JsonValue.Read(r, typeof(Vector3), null));
            if (e.TryGetProperty("s", out var s))
                t.m_LocalScale = s.ValueKind == JsonValueKind.Number ? Vector3.one * (float)s.GetDouble() : (Vector3)JsonValue.Read(s, typeof(Vector3), null);
            if (parent != null) { t.m_Parent = parent; parent.children.Add(t); }
            if (e.TryGetProperty("c", out var comps))
            {
                foreach (var c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("$").GetString();
                    Type type = FindType(typeName);
                    if (type == null) { Debug.LogError("Prefab " + assetPath + ": unknown component " + typeName); continue; }
                    Component comp = type == typeof(RectTransform) || type == typeof(Transform) ? t : go.GetComponent(type);
                    if (comp == null || !(comp is Transform)) comp = go.AddComponent(type);
                    pending.Add(new KeyValuePair<Component, JsonElement>(comp, c.Clone()));
                }
            }
            if (e.TryGetProperty("ch", out var ch))
                foreach (var child in ch.EnumerateArray()) Build(child, t, pending, assetPath);
            return go;
        }

        static void Apply(Component comp, JsonElement c, Transform root)
        {
            Type type = comp.GetType();
            var fields = Cloner.SerializedFields(type, true).ToDictionary(f => f.Name);
            foreach (var prop in c.EnumerateObject())
            {
                if (prop.Name == "$") continue;
                JsonValue.Resolver resolver = (v, ft) => Resolve(v, ft, comp, root);
                try
                {
                    if (fields.TryGetValue(prop.Name, out var f))
                    {
                        f.SetValue(comp, JsonValue.Read(prop.Value, f.FieldType, resolver, f.GetValue(comp)));
                        continue;
                    }
                    var pi = type.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (pi != null && pi.CanWrite) pi.SetValue(comp, JsonValue.Read(prop.Value, pi.PropertyType, resolver, pi.CanRead ? pi.GetValue(comp) : null));
                    else Debug.LogError("Prefab: " + type.Name + " has no field " + prop.Name);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Prefab: " + type.Name + "." + prop.Name + ": " + ex.Message);
                }
            }
        }

        static object Resolve(JsonElement v, Type fieldType, Component owner, Transform root)
        {
            if (typeof(UnityEventBase).IsAssignableFrom(fieldType))
            {
                var ev = (UnityEventBase)Activator.CreateInstance(fieldType);
                foreach (var call in v.EnumerateArray()) ev.AddPersistent(ParseCall(call.GetString(), owner, root));
                return ev;
            }
            if (v.ValueKind != JsonValueKind.String) return null;
            string path = v.GetString();
            if (path.StartsWith("res:")) return Resources.Load(path.Substring(4), fieldType);
            Transform t = path.StartsWith("./") ? owner.transform.Find(path.Substring(2)) : path.Length == 0 ? root : root.Find(path);
            if (t == null) { Debug.LogError("Prefab " + root.name + ": no object at " + path); return null; }
            if (fieldType == typeof(GameObject) || fieldType == typeof(Object)) return t.m_GameObject;
            return t.m_GameObject.GetComponent(fieldType);
        }

        static PersistentCall ParseCall(string text, Component owner, Transform root)
        {
            var call = new PersistentCall();
            string target = null;
            int colon = text.IndexOf(':');
            if (colon >= 0) { target = text.Substring(0, colon); text = text.Substring(colon + 1); }
            int open = text.IndexOf('(');
            if (open >= 0)
            {
                call.argument = text.Substring(open + 1, text.LastIndexOf(')') - open - 1).Trim();
                call.hasArgument = true;
                text = text.Substring(0, open);
            }
            call.methodName = text.Trim();
            if (target != null)
            {
                Transform t = target.Length == 0 ? root : root.Find(target);
                call.target = t == null ? null : t.m_GameObject.components.FirstOrDefault(x => PersistentCall.Has(x, call.methodName));
            }
            else
            {
                for (Transform t = owner.transform; t != null && call.target == null; t = t.m_Parent)
                    call.target = t.m_GameObject.components.FirstOrDefault(x => !(x is UnityEngine.UI.Selectable) && PersistentCall.Has(x, call.methodName));
            }
            if (call.target == null) Debug.LogError("Prefab " + root.name + ": no target for " + call.methodName);
            return call;
        }

        internal static Type FindType(string name, bool retry = false)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                var asms = AppDomain.CurrentDomain.GetAssemblies().ToList();
                var entry = Assembly.GetEntryAssembly();
                if (entry != null)
                    foreach (var r in entry.GetReferencedAssemblies())
                        try { if (!asms.Any(x => x.FullName == r.FullName)) asms.Add(Assembly.Load(r)); } catch { }
                foreach (var asm in asms.OrderBy(x => x == typeof(Object).Assembly ? 0 : 1))
                {
                    Type[] all;
                    try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types.Where(x => x != null).ToArray(); }
                    foreach (var ty in all)
                    {
                        if (!typeof(Component).IsAssignableFrom(ty)) continue;
                        types[ty.FullName] = ty;
                        types[ty.Name] = ty;
                    }
                }
            }
            if (!types.TryGetValue(name, out var found) && !retry) { types = null; return FindType(name, true); }
            return found;
        }
    }
}

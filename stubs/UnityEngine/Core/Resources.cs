// Stand-in for the Unity engine (UnityEngine.Resources and serialised fields): assets from the resources folder, a
// TextAsset from a text file, other objects from JSON filling their serialised fields as JsonUtility does; and the
// state scene loading leaves serialised fields in (no null strings, arrays, lists or [Serializable] objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".csv", ".json", ".bytes", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (loaded.TryGetValue((path, systemTypeInstance), out var cached) && cached) return cached;
            // Assets are read as loose files under EngineHost.ResourcesPath, whereas Unity loads
            // them from Resources folders packed into the build. Only files with a text extension,
            // for TextAsset, or a .json file, for non-Component object types, are found here.
            string file = Path.Combine(EngineHost.ResourcesPath, path.Replace('/', Path.DirectorySeparatorChar));
            Object asset = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                var found = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (found != null) asset = new TextAsset(File.ReadAllText(found));
            }
            else if (File.Exists(file + ".json") && !systemTypeInstance.IsAbstract && !typeof(Component).IsAssignableFrom(systemTypeInstance)
                     && typeof(Object).IsAssignableFrom(systemTypeInstance))
            {
                try { asset = FromJson(File.ReadAllText(file + ".json"), systemTypeInstance); }
                catch (Exception e) { Messages.LogException(e, null); }
            }
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            loaded[(path, systemTypeInstance)] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The asset is loaded at once, inside this call, whereas Unity's LoadAsync loads in the
        /// background and finishes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Load(path, type));

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in loaded.Where(e => ReferenceEquals(e.Value, assetToUnload)).Select(e => e.Key).ToList()) loaded.Remove(key);
        }

        internal static void Clear() => loaded.Clear();

        static Object FromJson(string json, Type type)
        {
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                bool isScriptable = typeof(ScriptableObject).IsAssignableFrom(type);
                var obj = isScriptable ? ScriptableObject.Create(type) : (Object)Activator.CreateInstance(type, true);
                if (obj == null) return null;
                if (doc.RootElement.ValueKind == JsonValueKind.Object) Serialized.FillFromJson(obj, doc.RootElement);
                Serialized.Fill(obj, 0);
                if (isScriptable) ScriptableObject.Awaken((ScriptableObject)obj);
                return obj;
            }
        }
    }

    internal static class Serialized
    {
        static readonly Dictionary<(Type, bool), FieldInfo[]> fields = new Dictionary<(Type, bool), FieldInfo[]>();

        // Public or [SerializeField] instance fields, not readonly, not [NonSerialized], declared anywhere in the hierarchy.
        // Without engine fields, those the engine stand-in declares itself are left out.
        internal static FieldInfo[] Fields(Type type, bool withEngine)
        {
            if (fields.TryGetValue((type, withEngine), out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (!withEngine && (t.Namespace ?? "").StartsWith("UnityEngine")) continue;
                    list.Add(f);
                }
            return fields[(type, withEngine)] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // A class or struct of the project that Unity serialises inline.
        static bool IsInline(Type t) =>
            t.IsSerializable && !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface && t != typeof(string)
            && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System")
            && (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);

        internal static void Fill(object obj, int depth)
        {
            foreach (var f in Fields(obj.GetType(), false))
            {
                var type = f.FieldType;
                var value = f.GetValue(obj);
                if (type == typeof(string)) { if (value == null) f.SetValue(obj, ""); }
                else if (type.IsArray) { if (value == null && type.GetArrayRank() == 1) f.SetValue(obj, Array.CreateInstance(type.GetElementType(), 0)); }
                else if (IsList(type)) { if (value == null) f.SetValue(obj, Activator.CreateInstance(type)); }
                else if (depth < 7 && IsInline(type))
                {
                    // Nested inline objects are created only while depth is below 7, so at most
                    // seven levels are built and a null field deeper than that stays null, whereas
                    // Unity's serialiser allows ten levels.
                    if (value == null) value = Activator.CreateInstance(type, true);
                    Fill(value, depth + 1);
                    f.SetValue(obj, value);
                }
            }
        }

        internal static void FillFromJson(object obj, JsonElement json)
        {
            foreach (var f in Fields(obj.GetType(), true))
            {
                if (!json.TryGetProperty(f.Name, out var value))
                {
                    var former = f.GetCustomAttributes().FirstOrDefault(a => a.GetType().Name == "FormerlySerializedAsAttribute");
                    var oldName = former?.GetType().GetProperty("oldName")?.GetValue(former) as string;
                    if (oldName == null || !json.TryGetProperty(oldName, out value)) continue;
                }
                if (value.ValueKind == JsonValueKind.Null) continue;
                f.SetValue(obj, Convert(value, f.FieldType, f.GetValue(obj)));
            }
        }

        static object Convert(JsonElement e, Type t, object current)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : Enum.Parse(t, e.GetString(), true);
            if (t.IsPrimitive || t == typeof(decimal))
            {
                object n = e.ValueKind == JsonValueKind.String ? e.GetString()
                    : (t == typeof(float) || t == typeof(double) ? (object)e.GetDouble() : e.GetDecimal());
                return System.Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t)) return null;
            if (t.IsArray || IsList(t))
            {
                var elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => x.ValueKind == JsonValueKind.Null ? null : Convert(x, elem, null)).ToList() : new List<object>();
                IList result = t.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i] ?? (elem.IsValueType ? Activator.CreateInstance(elem) : null);
                    if (t.IsArray) result[i] = item; else result.Add(item);
                }
                return result;
            }
            if (e.ValueKind != JsonValueKind.Object) return current;
            var obj = current ?? Activator.CreateInstance(t, true);
            FillFromJson(obj, e);
            return obj;
        }
    }
}

// Stand-in for Unity's UnityEngine.Resources, TextAsset and JsonUtility (files under Resources/ beside the build; Unity's serialization rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityStub;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        internal byte[] data;

        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        /// <summary>
        /// Assets are read from plain files in a Resources folder beside the program, where Unity
        /// reads them from the player's packed build data.
        /// </summary>
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Clear() => cache.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out Object cached) && cached != null)
                return cached;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir))
                return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f => Fits(f, type));
            Object asset = file == null ? null : Make(file, type);
            if (asset != null)
                cache[(path, type)] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
                return new T[0];
            List<T> found = new List<T>();
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => Path.GetRelativePath(dir, f), StringComparer.Ordinal))
            {
                if (!Fits(file, typeof(T)))
                    continue;
                string key = Path.ChangeExtension(Path.GetRelativePath(Root, file), null).Replace('\\', '/');
                found.Add(Load<T>(key));
            }
            return found.ToArray();
        }

        static bool Fits(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool text = ext == ".json" || ext == ".txt", image = ext == ".png" || ext == ".jpg";
            if (type == typeof(Object))
                return text || image || ext == ".wav";
            if (type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type))
                return ext == ".json" || (ext == ".txt" && type == typeof(TextAsset));
            if (type == typeof(AudioClip))
                return ext == ".wav";
            return image && (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(GameObject));
        }

        static Object Make(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            byte[] data = File.ReadAllBytes(file);
            Object asset;
            if (type == typeof(GameObject))
            {
                // An image asked for as a GameObject yields a new prefab holding a SpriteRenderer
                // with that image, whereas in Unity an image file is never a GameObject and Load
                // returns null.
                GameObject go = Engine.NewPrefab(name);
                go.AddComponent<SpriteRenderer>().sprite = (Sprite)Make(file, typeof(Sprite));
                return go;
            }
            if (type == typeof(Sprite))
                asset = new Sprite { texture = (Texture2D)Make(file, typeof(Texture2D)) };
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // ScriptableObjects are read from .json files here, whereas Unity stores and loads
                // them as .asset files, not JSON.
                asset = (Object)Activator.CreateInstance(type, true);
                JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(data).TrimStart('\uFEFF'), asset);
                Serial.FillNulls(asset);
            }
            else if (ext == ".wav")
                asset = new AudioClip();
            else if (ext == ".png" || ext == ".jpg")
            {
                (int w, int h) = Texture2D.ImageSize(data);
                // Only the image size is kept here; no pixels are decoded as Unity would.
                asset = new Texture2D(w, h);
            }
            else
                asset = new TextAsset { data = data };
            asset.name = name;
            return asset;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            Type type = typeof(T);
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json))
                return default;
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true });
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
                throw new ArgumentException("JSON parse error: Invalid value.");
            Fill(doc.RootElement, objectToOverwrite);
        }

        static void Fill(JsonElement e, object obj)
        {
            foreach (FieldInfo f in Serial.Fields(obj.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v) && Read(v, f.FieldType, out object value))
                    f.SetValue(obj, value);
            }
        }

        static bool Read(JsonElement e, Type t, out object value)
        {
            value = null;
            Type item = Serial.ElementType(t);
            switch (e.ValueKind)
            {
                case JsonValueKind.String when t == typeof(string):
                    value = e.GetString();
                    return true;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (t != typeof(bool))
                        return false;
                    value = e.GetBoolean();
                    return true;
                case JsonValueKind.Number when t.IsEnum:
                    value = Enum.ToObject(t, e.GetInt64());
                    return true;
                case JsonValueKind.Number when t.IsPrimitive:
                    value = Convert.ChangeType(t == typeof(float) || t == typeof(double) ? e.GetDouble() : e.TryGetInt64(out long n) ? n : Math.Round(e.GetDouble()), t);
                    return true;
                case JsonValueKind.Array when item != null:
                    IList list = new List<object>();
                    foreach (JsonElement x in e.EnumerateArray())
                        list.Add(Read(x, item, out object v) ? v : Default(item));
                    if (t.IsArray)
                    {
                        Array a = Array.CreateInstance(item, list.Count);
                        list.CopyTo(a, 0);
                        value = a;
                    }
                    else
                    {
                        IList l = (IList)Activator.CreateInstance(t);
                        foreach (object x in list)
                            l.Add(x);
                        value = l;
                    }
                    return true;
                case JsonValueKind.Object when Serial.IsSerializable(t) && item == null && !Serial.IsPlain(t) && !typeof(Object).IsAssignableFrom(t) && !typeof(Events.UnityEventBase).IsAssignableFrom(t):
                    value = Activator.CreateInstance(t, true);
                    Fill(e, value);
                    return true;
            }
            return false;
        }

        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : t == typeof(string) ? "" : null;
    }
}

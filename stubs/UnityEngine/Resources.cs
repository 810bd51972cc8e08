// Stand-in for the Unity engine (not Unity's code): Resources read from the output's Resources folder, and PlayerPrefs
// kept in a JSON file beside the saves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Text assets are Resources/path.txt; a sprite is blank, one per image file; a prefab is a blank GameObject
    /// for each Resources/path.prefab. Missing assets give null.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] images = { ".png", ".jpg" };
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        private static string Root(string path) { return Path.Combine(AppContext.BaseDirectory, "Resources", path); }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            // Looks only for a prefab, while Unity's non-generic Load returns the asset at the
            // path whatever its type.
            return Load(path, typeof(GameObject));
        }

        private static Object Load(string path, Type type)
        {
            var file = Root(path);
            if (type == typeof(TextAsset)) return File.Exists(file + ".txt") ? new TextAsset(File.ReadAllText(file + ".txt")) : null;
            if (type == typeof(Sprite)) return images.Any(e => File.Exists(file + e)) ? new Sprite { name = Path.GetFileName(path) } : null;
            if (!File.Exists(file + ".prefab")) return null;
            GameObject prefab;
            if (!prefabs.TryGetValue(path, out prefab)) prefabs[path] = prefab = new GameObject(Path.GetFileName(path), false);
            return prefab;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Root(path);
            if (!Directory.Exists(dir)) return new T[0];
            // Only .png and .jpg files are listed, so LoadAll of text assets or prefabs gives an
            // empty array here even when their files exist, unlike Unity, which returns every
            // asset of type T in the folder.
            return Directory.GetFiles(dir).Where(f => images.Contains(Path.GetExtension(f)))
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(o => o != null).ToArray();
        }
    }

    /// <summary>Strings and ints by key, written to persistentDataPath/PlayerPrefs.json on every change.</summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, string> strings = new Dictionary<string, string>();
            public Dictionary<string, int> ints = new Dictionary<string, int>();
        }

        private static Store store;
        private static string loadedFrom;

        private static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Store Data
        {
            get
            {
                if (store == null || loadedFrom != File_)
                {
                    loadedFrom = File_;
                    store = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(loadedFrom)) : new Store();
                }
                return store;
            }
        }

        private static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(File_, JsonConvert.SerializeObject(Data));
        }

        public static string GetString(string key)
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Data.strings[key] = value ?? string.Empty;
            Save();
        }

        public static int GetInt(string key)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : 0;
        }

        public static void SetInt(string key, int value)
        {
            Data.ints[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Data.strings.Remove(key);
            Data.ints.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }
}

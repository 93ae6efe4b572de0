// Stand-in for UnityEngine.PlayerPrefs: typed keys kept in the file Engine.prefsPath (a JSON
// object), read on first use after Engine.Reset and written by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    string path = Engine.prefsPath;
                    if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    {
                        JsonObject root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
                        foreach (KeyValuePair<string, JsonNode> pair in root)
                        {
                            JsonObject v = (JsonObject)pair.Value;
                            string t = (string)v["t"];
                            if (t == "i")
                            {
                                values[pair.Key] = (int)v["v"];
                            }
                            else if (t == "f")
                            {
                                values[pair.Key] = (float)v["v"];
                            }
                            else
                            {
                                values[pair.Key] = (string)v["v"];
                            }
                        }
                    }
                }
                return values;
            }
        }

        internal static void Unload()
        {
            values = null;
        }

        public static void Save()
        {
            // Values reach the file only through this method in this stub; Unity also writes its
            // preferences to disk by itself when the application quits.
            string path = Engine.prefsPath;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            JsonObject root = new JsonObject();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                JsonObject v = new JsonObject();
                if (pair.Value is int)
                {
                    v["t"] = "i";
                    v["v"] = (int)pair.Value;
                }
                else if (pair.Value is float)
                {
                    v["t"] = "f";
                    v["v"] = (float)pair.Value;
                }
                else
                {
                    v["t"] = "s";
                    v["v"] = (string)pair.Value;
                }
                root[pair.Key] = v;
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static int GetInt(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : 0;
        }

        public static float GetFloat(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f;
        }

        public static string GetString(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : "";
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }
    }
}

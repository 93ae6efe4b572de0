// Stand-in for UnityEngine.Resources: a GameObject comes from the prefab builder a view
// registered for the path (built once, as an asset); otherwise a TextAsset from the file
// Resources/<path> beside the program (.json, .txt, .bytes, .xml or no extension).
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] extensions = { ".json", ".txt", ".bytes", ".xml", "" };

        public static Object Load(string path)
        {
            GameObject prefab = Engine.LoadPrefab(path);
            if (prefab != null)
            {
                return prefab;
            }
            return LoadText(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                return LoadText(path) as T;
            }
            return Load(path) as T;
        }

        static TextAsset LoadText(string path)
        {
            string basePath = Path.Combine(System.AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in extensions)
            {
                if (File.Exists(basePath + ext))
                {
                    TextAsset asset = new TextAsset(File.ReadAllText(basePath + ext));
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
            }
            return null;
        }
    }
}

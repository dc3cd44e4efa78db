// Stand-in for UnityEngine.AssetBundle: a bundle is a FOLDER whose files are its assets (a downloaded bundle: a zip of it).
//   <root>/<bundle name>/<asset file>      e.g. AssetBundles/PC/Release/ui.prefab.bundle/LoginPanel.prefab
// LoadAsset(name) finds the file by its name (case-insensitive; with or without extension; a path keeps its file name).
// By the requested type: GameObject <- a `.prefab` text view (see ViewLoader.cs); TextAsset <- the file's bytes;
// AssetBundleManifest <- a text file listing the bundles, ONE BUNDLE NAME PER LINE (blank lines and lines starting
// with '#' are skipped; bundles have no dependencies). Sprites, textures, audio clips, fonts, materials and other
// art types come back as blank placeholders named after the asset when no file provides them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal string m_folder;
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromFile(string path)
        {
            string name = Path.GetFileName(path);
            if (File.Exists(path))
            {
                // A downloaded bundle is one file: a zip of the bundle's folder, opened into a folder beside it (again when newer).
                string dir = path + ".unzipped";
                if (Directory.Exists(dir) && Directory.GetLastWriteTimeUtc(dir) < File.GetLastWriteTimeUtc(path)) Directory.Delete(dir, true);
                if (!Directory.Exists(dir)) System.IO.Compression.ZipFile.ExtractToDirectory(path, dir);
                path = dir;
            }
            if (!Directory.Exists(path))
            {
                Debug.LogError($"Unable to open archive file: {path}");
                return null;
            }
            return new AssetBundle { m_folder = path, name = name };
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var req = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            PlayerLoop.CompleteNextFrame(req, null);
            return req;
        }

        public bool Contains(string name) => FindFile(name) != null;

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public Object LoadAsset(string name, Type type)
        {
            string file = Path.GetFileName(name ?? "");
            string key = type.Name + ":" + file;
            if (m_loaded.TryGetValue(key, out var hit)) return hit;
            var path = FindFile(file);
            Object asset;
            if (path == null) asset = Placeholder(type, file);
            else if (type == typeof(Object)) asset = LoadByExtension(path);
            else asset = Load(path, type);
            if (asset == null) return null;
            m_loaded[key] = asset;
            return asset;
        }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var req = new AssetBundleRequest { asset = LoadAsset(name, type) };
            PlayerLoop.CompleteNextFrame(req, null);
            return req;
        }

        public void Unload(bool unloadAllLoadedObjects) => m_loaded.Clear();

        string FindFile(string file)
        {
            if (file.Length == 0) return null;
            string exact = null, stem = null;
            foreach (var f in Directory.EnumerateFiles(m_folder))
            {
                var n = Path.GetFileName(f);
                if (string.Equals(n, file, StringComparison.OrdinalIgnoreCase)) exact = f;
                else if (string.Equals(Path.GetFileNameWithoutExtension(n), file, StringComparison.OrdinalIgnoreCase)) stem = f;
            }
            return exact ?? stem;
        }

        Object LoadByExtension(string path) => Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".prefab" => Load(path, typeof(GameObject)),
            ".png" or ".jpg" => Load(path, typeof(Sprite)),
            _ => Load(path, typeof(TextAsset)),
        };

        Object Load(string path, Type type)
        {
            string stem = Path.GetFileNameWithoutExtension(path);
            if (type == typeof(GameObject)) return ViewLoader.Load(File.ReadAllText(path), stem, this);
            if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllBytes(path), stem);
            if (type == typeof(AssetBundleManifest))
                return new AssetBundleManifest(File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray());
            if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
            {
                var tex = new Texture2D(4, 4) { name = stem };
                tex.LoadImage(File.ReadAllBytes(path));
                if (type != typeof(Sprite)) return tex;
                var sp = Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
                sp.name = stem;
                return sp;
            }
            return Placeholder(type, stem);
        }

        /// A blank asset of an art type (null for GameObject, TextAsset and manifests, which need a file).
        internal static Object Placeholder(Type type, string file)
        {
            string stem = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(GameObject) || type == typeof(TextAsset) || type == typeof(AssetBundleManifest) || type == typeof(Object))
            {
                Debug.LogWarning($"The asset '{file}' is missing");
                return null;
            }
            if (type == typeof(Sprite)) { var sp = Sprite.Create(new Texture2D(4, 4) { name = stem }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)); sp.name = stem; return sp; }
            if (type == typeof(Material)) return new Material((Shader)null) { name = stem };
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = stem;
            return o;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// The list of bundles (see the file format at the top of AssetBundle.cs).
    public class AssetBundleManifest : Object
    {
        readonly string[] m_bundles;
        internal AssetBundleManifest(string[] bundles) { m_bundles = bundles; }
        public string[] GetAllAssetBundles() => (string[])m_bundles.Clone();
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
    }
}

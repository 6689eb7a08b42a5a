// Stand-in for Unity's UnityEngine.TextAsset, WWW and AssetBundle: only the members this project calls (not Unity's code).
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string content;

        internal TextAsset(string name, string text)
        {
            this.name = name;
            content = text ?? "";
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            get { return Encoding.UTF8.GetBytes(content); }
        }

        // A text asset named after the file (without extension), holding its text.
        public static TextAsset FromFile(string path)
        {
            return new TextAsset(Path.GetFileNameWithoutExtension(path), File.ReadAllText(path));
        }
    }

    // Reads file:// URLs at once; any other URL fails (the stand-in has no network).
    public sealed class WWW
    {
        private readonly string path;
        private AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                path = url.Substring("file://".Length);
                if (File.Exists(path))
                {
                    bytes = File.ReadAllBytes(path);
                }
                else
                {
                    error = "Couldn't open file " + path;
                }
            }
            else
            {
                error = "Could not resolve host: " + url;
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        public string text
        {
            get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && error == null)
                {
                    bundle = new AssetBundle(Path.GetFileNameWithoutExtension(path));
                }
                return bundle;
            }
        }
    }

    // Its main asset is an empty template named after the bundle's file.
    public sealed class AssetBundle : Object
    {
        internal AssetBundle(string name)
        {
            this.name = name;
            GameObject main = new GameObject(name);
            Host.MarkTemplate(main);
            mainAsset = main;
        }

        public Object mainAsset { get; private set; }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                DestroyImmediate(mainAsset);
            }
            destroyed = true;
        }
    }
}

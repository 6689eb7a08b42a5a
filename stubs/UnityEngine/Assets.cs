// Stand-in for Unity's UnityEngine.TextAsset, WWW and AssetBundle: only the members this project calls (not Unity's code).
using System.IO;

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
    }

    // Reads file:// URLs at once; any other URL fails (the stand-in has no network).
    public sealed class WWW
    {
        private readonly string path;
        private AssetBundle bundle;

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                path = url.Substring("file://".Length);
                if (!File.Exists(path))
                {
                    error = "Couldn't open file " + path;
                }
            }
            else
            {
                error = "Could not resolve host: " + url;
            }
        }

        public string error { get; private set; }

        public bool isDone
        {
            get { return true; }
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

        // Holds no native download to release; a bundle taken before stays loaded.
        public void Dispose()
        {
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

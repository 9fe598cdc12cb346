// Stand-in for Unity's AssetBundle. A bundle file here is plain text: the path of each asset it
// holds, one a line ("Assets/AdditionalAssets/Sounds/UI/Button_Click.wav"); a line starting with
// "#" is a comment. Contains answers from that list; LoadAsset gives a blank placeholder of the
// asset's kind, known by its extension (a sound is an AudioClip, a picture a Texture2D, a material
// a Material, any other file a TextAsset), the same object for the same path. A prefab is the
// game's prefab file of that path under Resources (its plain form), else a blank GameObject. WWW's assetBundle reads the
// downloaded bytes as such a bundle; its texture is a blank placeholder picture, as all art here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly HashSet<string> _assetNames;
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        private AssetBundle(IEnumerable<string> assetNames)
        {
            _assetNames = new HashSet<string>(assetNames, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Null for empty data, as Unity gives for data that is no bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length == 0)
            {
                return null;
            }
            string text = Encoding.UTF8.GetString(binary).TrimStart('\uFEFF');
            return new AssetBundle(text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")));
        }

        public bool Contains(string name)
        {
            return name != null && _assetNames.Contains(name);
        }

        public Object LoadAsset(string name)
        {
            if (!Contains(name))
            {
                return null;
            }
            Object asset;
            if (!_loaded.TryGetValue(name, out asset))
            {
                asset = CreatePlaceholder(name);
                _loaded[name] = asset;
            }
            return asset;
        }

        private static Object CreatePlaceholder(string path)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".wav":
                case ".mp3":
                case ".ogg":
                    return new AudioClip { name = name };
                case ".png":
                case ".jpg":
                case ".jpeg":
                case ".psd":
                case ".tga":
                    return new Texture2D { name = name };
                case ".mat":
                    return new Material { name = name };
                case ".prefab":
                    return Resources.Load<GameObject>(path) ?? new GameObject(name, false) { IsPrefabAsset = true };
                default:
                    return new TextAsset { name = name };
            }
        }
    }

    public partial class WWW
    {
        private AssetBundle _assetBundle;

        /// <summary>
        /// The downloaded bundle, read once; null when the download holds none.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null)
                {
                    _assetBundle = AssetBundle.LoadFromMemory(bytes);
                }
                return _assetBundle;
            }
        }

        /// <summary>
        /// The downloaded picture, a new blank placeholder named after the address each time.
        /// </summary>
        public Texture2D texture
        {
            get { return new Texture2D { name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath) }; }
        }
    }
}

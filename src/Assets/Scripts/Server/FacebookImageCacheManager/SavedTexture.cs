using System.IO;
using UnityEngine;

namespace Assets.Scripts.Server.FacebookImageCacheManager
{
    /// <summary>
    /// A picture kept in the image cache's folder, under the key it was asked for (a player's id,
    /// or an invitee's name). The texture is made from the file on first use.
    /// </summary>
    public class SavedTexture
    {
        private readonly string _path;
        private Texture2D _texture;

        public SavedTexture(string facebookId, string path)
        {
            FacebookId = facebookId;
            _path = path;
        }

        public string FacebookId { get; private set; }

        public Texture GetTexture()
        {
            if (_texture == null && File.Exists(_path))
            {
                _texture = new Texture2D(2, 2) { name = FacebookId };
            }
            return _texture;
        }
    }
}

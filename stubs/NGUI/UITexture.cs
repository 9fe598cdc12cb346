// Stand-in for NGUI's UITexture: a widget that shows a whole texture through an optional
// material. It keeps both; with no texture of its own it shows the material's texture. Nothing
// is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] private Texture _texture;
    [SerializeField] private Material _material;

    public Texture mainTexture
    {
        get
        {
            if (_texture != null)
            {
                return _texture;
            }
            return _material != null ? _material.mainTexture : null;
        }
        set { _texture = value; }
    }

    public Material material
    {
        get { return _material; }
        set { _material = value; }
    }
}

// Stand-in for NGUI's UIAtlas: the sprite sheet that sprites name their pictures from. It keeps
// only the material that would draw it.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [SerializeField] private Material _material;

    public Material spriteMaterial
    {
        get { return _material; }
        set { _material = value; }
    }
}

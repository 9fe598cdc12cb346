// Stand-in for NGUI's UISprite: a widget that shows the picture of that name from its atlas. It
// keeps the sprite name and the atlas; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] private UIAtlas _atlas;
    [SerializeField] private string _spriteName = string.Empty;

    public UIAtlas atlas
    {
        get { return _atlas; }
        set { _atlas = value; }
    }

    public string spriteName
    {
        get { return _spriteName; }
        set { _spriteName = value ?? string.Empty; }
    }
}

// Stand-in for NGUI's UIButton: a click (the OnClick message that NGUI's UICamera sends, here
// the host's `click`) runs the button's onClick callbacks while the button is enabled (its
// collider on, when it has one). The button shows its state with the sprite on its own object:
// the normal, hover, pressed or disabled sprite name.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] private bool _isEnabled = true;
    [SerializeField] private string _normalSprite;
    [SerializeField] private string _hoverSprite;
    [SerializeField] private string _pressedSprite;
    [SerializeField] private string _disabledSprite;

    /// <summary>
    /// Whether the button takes clicks. As in NGUI, a button with a collider takes clicks while
    /// its collider is on, and turning the button off turns its collider off. Turning it off shows
    /// the disabled state.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            Collider buttonCollider = GetComponent<Collider>();
            return enabled && (buttonCollider != null ? buttonCollider.enabled : _isEnabled);
        }
        set
        {
            _isEnabled = value;
            Collider buttonCollider = GetComponent<Collider>();
            if (buttonCollider != null)
            {
                buttonCollider.enabled = value;
            }
            SetState(value ? State.Normal : State.Disabled);
        }
    }

    public string normalSprite
    {
        get
        {
            CaptureNormalSprite();
            return _normalSprite;
        }
        set
        {
            _normalSprite = value;
            if (state == State.Normal)
            {
                ShowSprite(value);
            }
        }
    }

    public string hoverSprite
    {
        get { return _hoverSprite; }
        set { SetSprite(ref _hoverSprite, value, State.Hover); }
    }

    public string pressedSprite
    {
        get { return _pressedSprite; }
        set { SetSprite(ref _pressedSprite, value, State.Pressed); }
    }

    public string disabledSprite
    {
        get { return _disabledSprite; }
        set { SetSprite(ref _disabledSprite, value, State.Disabled); }
    }

    private UISprite Sprite { get { return GetComponent<UISprite>(); } }

    protected override void SetState(State value)
    {
        CaptureNormalSprite();
        base.SetState(value);
        switch (value)
        {
            case State.Normal:
                ShowSprite(_normalSprite);
                break;
            case State.Hover:
                ShowSprite(_hoverSprite);
                break;
            case State.Pressed:
                ShowSprite(_pressedSprite);
                break;
            case State.Disabled:
                ShowSprite(_disabledSprite);
                break;
        }
    }

    private void SetSprite(ref string field, string value, State forState)
    {
        CaptureNormalSprite();
        field = value;
        if (state == forState)
        {
            ShowSprite(value);
        }
    }

    /// <summary>
    /// With no normal sprite set, the normal look is the sprite that the button shows before its
    /// first change of look.
    /// </summary>
    private void CaptureNormalSprite()
    {
        UISprite sprite = Sprite;
        if (_normalSprite == null && sprite != null)
        {
            _normalSprite = sprite.spriteName;
        }
    }

    private void ShowSprite(string spriteName)
    {
        UISprite sprite = Sprite;
        if (sprite != null && !string.IsNullOrEmpty(spriteName))
        {
            sprite.spriteName = spriteName;
        }
    }

    private void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

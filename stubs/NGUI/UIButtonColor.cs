// Stand-in for NGUI's UIButtonColor: the base of buttons, which keeps the button's state (normal,
// hover, pressed, disabled). A button shows its state through the sprite on its object (UIButton).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled
    }

    [SerializeField] private State _state = State.Normal;

    public State state
    {
        get { return _state; }
        set { SetState(value); }
    }

    protected virtual void SetState(State value) { _state = value; }
}

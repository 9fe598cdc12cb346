// Stand-in for NGUI's UIToggle: a check box. A click (the OnClick message) flips its value.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    [SerializeField] private bool _value;

    public bool value
    {
        get { return _value; }
        set { _value = value; }
    }

    private void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}

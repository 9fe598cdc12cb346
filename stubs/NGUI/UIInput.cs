// Stand-in for NGUI's UIInput: a text field that keeps the text typed into it. Its label, when it
// has one, shows that text.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;

    [SerializeField] private string _value = string.Empty;

    public string value
    {
        get { return _value; }
        set
        {
            _value = value ?? string.Empty;
            if (label != null)
            {
                label.text = _value;
            }
        }
    }
}

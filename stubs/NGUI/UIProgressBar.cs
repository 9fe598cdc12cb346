// Stand-in for NGUI's UIProgressBar: the base of sliders and scroll bars. It keeps its value, from
// 0 to 1; nothing is drawn.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] private float _value = 1f;

    public float value
    {
        get { return _value; }
        set { _value = Mathf.Clamp01(value); }
    }
}

// Stand-in for NGUI's UIPanel: the container that draws the widgets under it. It keeps the alpha
// that it would multiply its widgets' alpha by; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] private float _alpha = 1f;

    public float alpha
    {
        get { return _alpha; }
        set { _alpha = Mathf.Clamp01(value); }
    }
}

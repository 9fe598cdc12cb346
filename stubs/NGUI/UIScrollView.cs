// Stand-in for NGUI's UIScrollView: the scrollable content moves with its transform. No clipping
// or drag momentum: ResetPosition puts the content back where it started (its first position,
// taken in Awake), Scroll moves it up by the given wheel steps of ScrollStep pixels while the
// view is enabled.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Pixels that one step of Scroll moves the content.
    /// </summary>
    public const float ScrollStep = 100f;

    private Vector3 _startPosition;
    private bool _hasStart;

    private void Awake()
    {
        if (!_hasStart)
        {
            _startPosition = transform.localPosition;
            _hasStart = true;
        }
    }

    public void ResetPosition()
    {
        Awake();
        transform.localPosition = _startPosition;
    }

    public void Scroll(float delta)
    {
        if (enabled && gameObject.activeInHierarchy)
        {
            transform.localPosition += new Vector3(0f, delta * ScrollStep, 0f);
        }
    }
}

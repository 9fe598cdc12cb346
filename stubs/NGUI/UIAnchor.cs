// Stand-in for NGUI's UIAnchor: keeps an object at a place relative to the screen's edges. It
// keeps its offset, as a fraction of the screen's size; with no screen here it moves nothing.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;
}

// Stand-in for NGUI's UIRoot: marks the top object of the user interface (the cameras and panels
// are below it). It has no scaling work to do here, as nothing is drawn.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// State of the player's finger (the left mouse button) on the board for the current frame.
/// </summary>
public enum MouseState
{
    None = 0,
    Down,
    Up
}

/// <summary>
/// Per-scene singleton that reads the mouse (or a touch) for the board. MouseState is Down while
/// the button is held and Up on the frame it is let go; it stays None while input is frozen, and
/// after Reset a press that is still held counts as None until it is let go. BlockInput is shared
/// by the board: while it is set the object tracker does not resolve a release.
/// </summary>
public class InputHandler : MonoBehaviour, IInput
{
    private static InputHandler _instance;

    private bool _isWaitingRelease;

    public static bool BlockInput { get; set; }

    public static MouseState MouseState
    {
        get
        {
            if (_instance == null || _instance.IsFreezeInput || _instance._isWaitingRelease)
            {
                return MouseState.None;
            }
            if (Input.GetMouseButton(0))
            {
                return MouseState.Down;
            }
            return Input.GetMouseButtonUp(0) ? MouseState.Up : MouseState.None;
        }
    }

    /// <summary>
    /// The first access creates the host object.
    /// </summary>
    public static InputHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("InputHandler").AddComponent<InputHandler>();
            }
            return _instance;
        }
    }

    public bool IsFreezeInput { get; set; }

    /// <summary>
    /// Drops the current press, so a tap that was used for something else does not go on as a
    /// track.
    /// </summary>
    public static void Reset()
    {
        if (_instance != null)
        {
            _instance._isWaitingRelease = Input.GetMouseButton(0);
        }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        _instance = this;
    }

    private void Update()
    {
        if (_isWaitingRelease && !Input.GetMouseButton(0))
        {
            _isWaitingRelease = false;
        }
    }

    public void DestroyInstance()
    {
        if (_instance == this)
        {
            _instance = null;
        }
        Destroy(gameObject);
    }
}

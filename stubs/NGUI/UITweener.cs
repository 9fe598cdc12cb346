// Stand-in for NGUI's UITweener: the base of the Tween* components. An enabled tween plays: after
// its delay it moves its value from the start to the end over its duration (real time unless
// ignoreTimeScale is off), then sets the end value, turns itself off and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float _elapsed;

    protected virtual void OnEnable()
    {
        _elapsed = 0f;
    }

    protected virtual void Update()
    {
        _elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float played = _elapsed - delay;
        if (played < 0f)
        {
            return;
        }
        if (duration > 0f && played < duration)
        {
            OnUpdate(played / duration);
            return;
        }
        OnUpdate(1f);
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    /// <summary>
    /// Sets the tweened value for the given share of the way, 0 (start) to 1 (end).
    /// </summary>
    protected abstract void OnUpdate(float factor);
}

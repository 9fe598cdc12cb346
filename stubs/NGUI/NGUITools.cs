// Stand-in for NGUI's NGUITools: the helpers the game calls. Destroy takes an object out of its
// parent at once (so a grid laid out again leaves it out) and destroys it at the end of the frame;
// soundVolume is the volume of NGUI's interface sounds.
using UnityEngine;

public static class NGUITools
{
    private static float _soundVolume = 1f;

    public static float soundVolume
    {
        get { return _soundVolume; }
        set { _soundVolume = Mathf.Clamp01(value); }
    }

    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        var go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        Object.Destroy(obj);
    }
}

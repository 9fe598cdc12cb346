// Stand-in for iTween: the static calls the game makes. Each call adds an iTween component to the
// object that moves its position (MoveTo), scale (ScaleTo) or rotation (RotateTo) to the given
// value over "time" seconds of game time (after "delay"), eased by "easetype", on the stand-in
// player loop (a coroutine). At the end it sets the end value exactly, removes itself and sends
// "oncomplete" (with "oncompleteparams") to "oncompletetarget", else to the tweened object. A new
// tween of the same kind on an object replaces the one running there; Stop ends them all.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeOutExpo
    }

    private enum Kind
    {
        None,
        Move,
        Scale,
        Rotate
    }

    private Kind _kind;
    private Hashtable _args;
    private float _time;
    private float _delay;
    private EaseType _easeType;
    private bool _isLocal;
    private bool _running;
    private bool _finished;
    private float _elapsed;
    private Vector3 _from;
    private Vector3 _to;

    #region calls

    /// <summary>
    /// A table of the arguments given as name, value, name, value, ...
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>
    /// Moves the object to "position" (a Vector3 or a Transform's position) or to "x", "y", "z",
    /// in world space unless "islocal" is true.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    /// <summary>
    /// Scales the object to "scale" (a Vector3 or a Transform's scale) or to "x", "y", "z".
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

    /// <summary>
    /// Turns the object to the given Euler angles in world space, the short way round.
    /// </summary>
    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Launch(target, Kind.Rotate, Hash("rotation", rotation, "time", time));
    }

    /// <summary>
    /// Ends every tween on the object where it stands, without its oncomplete.
    /// </summary>
    public static void Stop(GameObject target)
    {
        if (target == null)
        {
            return;
        }
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (!tween._finished)
            {
                tween.End();
            }
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        if (target == null)
        {
            return;
        }
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running._kind == kind && !running._finished)
            {
                running.End();
            }
        }
        var tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._args = Lowered(args);
        tween._time = tween.Number("time", 1f);
        tween._delay = tween.Number("delay", 0f);
        tween._isLocal = tween._args["islocal"] is bool local && local;
        object ease = tween._args["easetype"];
        tween._easeType = ease is EaseType type ? type : ease is string name ? (EaseType)Enum.Parse(typeof(EaseType), name, true) : EaseType.easeOutExpo;
    }

    private static Hashtable Lowered(Hashtable args)
    {
        var table = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            table[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return table;
    }

    #endregion

    #region playing

    private void Start()
    {
        if (_kind == Kind.None)
        {
            // A copy made by Instantiate carries no tween.
            End();
            return;
        }
        _running = true;
        StartCoroutine(Play());
    }

    private void OnEnable()
    {
        // An object turned off stops its coroutines; turned on again, the tween goes on.
        if (_running && !_finished)
        {
            StartCoroutine(Play());
        }
    }

    private IEnumerator Play()
    {
        if (_elapsed == 0f && _delay > 0f)
        {
            yield return new WaitForSeconds(_delay);
        }
        if (_elapsed == 0f)
        {
            _from = Current();
            _to = Target(_from);
        }
        while (_elapsed < _time)
        {
            Apply(Ease(_elapsed / _time));
            yield return null;
            _elapsed += Time.deltaTime;
        }
        Apply(1f);
        Complete();
    }

    private void Complete()
    {
        End();
        string method = _args["oncomplete"] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject receiver = _args["oncompletetarget"] as GameObject ?? gameObject;
        if (receiver != null)
        {
            receiver.SendMessage(method, _args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }

    private void End()
    {
        _finished = true;
        StopAllCoroutines();
        Destroy(this);
    }

    #endregion

    #region values

    private Vector3 Current()
    {
        switch (_kind)
        {
            case Kind.Move:
                return _isLocal ? transform.localPosition : transform.position;
            case Kind.Scale:
                return transform.localScale;
            default:
                return _isLocal ? transform.localEulerAngles : transform.eulerAngles;
        }
    }

    /// <summary>
    /// The end value: the whole vector if given, then any single axis given by "x", "y", "z".
    /// </summary>
    private Vector3 Target(Vector3 from)
    {
        string key = _kind == Kind.Move ? "position" : _kind == Kind.Scale ? "scale" : "rotation";
        Vector3 to = from;
        object whole = _args[key];
        if (whole is Vector3 vector)
        {
            to = vector;
        }
        else if (whole is Transform other)
        {
            to = _kind == Kind.Move ? (_isLocal ? other.localPosition : other.position) : _kind == Kind.Scale ? other.localScale : other.eulerAngles;
        }
        to.x = Number("x", to.x);
        to.y = Number("y", to.y);
        to.z = Number("z", to.z);
        if (_kind == Kind.Rotate)
        {
            to = new Vector3(from.x + DeltaAngle(from.x, to.x), from.y + DeltaAngle(from.y, to.y), from.z + DeltaAngle(from.z, to.z));
        }
        return to;
    }

    private void Apply(float t)
    {
        Vector3 value = new Vector3(_from.x + (_to.x - _from.x) * t, _from.y + (_to.y - _from.y) * t, _from.z + (_to.z - _from.z) * t);
        switch (_kind)
        {
            case Kind.Move:
                if (_isLocal)
                {
                    transform.localPosition = value;
                }
                else
                {
                    transform.position = value;
                }
                break;
            case Kind.Scale:
                transform.localScale = value;
                break;
            default:
                if (_isLocal)
                {
                    transform.localEulerAngles = value;
                }
                else
                {
                    transform.eulerAngles = value;
                }
                break;
        }
    }

    private float Number(string key, float fallback)
    {
        object value = _args[key];
        return value is IConvertible ? Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture) : fallback;
    }

    private static float DeltaAngle(float from, float to)
    {
        float delta = (to - from) % 360f;
        if (delta > 180f)
        {
            delta -= 360f;
        }
        else if (delta < -180f)
        {
            delta += 360f;
        }
        return delta;
    }

    private float Ease(float t)
    {
        switch (_easeType)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
            default:
                return 1f - (float)Math.Pow(2.0, -10.0 * t);
        }
    }

    #endregion
}

// Stand-ins for Unity's coroutine types. A coroutine waits for what its routine yields: null (the
// next frame), WaitForSeconds (scaled game time), WaitForEndOfFrame, another Coroutine or a nested
// IEnumerator (run as a coroutine of its own, as Unity does).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private int _frame;
        private float _resumeAt;
        private bool _endOfFrame;
        private Coroutine _waitFor;

        internal readonly IEnumerator Routine;
        internal readonly string MethodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            Routine = routine;
            MethodName = methodName;
        }

        internal bool IsFinished { get; private set; }

        internal bool IsReady(bool endOfFrame)
        {
            if (IsFinished || _endOfFrame != endOfFrame)
            {
                return false;
            }
            if (_waitFor != null)
            {
                return _waitFor.IsFinished;
            }
            return Time.frameCount > _frame && Time.time >= _resumeAt;
        }

        internal void Stop()
        {
            IsFinished = true;
            _owner.Coroutines.Remove(this);
        }

        /// <summary>
        /// Runs the routine up to its next yield and notes what it waits for.
        /// </summary>
        internal void Step()
        {
            bool more;
            try
            {
                more = Routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || IsFinished)
            {
                Stop();
                return;
            }
            object current = Routine.Current;
            _frame = Time.frameCount;
            _resumeAt = 0f;
            _endOfFrame = current is WaitForEndOfFrame;
            _waitFor = null;
            if (current is WaitForSeconds wait)
            {
                _resumeAt = Time.time + wait.Seconds;
            }
            else if (current is Coroutine coroutine)
            {
                _waitFor = coroutine;
            }
            else if (current is IEnumerator nested)
            {
                _waitFor = _owner.StartCoroutine(nested);
            }
        }
    }
}

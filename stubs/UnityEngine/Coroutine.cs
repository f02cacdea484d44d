// Stand-in for UnityEngine's Coroutine and yield instructions (not the real engine): a running routine and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        private int _readyFrame;
        private double _readyTime;
        private bool _endOfFrame;
        internal Coroutine _waitCoroutine;
        private AsyncOperation _waitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            _done = true;
            _stack.Clear();
        }

        internal void ClearWait()
        {
            _endOfFrame = false;
            _waitCoroutine = null;
            _waitOperation = null;
            _readyTime = 0;
        }

        // What a yielded value means: null or anything else waits a frame, WaitForSeconds a time, WaitForEndOfFrame
        // the end of this frame, a Coroutine its end, an AsyncOperation until it is done.
        internal void SetWait(object yielded, int frame, double time, bool inEndOfFrame)
        {
            _readyFrame = frame + 1;
            if (yielded is WaitForSeconds wait)
            {
                _readyTime = time + wait._seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                _endOfFrame = true;
                _readyFrame = inEndOfFrame ? frame + 1 : frame;
            }
            else if (yielded is Coroutine other)
            {
                _waitCoroutine = other;
                _readyFrame = frame;
            }
            else if (yielded is AsyncOperation operation)
            {
                _waitOperation = operation;
            }
        }

        internal bool IsReady(bool endOfFramePhase)
        {
            if (_endOfFrame != endOfFramePhase || Time.s_frameCount < _readyFrame || Time.s_time + 1e-6 < _readyTime)
            {
                return false;
            }
            if (_waitCoroutine != null && !_waitCoroutine._done)
            {
                return false;
            }
            return _waitOperation == null || _waitOperation.isDone;
        }
    }

    /// <summary>
    /// Unlike Unity's WaitForSeconds, this class does not derive from YieldInstruction.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// This AsyncOperation has no completed event, unlike Unity's, so callers can only poll isDone
    /// or yield the operation.
    /// </summary>
    public class AsyncOperation
    {
        internal bool _isDone;
        internal float _progress;

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress
        {
            get { return _progress; }
        }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;
    }
}

// Stand-in for the engine's coroutines (UnityEngine): Coroutine, YieldInstruction, WaitForEndOfFrame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame { get; private set; }

        /// <summary>
        /// Runs the routine to its next yield; a yielded routine runs nested until it ends.
        /// </summary>
        internal void Step()
        {
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    continue;
                }

                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }

                WaitsForEndOfFrame = current is WaitForEndOfFrame;
                return;
            }

            _owner.Coroutines.Remove(this);
        }
    }
}

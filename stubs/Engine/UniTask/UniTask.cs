// Stand-in for Cysharp.Threading.Tasks' UniTask (the async library).
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// An awaitable operation without a result, handed on to a Task; awaiting it resumes on the
    /// SynchronizationContext current at the await. The default value has already completed.
    /// </summary>
    public readonly struct UniTask
    {
        private readonly Task _task;

        public UniTask(Task task)
        {
            _task = task;
        }

        public static UniTask Delay(TimeSpan delay)
        {
            return new UniTask(Task.Delay(delay));
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter((_task ?? Task.CompletedTask).GetAwaiter());
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly TaskAwaiter _inner;

            public Awaiter(TaskAwaiter inner)
            {
                _inner = inner;
            }

            public bool IsCompleted => _inner.IsCompleted;

            public void GetResult()
            {
                _inner.GetResult();
            }

            public void OnCompleted(Action continuation)
            {
                _inner.OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                _inner.UnsafeOnCompleted(continuation);
            }
        }
    }

    /// <summary>
    /// An awaitable operation with a result, handed on to a Task&lt;T&gt;; the default value has
    /// completed with default(T).
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> _task;

        public UniTask(Task<T> task)
        {
            _task = task;
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter((_task ?? Task.FromResult(default(T))).GetAwaiter());
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly TaskAwaiter<T> _inner;

            public Awaiter(TaskAwaiter<T> inner)
            {
                _inner = inner;
            }

            public bool IsCompleted => _inner.IsCompleted;

            public T GetResult()
            {
                return _inner.GetResult();
            }

            public void OnCompleted(Action continuation)
            {
                _inner.OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                _inner.UnsafeOnCompleted(continuation);
            }
        }
    }
}

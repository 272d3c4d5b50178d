// Stand-in for Cysharp.Threading.Tasks' async method builders for UniTask<T> and UniTaskVoid (the async library).
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Builds the UniTask&lt;T&gt; of an async method by handing every step to AsyncTaskMethodBuilder&lt;T&gt;.
    /// </summary>
    public struct AsyncUniTaskMethodBuilder<T>
    {
        /// <summary>
        /// Every step is backed by a Task, while the library's builder runs on its own pooled
        /// promise objects instead of a Task.
        /// </summary>
        private AsyncTaskMethodBuilder<T> _inner;

        public static AsyncUniTaskMethodBuilder<T> Create()
        {
            AsyncUniTaskMethodBuilder<T> builder = new AsyncUniTaskMethodBuilder<T>();
            builder._inner = AsyncTaskMethodBuilder<T>.Create();
            return builder;
        }

        public UniTask<T> Task => new UniTask<T>(_inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine)
            where TStateMachine : IAsyncStateMachine
        {
            _inner.Start(ref stateMachine);
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
            _inner.SetStateMachine(stateMachine);
        }

        public void SetResult(T result)
        {
            _inner.SetResult(result);
        }

        public void SetException(Exception exception)
        {
            _inner.SetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            _inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            _inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
        }
    }

    /// <summary>
    /// Builds the UniTaskVoid of an async method by handing every step to AsyncTaskMethodBuilder;
    /// the Task it builds is what UniTaskVoid.Forget watches for failure.
    /// </summary>
    public struct AsyncUniTaskVoidMethodBuilder
    {
        private AsyncTaskMethodBuilder _inner;

        public static AsyncUniTaskVoidMethodBuilder Create()
        {
            AsyncUniTaskVoidMethodBuilder builder = new AsyncUniTaskVoidMethodBuilder();
            builder._inner = AsyncTaskMethodBuilder.Create();
            return builder;
        }

        public UniTaskVoid Task => new UniTaskVoid(_inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine)
            where TStateMachine : IAsyncStateMachine
        {
            _inner.Start(ref stateMachine);
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
            _inner.SetStateMachine(stateMachine);
        }

        public void SetResult()
        {
            _inner.SetResult();
        }

        /// <summary>
        /// The exception stays on the Task and is written out only if Forget is called; the
        /// library's builder instead passes it at once to UniTaskScheduler's unobserved-exception
        /// handler.
        /// </summary>
        public void SetException(Exception exception)
        {
            _inner.SetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            _inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            _inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
        }
    }
}

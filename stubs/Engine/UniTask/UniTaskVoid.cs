// Stand-in for Cysharp.Threading.Tasks' UniTaskVoid (the async library).
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// The return type of a fire-and-forget async method. It holds the method's Task so that
    /// Forget can report a failure instead of losing it.
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        private readonly Task _task;

        public UniTaskVoid(Task task)
        {
            _task = task;
        }

        /// <summary>
        /// Lets the operation run on without being awaited; if it fails, its exception is written
        /// to Console.Error.
        /// </summary>
        public void Forget()
        {
            if (_task == null)
            {
                return;
            }

            _task.ContinueWith(
                ReportFailure,
                TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
        }

        private static void ReportFailure(Task task)
        {
            foreach (Exception exception in task.Exception.InnerExceptions)
            {
                Console.Error.WriteLine("Exception in a forgotten UniTaskVoid: " + exception);
            }
        }
    }
}

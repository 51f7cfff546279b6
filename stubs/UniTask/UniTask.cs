// Stand-in for Cysharp's UniTask (Cysharp.Threading.Tasks): UniTask and UniTask<T> over .NET tasks,
// with the async method builders, factories and extensions that the project calls.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        readonly Task task;

        public UniTask(Task task) { this.task = task; }

        public Task AsTask() => task ?? Task.CompletedTask;
        /// <summary>
        /// Each UniTask here wraps a .NET Task, so it may be awaited any number of times, unlike
        /// Cysharp's UniTask, which must be awaited only once.
        /// </summary>
        public TaskAwaiter GetAwaiter() => AsTask().GetAwaiter();

        public static UniTask CompletedTask => default;
        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(Task.FromResult(value));
        public static UniTask<T> FromException<T>(Exception exception) => new UniTask<T>(Task.FromException<T>(exception));
        public static UniTask Delay(TimeSpan delay, CancellationToken cancellationToken = default) =>
            new UniTask(Task.Delay(delay, cancellationToken));

        /// <summary>Completes with true when the task was cancelled, instead of throwing.</summary>
        public async UniTask<bool> SuppressCancellationThrow()
        {
            try { await AsTask(); return false; }
            catch (OperationCanceledException) { return true; }
        }

        /// <summary>Lets the task run on its own; a failure other than cancellation is logged.</summary>
        public void Forget() => UniTaskExtensions.Forget(AsTask());
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Task<T> task;

        public UniTask(Task<T> task) { this.task = task; }

        public Task<T> AsTask() => task ?? Task.FromResult(default(T));
        public TaskAwaiter<T> GetAwaiter() => AsTask().GetAwaiter();

        public async UniTask<(bool IsCanceled, T Result)> SuppressCancellationThrow()
        {
            try { return (false, await AsTask()); }
            catch (OperationCanceledException) { return (true, default); }
        }

        public static implicit operator UniTask(UniTask<T> value) => new UniTask(value.AsTask());
    }

    public static partial class UniTaskExtensions
    {
        internal static void Forget(Task task)
        {
            task.ContinueWith(t =>
            {
                if (!(t.Exception.InnerException is OperationCanceledException))
                    UnityEngine.Debug.LogException(t.Exception.InnerException);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        AsyncTaskMethodBuilder inner;

        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { inner = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(inner.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult() => inner.SetResult();
        public void SetException(Exception exception) => inner.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        AsyncTaskMethodBuilder<T> inner;

        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { inner = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(inner.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult(T result) => inner.SetResult(result);
        public void SetException(Exception exception) => inner.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}

// Stand-in for UniTask's Unity extensions: awaiting AsyncOperation and UnityWebRequestAsyncOperation
// (failed requests throw UnityWebRequestException), IObservable.ToUniTask, GetCancellationTokenOnDestroy.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Cysharp.Threading.Tasks
{
    public class UnityWebRequestException : Exception
    {
        public UnityWebRequest UnityWebRequest { get; }
        public UnityWebRequest.Result Result { get; }
        public long ResponseCode { get; }

        public UnityWebRequestException(UnityWebRequest request) : base(request.error)
        {
            UnityWebRequest = request;
            Result = request.result;
            ResponseCode = request.responseCode;
        }
    }

    public static partial class UniTaskExtensions
    {
        public static TaskAwaiter GetAwaiter(this AsyncOperation operation) => operation.Task.GetAwaiter();

        public static TaskAwaiter<UnityWebRequest> GetAwaiter(this UnityWebRequestAsyncOperation operation) => operation.ToUniTask().GetAwaiter();

        /// <summary>Cancelling aborts the request and throws OperationCanceledException.</summary>
        public static async UniTask<UnityWebRequest> ToUniTask(this UnityWebRequestAsyncOperation operation,
            IProgress<float> progress = null, CancellationToken cancellationToken = default)
        {
            // The progress argument goes unused in this stub, whereas UniTask reports the
            // operation's progress to it while waiting.
            using (cancellationToken.Register(operation.webRequest.Abort))
                await operation.Task;
            cancellationToken.ThrowIfCancellationRequested();
            if (operation.webRequest.result != UnityWebRequest.Result.Success)
                throw new UnityWebRequestException(operation.webRequest);
            return operation.webRequest;
        }

        /// <summary>
        /// Completes with the last value (or the first, when asked) once the sequence ends; the awaiting code
        /// goes on at once on the thread that ended it, as UniTask goes on in the engine's frame.
        /// </summary>
        public static async UniTask<T> ToUniTask<T>(this IObservable<T> source, bool useFirstValue = false, CancellationToken cancellationToken = default)
        {
            var completion = new TaskCompletionSource<T>();
            var (hasValue, last) = (false, default(T));
            var observer = new Observer<T>(value =>
            {
                (hasValue, last) = (true, value);
                if (useFirstValue) completion.TrySetResult(value);
            }, error => completion.TrySetException(error), () =>
            {
                if (hasValue) completion.TrySetResult(last);
                else completion.TrySetException(new InvalidOperationException("Sequence contains no elements."));
            });
            using (cancellationToken.Register(() => completion.TrySetCanceled(cancellationToken)))
            using (source.Subscribe(observer))
                return await completion.Task;
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> onNext;
            readonly Action<Exception> onError;
            readonly Action onCompleted;

            public Observer(Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
                (this.onNext, this.onError, this.onCompleted) = (onNext, onError, onCompleted);

            public void OnNext(T value) => onNext(value);
            public void OnError(Exception error) => onError(error);
            public void OnCompleted() => onCompleted();
        }

        public static CancellationToken GetCancellationTokenOnDestroy(this Component component)
        {
            var trigger = component.GetComponent<CancelOnDestroy>() ?? component.gameObject.AddComponent<CancelOnDestroy>();
            return trigger.cancellation.Token;
        }

        class CancelOnDestroy : MonoBehaviour
        {
            internal readonly CancellationTokenSource cancellation = new CancellationTokenSource();

            void OnDestroy() => cancellation.Cancel();
        }
    }
}

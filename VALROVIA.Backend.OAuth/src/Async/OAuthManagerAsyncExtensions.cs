/*
 * Turns the event-driven IOAuthManager calls into awaitable tasks. Each extension passes one of
 * the manager's methods to Request. Request subscribes to both events, starts the call, and awaits
 * whichever outcome comes first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;

namespace VALROVIA.Backend.OAuth.Async
{
    public static class OAuthManagerAsyncExtensions
    {
        public static UniTask<AuthorizationToken> AuthenticateAsync(this IOAuthManager manager, CancellationToken cancellationToken = default)
        {
            return Request(manager, manager.Authenticate, cancellationToken);
        }

        public static UniTask<AuthorizationToken> RefreshTokenAsync(this IOAuthManager manager, CancellationToken cancellationToken = default)
        {
            return Request(manager, manager.RefreshToken, cancellationToken);
        }

        /// <summary>
        /// Completes with the next AuthorizationTokenReady, and ends as cancelled on
        /// AuthenticationCancelled or on the caller's token.
        /// </summary>
        private static async UniTask<AuthorizationToken> Request(IOAuthManager manager, Action request, CancellationToken cancellationToken)
        {
            // Asynchronous continuations keep the awaiting code from running inside the manager's
            // event invocation.
            var completion = new TaskCompletionSource<AuthorizationToken>(TaskCreationOptions.RunContinuationsAsynchronously);
            // TrySet calls ignore every outcome after the first, such as a second token or a late
            // cancel.
            AuthorizationTokenEvent onReady = token => completion.TrySetResult(token);
            AuthenticationEvent onCancelled = () => completion.TrySetCanceled();
            // Subscribing before request() runs catches an event raised synchronously inside the
            // call.
            manager.AuthorizationTokenReady += onReady;
            manager.AuthenticationCancelled += onCancelled;
            try
            {
                // If the token is already cancelled, Register runs its callback at once. request()
                // still runs, but the task ends as cancelled.
                using (cancellationToken.Register(() => completion.TrySetCanceled(cancellationToken)))
                {
                    request();
                    return await completion.Task;
                }
            }
            finally
            {
                // Unsubscribing in finally, whether the call succeeds, is cancelled or fails,
                // keeps handlers from piling up across calls.
                manager.AuthorizationTokenReady -= onReady;
                manager.AuthenticationCancelled -= onCancelled;
            }
        }
    }
}

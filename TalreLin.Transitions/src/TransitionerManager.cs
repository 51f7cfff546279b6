using System;
using System.Threading;
using Cysharp.Threading.Tasks;

namespace TalreLin.Transitions
{
    public interface ITransitionerManager
    {
        UniTask Transition(Func<CancellationToken, UniTask> action, bool transitionIn = true, bool transitionOut = true,
            CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Covers the screen (transition in), runs the action behind it, then uncovers it (transition
    /// out), even when the action fails.
    /// </summary>
    public class TransitionerManager : ITransitionerManager
    {
        public bool Covered { get; private set; }

        public async UniTask Transition(Func<CancellationToken, UniTask> action, bool transitionIn = true, bool transitionOut = true,
            CancellationToken cancellationToken = default)
        {
            if (transitionIn)
            {
                Covered = true;
            }
            try
            {
                await action(cancellationToken);
            }
            finally
            {
                if (transitionOut)
                {
                    Covered = false;
                }
            }
        }
    }
}

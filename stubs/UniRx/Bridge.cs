// Stand-in for the two members of UniRx's Unity bridge that the build needs: Scheduler.MainThread (no
// engine main loop runs here, so it hands on to the thread pool) and AddTo(Component), which disposes
// when the component's GameObject is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static partial class Scheduler
    {
        public static IScheduler MainThread => ThreadPool;
    }

    public static partial class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            var trigger = gameObjectComponent.GetComponent<DisposeOnDestroy>() ?? gameObjectComponent.gameObject.AddComponent<DisposeOnDestroy>();
            trigger.disposables.Add(disposable);
            return disposable;
        }

        class DisposeOnDestroy : MonoBehaviour
        {
            internal readonly List<IDisposable> disposables = new List<IDisposable>();

            void OnDestroy()
            {
                foreach (var disposable in disposables) disposable.Dispose();
            }
        }
    }
}

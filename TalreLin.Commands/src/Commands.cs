using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace TalreLin.Commands
{
    public interface ICommand
    {
        UniTask Execute(CancellationToken cancellationToken = new CancellationToken(), IProgress<float> progress = null);
    }

    /// <summary>
    /// A command kept as an asset, so settings can refer to it.
    /// </summary>
    public abstract class CommandScriptableObject : ScriptableObject, ICommand
    {
        public abstract UniTask Execute(CancellationToken cancellationToken = new CancellationToken(), IProgress<float> progress = null);
    }
}

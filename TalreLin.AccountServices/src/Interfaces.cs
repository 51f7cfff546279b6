/*
 * Declares small contracts of the account services: a receiver of deep-link URLs, a connection
 * check that pings an endpoint and answers true or false, and a command that resets progression.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using TalreLin.Commands;

namespace TalreLin.AccountServices.Diagnostics
{
    public interface IDeepLinkListener
    {
        void OnDeepLinkActivated(string url);
    }
}

namespace TalreLin.AccountServices.Backend
{
    public interface IConnectionChecker
    {
        string Endpoint { get; }
        UniTask<bool> Ping(CancellationToken cancellationToken);
    }
}

namespace TalreLin.AccountServices.Commands
{
    public interface IResetProgressionCommand : ICommand
    {
    }
}

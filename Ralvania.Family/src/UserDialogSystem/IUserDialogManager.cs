/*
 * Sets out the contracts of the dialog system. A dialog shows a request and answers through an
 * observable of T, a provider offers requests of the one result type named by RequestType, and the
 * manager serves each Request<T> while providers are added and removed at run time.
 */
using System;
using System.Collections.Generic;

namespace Ralvania.Family.UserDialogSystem
{
    public interface IUserDialog : IDisposable
    {
        bool IsWaitingForUser { get; }
        bool Cancellable { get; }
    }

    public interface IUserDialog<T> : IUserDialog
    {
        IObservable<T> DisplayRequest(Dictionary<string, object> parameters);
    }

    public interface IUserDialogProvider
    {
        Type RequestType { get; }
    }

    public interface IUserDialogProvider<T> : IUserDialogProvider
    {
        IObservable<T> Request(Dictionary<string, object> parameters);
    }

    /// <summary>
    /// Shows a dialog for each request, chosen by the request's result type.
    /// </summary>
    public interface IUserDialogManager
    {
        IObservable<T> Request<T>(Dictionary<string, object> parameters);
        void AddProvider(IUserDialogProvider provider);
        void RemoveProvider(IUserDialogProvider provider);
    }
}

/*
 * Routes dialog requests by answer type to the single provider registered for that type. Every
 * live request is tracked so all of them can be torn down at once. Providers come from the
 * inspector list through Initialize or register themselves with AddProvider.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Ralvania.Family.UserDialogSystem
{
    public class UserDialogManager : MonoBehaviour, IUserDialogManager
    {
        public List<IUserDialogProvider> providers;
        
        private Dictionary<Type, IUserDialogProvider> providerMap = new Dictionary<Type, IUserDialogProvider>();
        
        private CompositeDisposable requests = new CompositeDisposable();
        
        public IObservable<T> Request<T>(Dictionary<string, object> parameters)
        {
            // The lookup happens when Request is called, not on subscribe; for an unknown type,
            // the returned observable errors as soon as it is subscribed.
            if (!providerMap.ContainsKey(typeof(T)))
            {
                return Observable.Throw<T>(new ArgumentException("Impossible to create a user dialog request for type " + typeof(T).Name));
            }

            return Observable.Create<T>(o =>
            {
                IUserDialogProvider<T> provider = providerMap[typeof(T)] as IUserDialogProvider<T>;
                IDisposable request = provider.Request(parameters)
                    .Subscribe(o);
                // The request is tracked so DestroyAllRequests can cancel it; removing it on
                // disposal also disposes the provider subscription, which closes the dialog.
                requests.Add(request);

                return Disposable.Create(() =>
                {
                    requests.Remove(request);
                });
            });
        }

        public void DestroyAllRequests()
        {
            // Clear disposes every tracked request, closing their dialogs, while the collection
            // stays usable for new requests.
            requests.Clear();
        }

        public void AddProvider(IUserDialogProvider provider)
        {
            // Only one provider is allowed per type, so a second registration throws; this
            // includes a provider listed in providers that also registers itself.
            if (providerMap.ContainsKey(provider.RequestType))
            {
                throw new ArgumentException("The user dialog request type " + provider.RequestType.Name + " has already a provider");
            }
            providerMap[provider.RequestType] = provider;
        }
        
        public void RemoveProvider(IUserDialogProvider provider)
        {
            if (!providerMap.ContainsKey(provider.RequestType))
            {
                throw new ArgumentException("The user dialog request type " + provider.RequestType.Name + " does not have a provider to remove");
            }
            providerMap.Remove(provider.RequestType);
        }

        public bool HasProvider(IUserDialogProvider provider)
        {
            return providerMap.ContainsKey(provider.RequestType);
        }
        
        public void Initialize()
        {
            foreach (IUserDialogProvider provider in providers)
            {
                AddProvider(provider);
            }
        }

        public void Dispose()
        {
            // Once disposed, the composite disposes any request added later at once, so new
            // dialogs close immediately.
            requests.Dispose();
        }

        public int RequestCount
        {
            // This is the number of subscribed requests not yet disposed.
            get { return requests.Count; }
        }
    }
}

/*
 * Gives the injected network stub to every injected service stub when the container initializes
 * this binder, and clears each stub's Network back to null on dispose. The service stubs see the
 * network only between those two calls.
 */
using System;
using System.Collections.Generic;
using VALROVIA.Backend.UserBackend.Testing;
using Zenject;

namespace TalreLin.AccountServices.Backend
{
    public class NetworkStubBinder : IInitializable, IDisposable
    {
        private readonly INetworkStub networkStub;
        private readonly List<INetworkServiceStub> backendServiceStubs;

        public NetworkStubBinder(INetworkStub networkStub, IEnumerable<INetworkServiceStub> backendServiceStubs)
        {
            this.networkStub = networkStub;
            // Copying into a list makes Initialize and Dispose iterate the same stubs, even if the
            // injected enumerable is lazy.
            this.backendServiceStubs = new List<INetworkServiceStub>(backendServiceStubs);
        }

        public void Initialize()
        {
            foreach (var stub in backendServiceStubs)
            {
                stub.Network = networkStub;
            }
        }

        public void Dispose()
        {
            foreach (var stub in backendServiceStubs)
            {
                stub.Network = null;
            }
        }
    }
}

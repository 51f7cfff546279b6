/*
 * Keeps learners' profiles in memory, saves them and runs their sessions. ProfileManager holds the
 * list and pushes a copy of it through its subject on every SynchronizedUpdate.
 * ProfileManagerStorer restores a saved copy at startup and writes each pushed copy to storage
 * under one key. ProfileSessionManager opens a session for a profile looked up by id through a
 * subclass factory method, and ProfileSession's TearDown pauses and releases the running play
 * session. Metadata is attached per type and created on first request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Ralvania.Profiles.Storage;
using Ralvania.Profiles.Synchronization;
using UniRx;
using UnityEngine;
using VALROVIA.Core;

namespace Ralvania.Profiles
{
    public interface IProfileMetadata : IEquatable<IProfileMetadata>
    {
    }

    public interface IProfile
    {
        string Id { get; }
        string Nickname { get; }
        /// <summary>
        /// Gives the profile's single metadata of type T and adds a new one on first use, so
        /// repeated calls return the same instance.
        /// </summary>
        T GetOrCreate<T>() where T : IProfileMetadata, new();
    }

    public interface IProfileManager
    {
        IProfile Get(string id);
    }

    /// <summary>
    /// A learner's profile and its metadata, one of each type.
    /// </summary>
    [Serializable]
    public class Profile : IProfile
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private string nickname;
        /// <summary>
        /// SerializeReference lets Unity save each entry with its own concrete type, which an
        /// interface-typed list needs so that its entries come back as the right classes.
        /// </summary>
        [SerializeReference]
        private List<IProfileMetadata> metadata = new List<IProfileMetadata>();

        public Profile(string id, string nickname)
        {
            this.id = id;
            this.nickname = nickname;
        }

        public string Id => id;
        public string Nickname => nickname;

        public T GetOrCreate<T>() where T : IProfileMetadata, new()
        {
            // OfType also matches subclasses of T, so an existing entry of a derived type is
            // returned and no new T is added.
            var found = metadata.OfType<T>().FirstOrDefault();
            if (found == null)
            {
                found = new T();
                metadata.Add(found);
            }
            return found;
        }

        /// <summary>
        /// Example: nickname "Fox" and id "p1" give "Fox (p1)".
        /// </summary>
        public override string ToString() => $"{nickname} ({id})";
    }

    /// <summary>
    /// Holds the profiles; every synchronized update publishes the new state.
    /// </summary>
    public class ProfileManager : IProfileManager, ISyncProfileManager, IStateable<ProfileManagerState>, IObservable<ProfileManagerState>
    {
        private readonly Subject<ProfileManagerState> changes = new Subject<ProfileManagerState>();
        private List<Profile> profiles = new List<Profile>();

        /// <summary>
        /// List.Find gives null when no profile has the id, and the first match when several share
        /// it.
        /// </summary>
        public IProfile Get(string id) => profiles.Find(profile => profile.Id == id);

        public IEnumerator<IProfile> GetEnumerator() => profiles.Cast<IProfile>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// ToList copies the list, so the state can be stored or changed without touching the
        /// manager's own list; the Profile objects themselves are shared, not copied.
        /// </summary>
        public ProfileManagerState GetState() => new ProfileManagerState { profiles = profiles.ToList() };

        public void SetState(ProfileManagerState state)
        {
            // Copies again so that later changes to the given state's list don't reach the
            // manager; nothing is published here, so a restored state is not saved back.
            profiles = state.profiles.ToList();
        }

        /// <summary>
        /// The whole state is published whichever profile is passed; a token that is already
        /// cancelled throws before anything is published.
        /// </summary>
        public UniTask SynchronizedUpdate(IProfile profile, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            changes.OnNext(GetState());
            return UniTask.CompletedTask;
        }

        public IDisposable Subscribe(IObserver<ProfileManagerState> observer) => changes.Subscribe(observer);
    }
}

namespace Ralvania.Profiles.Synchronization
{
    public interface ISyncProfileManager : IEnumerable<IProfile>
    {
        UniTask SynchronizedUpdate(IProfile profile, CancellationToken cancellationToken = default);
    }
}

namespace Ralvania.Profiles.Synchronization.Metadata
{
    /// <summary>
    /// Metadata that travels with the profile when it is synchronized.
    /// </summary>
    public interface IProfileCloudMetadata : IProfileMetadata
    {
    }
}

namespace Ralvania.Profiles.Storage
{
    using VALROVIA.Persistence;

    [Serializable]
    public class ProfileManagerState
    {
        public List<Profile> profiles = new List<Profile>();
    }

    /// <summary>
    /// On Initialize restores the saved state, then saves every state that is published.
    /// </summary>
    public class ProfileManagerStorer
    {
        /// <summary>
        /// Key of the serialized state in storage; a different key would leave earlier saves
        /// unread.
        /// </summary>
        public const string storageKey = "Profiles.State";

        private readonly IStateable<ProfileManagerState> stateable;
        private readonly IObservable<ProfileManagerState> observable;
        private readonly IFullDataStorage storage;
        private readonly JsonSerializor serializer = new JsonSerializor();

        public ProfileManagerStorer(IStateable<ProfileManagerState> stateable, IObservable<ProfileManagerState> observable, IFullDataStorage storage)
        {
            this.stateable = stateable;
            this.observable = observable;
            this.storage = storage;
        }

        public void Initialize()
        {
            // With no saved state, the manager keeps its empty list.
            if (storage.HasKey(storageKey))
            {
                stateable.SetState(serializer.Deserialize<ProfileManagerState>(storage.GetString(storageKey)));
            }
            // Saving happens only when a state is published, which is on SynchronizedUpdate.
            observable.Subscribe(state => storage.SetString(storageKey, serializer.Serialize(state)));
        }
    }
}

namespace Ralvania.Profiles.Session
{
    public interface IProfilePlaySession
    {
        void Pause();
    }

    public class ProfilePlaySession : IProfilePlaySession
    {
        public IProfile Profile { get; }
        public bool Paused { get; private set; }

        public ProfilePlaySession(IProfile profile)
        {
            Profile = profile;
        }

        public void Pause()
        {
            Paused = true;
        }
    }

    public interface IProfileSession
    {
        IProfile Profile { get; }
        IProfilePlaySession PlaySession { get; }
        UniTask<IProfilePlaySession> Start();
        UniTask<IProfilePlaySession> Reload();
        UniTask<IProfilePlaySession> Quit();
        UniTask<IProfilePlaySession> TearDown();
    }

    /// <summary>
    /// A profile's session, in which play sessions start, reload and quit.
    /// </summary>
    public abstract class ProfileSession : IProfileSession
    {
        protected ProfileSession(IProfile profile)
        {
            Profile = profile;
        }

        public IProfile Profile { get; }
        public IProfilePlaySession PlaySession { get; protected set; }

        public abstract UniTask<IProfilePlaySession> Start();
        public abstract UniTask<IProfilePlaySession> Reload();
        public abstract UniTask<IProfilePlaySession> Quit();

        /// <summary>
        /// Ends the session: a running play session is paused, cleared and given back.
        /// </summary>
        public virtual UniTask<IProfilePlaySession> TearDown()
        {
            // Holding the reference before clearing lets the caller still reach the paused play
            // session; with none running, null is given back.
            var released = PlaySession;
            released?.Pause();
            PlaySession = null;
            return UniTask.FromResult(released);
        }
    }

    public interface IProfileSessionManager
    {
        IProfileSession GetCurrent();
    }

    public abstract class ProfileSessionManager : IProfileSessionManager
    {
        private readonly IProfileManager profileManager;
        private IProfileSession current;

        protected ProfileSessionManager(IProfileManager profileManager)
        {
            this.profileManager = profileManager;
        }

        public IProfileSession GetCurrent() => current;

        /// <summary>
        /// Makes the session of the profile with that id the current one.
        /// </summary>
        public IProfileSession Open(string profileId)
        {
            // Whatever Get returns for the id is passed on to the subclass as it is, and the new
            // session takes the place of the current one.
            current = CreateProfileContext(profileManager.Get(profileId));
            return current;
        }

        protected abstract IProfileSession CreateProfileContext(IProfile profile);
    }
}

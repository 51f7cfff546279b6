/*
 * Subclass of the library ProfileManagerStorer that passes the same three dependencies to its base
 * and also implements Zenject's IInitializable.
 */
using VALROVIA.Core;
using VALROVIA.Persistence;
using Zenject;

namespace TalreLin.AccountServices.Profiles
{
    using Ralvania.Profiles.Storage;

    public class ProfileManagerStorer : Ralvania.Profiles.Storage.ProfileManagerStorer, IInitializable
    {
        public ProfileManagerStorer(
            IStateable<ProfileManagerState> stateable,
            System.IObservable<ProfileManagerState> observable,
            IFullDataStorage storage)
            : base(stateable, observable, storage)
        {
        }

        /// <summary>
        /// The explicit IInitializable implementation lets Zenject's initialize phase run the base
        /// class's Initialize.
        /// </summary>
        void IInitializable.Initialize()
        {
            base.Initialize();
        }
    }
}

/*
 * Defines the user types and keeps the current type in step with sign-in. UserTypeManager listens
 * to the login controller, maps a signed-in user to AuthentifiedUser and no user to LoggedOut, and
 * passes every assignment to each observer in list order.
 */
using System;
using System.Collections.Generic;
using VALROVIA.Backend.UserBackend;
using VALROVIA.LoginAccess;
using Zenject;

namespace TalreLin.AccountServices.Login
{
    public enum UserType { LoggedOut, ProfileUser, AuthentifiedUser, Teacher }

    public interface IUserTypeManager
    {
        UserType UserType { get; }
    }

    public interface IUserTypeObserver
    {
        void OnUserType(UserType userType);
    }
}

namespace TalreLin.AccountServices.Login.Controllers
{
    /// <summary>
    /// Follows the signed-in user (LoggedOut or AuthentifiedUser) and tells every observer each time
    /// the user type is set.
    /// </summary>
    public class UserTypeManager : IUserTypeManager, IInitializable, IDisposable
    {
        private readonly ILoginAccessController loginAccessController;
        private readonly List<IUserTypeObserver> observers;
        /// <summary>
        /// Starts as LoggedOut, the enum's first value, until Initialize sets it.
        /// </summary>
        private UserType userType;

        public UserTypeManager(ILoginAccessController loginAccessController, List<IUserTypeObserver> observers)
        {
            this.loginAccessController = loginAccessController;
            this.observers = observers;
        }

        public UserType UserType
        {
            get => userType;
            set
            {
                // There is no comparison with the old value, so setting the same type again still
                // notifies every observer.
                userType = value;
                foreach (var observer in observers)
                {
                    observer.OnUserType(value);
                }
            }
        }

        public void Initialize()
        {
            loginAccessController.OnCurrentUserChanged += OnCurrentUserChanged;
            // Subscribing first and then applying the current user gives observers a starting type
            // and misses no change in between.
            OnCurrentUserChanged(loginAccessController.CurrentUser);
        }

        private void OnCurrentUserChanged(IUserInfo currentUser)
        {
            UserType = currentUser == null ? UserType.LoggedOut : UserType.AuthentifiedUser;
        }

        public void Dispose()
        {
            // Unsubscribes so the login controller stops calling into this manager once it is
            // disposed.
            loginAccessController.OnCurrentUserChanged -= OnCurrentUserChanged;
        }
    }
}

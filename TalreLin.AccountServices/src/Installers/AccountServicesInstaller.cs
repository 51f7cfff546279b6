/*
 * Registers the account services with Zenject for one scene. Objects set in the inspector are
 * bound as the given instances, and the rest are AsSingle, so the container builds one of each on
 * demand and hands the same object to every consumer. BindInterfacesTo exposes a class only
 * through its interfaces, while BindInterfacesAndSelfTo also lets it be resolved by its own type.
 * Settings objects are bound as instances so that classes built by the container can take them as
 * constructor arguments.
 */
using Ralvania.Family.UserDialogSystem;
using Ralvania.Profiles;
using TalreLin.AccountServices.AppCatalog;
using TalreLin.AccountServices.Backend;
using TalreLin.AccountServices.Diagnostics;
using TalreLin.AccountServices.ExplorationMode;
using TalreLin.AccountServices.Login.Controllers;
using TalreLin.AccountServices.Profiles;
using TalreLin.AccountServices.Profiles.Views;
using TalreLin.AccountServices.TeacherAccess;
using TalreLin.Transitions;
using UnityEngine;
using VALROVIA.Backend.OAuth;
using VALROVIA.Backend.UserBackend.Testing;
using VALROVIA.Glocalization;
using VALROVIA.LoginAccess;
using VALROVIA.Persistence;
using Zenject;

namespace TalreLin.AccountServices.Installers
{
    /// <summary>
    /// Binds the account services of a scene: sign-in through the OAuth and user service stubs,
    /// user types, locales, profiles and their sessions, teacher and exploration modes, dialogs,
    /// connection check and deep links.
    /// </summary>
    public class AccountServicesInstaller : MonoInstaller
    {
        [SerializeField]
        private OAuthManagerStub oAuthManager;
        [SerializeField]
        private UserServiceStub userService;
        [SerializeField]
        private string storageKeyPrefix = "AccountServices/";
        [SerializeField]
        private LoginAccessController.Settings loginSettings;
        [SerializeField]
        private ConnectionChecker.Settings connectionSettings;
        [SerializeField]
        private LocaleManager.Settings localeSettings;
        [SerializeField]
        private AppCatalogSettings appCatalogSettings;
        [SerializeField]
        private DiagnosticsFolderReportBuilder.Settings reportBuilderSettings;
        [SerializeField]
        private ProfileAvatarBundle profileAvatarBundle;
        [SerializeField]
        private UserDialogManager userDialogManager;
        [SerializeField]
        private ExplorationModeDialogController explorationModeDialogController;

        /// <summary>
        /// The commands that profile sessions run.
        /// </summary>
        public ProfileSessionCommandManager.Session.Settings sessionSettings = new ProfileSessionCommandManager.Session.Settings();

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<OAuthManagerStub>().FromInstance(oAuthManager);
            // The stub's settings are bound on their own, so services can ask for them without
            // going through the stub.
            Container.BindInstance(oAuthManager.Settings);
            Container.BindInterfacesTo<OAuthenticator>().AsSingle();
            Container.BindInterfacesAndSelfTo<DeepLinkListener>().AsSingle();
            Container.BindInterfacesAndSelfTo<UserServiceStub>().FromInstance(userService);
            Container.BindInterfacesTo<NetworkStub>().AsSingle();
            // Built here with the inspector prefix rather than by the container, then bound
            // through its interfaces only.
            Container.BindInterfacesTo<DataPersistence>().FromInstance(new DataPersistence(storageKeyPrefix));
            Container.BindInstance(loginSettings);
            Container.BindInterfacesTo<LoginAccessController>().AsSingle();
            Container.BindInterfacesTo<AuthenticatorBinder>().AsSingle();
            Container.BindInterfacesTo<NetworkStubBinder>().AsSingle();

            Container.BindInterfacesAndSelfTo<UserTypeManager>().AsSingle();
            Container.BindInterfacesTo<OAuthUserTypeParameterBinder>().AsSingle();
            Container.BindInterfacesTo<OAuthLocaleParameterBinder>().AsSingle();
            Container.BindInstance(localeSettings);
            Container.BindInterfacesAndSelfTo<LocaleManager>().AsSingle();

            // One ProfileManager serves all of its interfaces, so ProfileManagerStorer's stateable
            // and observable are this same object, and the state it saves is the one the manager
            // publishes.
            Container.BindInterfacesAndSelfTo<ProfileManager>().AsSingle();
            Container.BindInterfacesTo<ProfileManagerStorer>().AsSingle();
            Container.BindInstance(profileAvatarBundle);
            Container.BindInterfacesTo<ProfileSettingsPatcher>().AsSingle();
            Container.BindInstance(sessionSettings);
            // The session commands come from the inspector rather than the container, so they are
            // queued for injection to get their dependencies before first use; unset commands are
            // skipped.
            foreach (var command in new[] { sessionSettings.start, sessionSettings.reload, sessionSettings.quit, sessionSettings.tearDown })
                if (command != null) Container.QueueForInject(command);
            Container.BindInterfacesAndSelfTo<TransitionerManager>().AsSingle();
            // Takes the sessionSettings and the TransitionerManager bound just above.
            Container.BindInterfacesTo<ProfileSessionFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<ProfileSessionCommandManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<TeacherMode>().AsSingle();
            Container.BindInterfacesAndSelfTo<TeacherModeViewController>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExplorationMode.ExplorationMode>().AsSingle();
            Container.BindInstance(explorationModeDialogController);
            // Bound only as IUserDialogManager, so a request for the concrete UserDialogManager
            // class is not served by this binding.
            Container.Bind<IUserDialogManager>().FromInstance(userDialogManager);
            // The inspector-filled settings can be reached only as IAppCatalogSettings.
            Container.BindInterfacesTo<AppCatalogSettings>().FromInstance(appCatalogSettings);

            Container.BindInstance(connectionSettings);
            Container.BindInterfacesAndSelfTo<ConnectionChecker>().AsSingle();
            Container.BindInterfacesAndSelfTo<DeepLinkManager>().AsSingle();
            Container.BindInstance(reportBuilderSettings);
        }
    }
}

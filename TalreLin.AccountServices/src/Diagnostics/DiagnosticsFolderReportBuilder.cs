/*
 * Extends the shared folder report builder with account metadata. The current user id, the user
 * type and the current profile id are yielded first, then all of the base metadata.
 */
using System.Collections.Generic;
using TalreLin.AccountServices.Login;
using Ralvania.Profiles.Session;
using VALROVIA.LoginAccess;

namespace TalreLin.AccountServices.Diagnostics
{
    public class DiagnosticsFolderReportBuilder : TalreLin.Diagnostics.Reports.DiagnosticsFolderReportBuilder
    {
        private readonly ILoginAccessController loginAccessController;
        private readonly IUserTypeManager userTypeManager;
        private readonly IProfileSessionManager profileSessionManager;

        public DiagnosticsFolderReportBuilder(Settings settings,
            ILoginAccessController loginAccessController,
            IUserTypeManager userTypeManager,
            IProfileSessionManager profileSessionManager) : base(settings)
        {
            this.loginAccessController = loginAccessController;
            this.userTypeManager = userTypeManager;
            this.profileSessionManager = profileSessionManager;
        }

        public override IEnumerable<KeyValuePair<string, string>> GetMetadata()
        {
            // Yields "none" when no user is logged in, so the userId entry is always present.
            yield return new KeyValuePair<string, string>("userId",
                loginAccessController.CurrentUser != null ? loginAccessController.CurrentUser.Id : "none");
            yield return new KeyValuePair<string, string>("userType", userTypeManager.UserType.ToString());
            // Yields "none" when there is no current profile session.
            yield return new KeyValuePair<string, string>("currentProfile",
                profileSessionManager.GetCurrent() != null ? profileSessionManager.GetCurrent().Profile.Id : "none");

            // GetMetadata is an iterator, so every value, these base entries included, is read
            // only when the caller enumerates the result, not when the method is called.
            foreach (var entry in base.GetMetadata())
            {
                yield return entry;
            }
        }
    }
}

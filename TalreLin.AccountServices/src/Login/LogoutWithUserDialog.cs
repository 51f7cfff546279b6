/*
 * Signs the user out from a view, reports a failed sign-out in a choice dialog and closes the view
 * after a pause.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Ralvania.Family.UserDialogSystem;
using TalreLin.AccountServices.Localization;
using TalreLin.AccountServices.UserDialog.Choice;
using valrovia.ViewSystem;
using VALROVIA.LoginAccess;

namespace TalreLin.AccountServices.Login.Utilities
{
    public static class LoginAccessDialogs
    {
        /// <summary>
        /// Signs out while the view shows; a failure is told in a dialog. The view closes
        /// closeDelaySeconds after.
        /// </summary>
        public static async UniTask LogoutWithUserDialog(this ILoginAccessController loginAccessController, IView view,
            IUserDialogManager userDialogManager, int closeDelaySeconds, bool forceLogout, CancellationToken cancellationToken = default)
        {
            // Only LoginAccessException is turned into a dialog; any other exception leaves the
            // method with the view still shown.
            try
            {
                await loginAccessController.Logout(cancellationToken, forceLogout);
            }
            catch (LoginAccessException)
            {
                // The dialog is awaited, so the closing delay starts only once the dialog's
                // observable ends.
                await userDialogManager.RequestChoice(LegacyLocalizationManager.Get("TalreLin.Logout.Title"),
                    LegacyLocalizationManager.Get("TalreLin.Logout.Failed"), LegacyLocalizationManager.Get("TalreLin.Ok"))
                    .ToUniTask(cancellationToken: cancellationToken);
            }
            // Example: with closeDelaySeconds 2, the view hides two seconds after the logout or
            // the dialog ends; a cancellation during the delay throws OperationCanceledException
            // and leaves the view visible.
            await UniTask.Delay(TimeSpan.FromSeconds(closeDelaySeconds), cancellationToken);
            view.SetVisible(false);
        }
    }
}

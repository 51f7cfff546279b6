using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Ralvania.Family.UserDialogSystem;
using TalreLin.AccountServices.Localization;
using TalreLin.AccountServices.UserDialog.Choice;

namespace TalreLin.AccountServices.TeacherAccess
{
    public class TeacherMode
    {
        public bool Active { get; set; }
    }

    /// <summary>
    /// Asks whether a teacher is there before a teacher's feature is used.
    /// </summary>
    public class TeacherModeViewController
    {
        private readonly IUserDialogManager userDialogManager;

        public TeacherModeViewController(IUserDialogManager userDialogManager)
        {
            this.userDialogManager = userDialogManager;
        }

        /// <summary>
        /// Completes when access is granted; a refusal ends it as cancelled.
        /// </summary>
        public async UniTask RequestAccess(CancellationToken cancellationToken = default)
        {
            var granted = await userDialogManager.RequestChoice(LegacyLocalizationManager.Get("TalreLin.TeacherAccess.Title"),
                    LegacyLocalizationManager.Get("TalreLin.TeacherAccess.Question"), LegacyLocalizationManager.Get("TalreLin.Yes"),
                    LegacyLocalizationManager.Get("TalreLin.No"))
                .ToUniTask(cancellationToken: cancellationToken);
            if (!granted)
            {
                throw new OperationCanceledException("Teacher access refused");
            }
        }
    }
}

/*
 * Handles confirmation of the outdated-app dialog by opening the app catalog address, and first
 * asks for teacher access when teacher mode is off.
 */
using Cysharp.Threading.Tasks;
using TalreLin.AccountServices.AppCatalog;
using TalreLin.AccountServices.StatusMenu.Views;
using TalreLin.AccountServices.TeacherAccess;
using UnityEngine;
using Zenject;

namespace TalreLin.AccountServices.StatusMenu.Controllers
{
    /// <summary>
    /// Controls the OutdatedAppDialogView
    /// </summary>
    public class OutdatedAppDialogController : MonoBehaviour
    {
        [Inject]
        private TeacherMode teacherMode;
        [Inject]
        private TeacherModeViewController teacherAccess;
        [Inject]
        private readonly IAppCatalogSettings appCatalogSettings;

        [SerializeField]
        private LoginAccessSimpleDialogView simpleDialogView = null;

        public void Start()
        {
            simpleDialogView.OnValidate += OnValidated;
        }

        private async void OnValidated()
        {
            // When teacher mode is off, the access request runs first. The second check then lets
            // the catalog open only if access was granted.
            if (!teacherMode.Active)
                await RequestTeacherAccess();

            if (teacherMode.Active)
                Application.OpenURL(appCatalogSettings.AppCatalog);
        }

        private async UniTask RequestTeacherAccess()
        {
            // SuppressCancellationThrow turns cancellation into a true result instead of an
            // exception. Teacher mode is switched on only when the request completes without being
            // canceled, and destroying this component mid-request counts as canceled.
            if (! await teacherAccess.RequestAccess(this.GetCancellationTokenOnDestroy()).SuppressCancellationThrow())
                teacherMode.Active = true;
        }

        public void OnDestroy()
        {
            simpleDialogView.OnValidate -= OnValidated;
        }

        public void DisplayDialog()
        {
            // Showing the view lets the user validate it, which triggers OnValidated through the
            // subscription made in Start.
            simpleDialogView.SetVisible(true);
        }
    }
}

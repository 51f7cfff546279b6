/*
 * Starts the logout dialog flow whenever the attached simple dialog view becomes visible.
 */
using Cysharp.Threading.Tasks;
using TalreLin.AccountServices.Login.Utilities;
using System.Threading;
using UnityEngine;
using VALROVIA.LoginAccess;
using Zenject;

namespace TalreLin.AccountServices.StatusMenu.Controllers
{
    using TalreLin.AccountServices.StatusMenu.Views;
    using Ralvania.Family.UserDialogSystem;
    using valrovia.ViewSystem;

    public class LogoutLoginAccessDialogController : MonoBehaviour
    {
        private CancellationTokenSource selfCancellation;

        [SerializeField]
        private LoginAccessSimpleDialogView simpleDialogView = null;

        [Inject]
        private ILoginAccessController loginAccessController = null;
        [Inject]
        private IUserDialogManager userDialog;

        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so the handler runs only while this
            // component exists.
            simpleDialogView.OnVisibleChange += OnVisibleChange;
        }

        private void OnDestroy()
        {
            simpleDialogView.OnVisibleChange -= OnVisibleChange;
        }
        
        private void OnVisibleChange(IView obj)
        {
            // Hiding the view does nothing. The returned task is not awaited, and the token from
            // GetCancellationTokenOnDestroy cancels the flow if this component is destroyed.
            if (obj.Visible)
                loginAccessController.LogoutWithUserDialog(simpleDialogView, userDialog, 1, true, 
                    this.GetCancellationTokenOnDestroy());
        }
    }
}

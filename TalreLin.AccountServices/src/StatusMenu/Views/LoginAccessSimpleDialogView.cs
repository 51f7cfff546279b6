using System;
using valrovia.ViewSystem;

namespace TalreLin.AccountServices.StatusMenu.Views
{
    /// <summary>
    /// A status-menu dialog with one validate button, which calls Validate.
    /// </summary>
    public class LoginAccessSimpleDialogView : View
    {
        public event Action OnValidate;

        public void Validate()
        {
            OnValidate?.Invoke();
        }
    }
}

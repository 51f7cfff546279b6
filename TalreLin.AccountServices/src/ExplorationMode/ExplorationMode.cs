using Ralvania.Family.UserDialogSystem;
using TalreLin.AccountServices.Localization;
using TalreLin.AccountServices.UserDialog.Choice;
using UniRx;
using UnityEngine;
using Zenject;

namespace TalreLin.AccountServices.ExplorationMode
{
    /// <summary>
    /// On while the app is explored without a teacher's account.
    /// </summary>
    public class ExplorationMode
    {
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Tells the user that what was clicked is not available while exploring.
    /// </summary>
    public class ExplorationModeDialogController : MonoBehaviour
    {
        [Inject]
        private IUserDialogManager userDialogManager;

        public void OnExplorationModeVisibleComponentSelection()
        {
            userDialogManager.RequestChoice(LegacyLocalizationManager.Get("TalreLin.ExplorationMode.Title"),
                LegacyLocalizationManager.Get("TalreLin.ExplorationMode.Message"), LegacyLocalizationManager.Get("TalreLin.Ok")).Subscribe();
        }
    }
}

/*
 * Holds shared values for cloud synchronization: the storage endpoint, the
 * OnApplicationResumedBlacklist names, and two fatal alerts. Each alert shows a localized message
 * with an OK button and quits the application once the alert emits its result, so the user cannot
 * keep playing after acknowledging. In the Unity editor, Application.Quit has no effect.
 */
using System.Collections.Generic;

using Ralvania.Family.UserDialogSystem;
using UniRx;
using Application = UnityEngine.Application;
using Object = UnityEngine.Object;

namespace Ralvania.Family.Synchronization
{
    public class RalvaniaFamilySynchronizerDefaults
    {
        public const string Url = "cloud.usercontent.example/v2/storage";

        public static IEnumerable<string> OnApplicationResumedBlacklist = new List<string>
        {
            "RalvaniaFamilyIntro",
            "RalvaniaFamilyGameMenu",
            "RalvaniaFamilyQuickGameMenu",
            "RalvaniaFamilyLaunchpad",
            "RalvaniaFamilyPurchaseMenu",
            "RalvaniaFamilyLoginMenu"
        };

        public static void DisplayOutdatedClientDialog()
        {
            // The manager is found by a scene search; if none exists, the next line throws before
            // any alert appears.
            RalvaniaFamilyManager manager = Object.FindObjectOfType<RalvaniaFamilyManager>();
            manager.UserDialogManager.RequestAlert(manager.LocalizeText("cloudstorage_outdated_client_popup_message"), manager.LocalizeText("ok"))
                .Subscribe(result =>
                {
                    Application.Quit();
                });
        }

        public static void DisplayMandatorySynchronizationFailedPopup()
        {
            // This reads the singleton rather than searching the scene; otherwise it follows the
            // same alert-then-quit flow as above.
            RalvaniaFamilyManager manager = RalvaniaFamilyManager.Instance;
            manager.UserDialogManager.RequestAlert(manager.LocalizeText("cloudstorage_mandatory_synchronization_failed"), manager.LocalizeText("ok"))
                .Subscribe(result =>
                {
                    Application.Quit();
                });
        }
    }
}

/*
 * Shows an alert dialog and reports its dismissal through an observable. RequestAlert packs the
 * message and the button text into a parameter dictionary and asks the dialog manager for a Unit
 * result. When a request subscribes, AlertUserDialog labels its button from "ok" and listens for
 * clicks. A click emits one Unit and completes, escape completes without a value, and disposing
 * the request unhooks the click listener and drops the observer.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Ralvania.Family.UserDialogSystem
{
    public static class AlertRequests
    {
        /// <summary>
        /// Shows a message with one button; the result comes once the button is pressed.
        /// </summary>
        public static IObservable<Unit> RequestAlert(this IUserDialogManager manager, string message, string ok)
        {
            return manager.Request<Unit>(new Dictionary<string, object> { { "message", message }, { "ok", ok } });
        }
    }

    /// <summary>
    /// A message and one button. Escape ends a cancellable request without a result.
    /// </summary>
    public class AlertUserDialog : UserDialog<Unit>
    {
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Text okLabel;

        private IObserver<Unit> observer;

        protected override void OnRequestSubscribed(IObserver<Unit> observer, Dictionary<string, object> parameters)
        {
            this.observer = observer;
            if (okLabel != null && parameters != null && parameters.ContainsKey("ok"))
            {
                okLabel.text = (string) parameters["ok"];
            }
            // OnRequestDisposed must undo this; otherwise, on the next request, one click would
            // run OnOk twice on the same observer.
            okButton.onClick.AddListener(OnOk);
        }

        private void OnOk()
        {
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        protected override void OnRequestDisposed()
        {
            okButton.onClick.RemoveListener(OnOk);
            observer = null;
        }

        protected override void OnRequestEscaped()
        {
            if (isWaitingForUser && cancellable)
            {
                observer.OnCompleted();
            }
        }
    }

    public class AlertUserDialogProvider : UserDialogProvider<Unit>
    {
    }
}

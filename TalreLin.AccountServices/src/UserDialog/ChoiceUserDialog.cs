/*
 * Asks the user a yes-or-no question through the dialog manager. RequestChoice packs the title,
 * message and button texts into the parameter dictionary that ChoiceUserDialog reads when a
 * request is subscribed. The dialog keeps that request's observer, answers it with true or false,
 * and completes it. It removes its button listeners and drops the observer when the request is
 * disposed.
 */
using System;
using System.Collections.Generic;
using Ralvania.Family.UserDialogSystem;
using UnityEngine;
using UnityEngine.UI;

namespace TalreLin.AccountServices.UserDialog.Choice
{
    public static class ChoiceRequests
    {
        /// <summary>
        /// Asks a question: true when ok is pressed, false for cancel. Without a cancel text there
        /// is only the ok button.
        /// </summary>
        public static IObservable<bool> RequestChoice(this IUserDialogManager manager, string title, string message, string ok, string cancel = null)
        {
            return manager.Request<bool>(new Dictionary<string, object>
            {
                { "title", title }, { "message", message }, { "ok", ok }, { "cancel", cancel },
            });
        }
    }

    /// <summary>
    /// A question with an ok and a cancel button; Escape answers cancel when it is offered.
    /// </summary>
    public class ChoiceUserDialog : Ralvania.Family.UserDialogSystem.UserDialog<bool>
    {
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Text okLabel;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Text cancelLabel;

        private IObserver<bool> observer;

        protected override void OnRequestSubscribed(IObserver<bool> observer, Dictionary<string, object> parameters)
        {
            this.observer = observer;
            // RequestChoice always sets all four keys, so these lookups find them, though "cancel"
            // may hold null.
            okLabel.text = (string) parameters["ok"];
            cancelLabel.text = (string) parameters["cancel"];
            cancelButton.gameObject.SetActive(cancellable);
            // These listeners are added on every subscription and removed in OnRequestDisposed, so
            // a reused dialog answers each request only once.
            okButton.onClick.AddListener(OnOk);
            cancelButton.onClick.AddListener(OnCancel);
        }

        private void OnOk() => Answer(true);

        private void OnCancel() => Answer(false);

        private void Answer(bool accepted)
        {
            // OnNext comes before OnCompleted so that an awaiter converting the observable
            // receives the value before the sequence ends.
            observer.OnNext(accepted);
            observer.OnCompleted();
        }

        protected override void OnRequestDisposed()
        {
            okButton.onClick.RemoveListener(OnOk);
            cancelButton.onClick.RemoveListener(OnCancel);
            observer = null;
        }

        protected override void OnRequestEscaped()
        {
            // Escape answers only while the dialog still waits for the user, and only when
            // cancelling is allowed.
            if (isWaitingForUser && cancellable)
            {
                Answer(false);
            }
        }
    }

    public class ChoiceUserDialogProvider : UserDialogProvider<bool>
    {
    }
}

/*
 * Base views for modal dialogs. UserDialog holds the waiting and cancellable flags and the title
 * and message text fields. UserDialog<T> turns showing a dialog into an observable of T; on
 * subscribe it fills those fields from a parameter dictionary and hands the observer to the
 * subclass, which emits the answer. Subclasses also decide what Escape and disposal do.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using valrovia.ViewSystem;

namespace Ralvania.Family.UserDialogSystem
{
    public class UserDialog : View, IUserDialog
    {
        [Header("User Dialog")]
        [SerializeField]
        protected bool isWaitingForUser;

        [SerializeField]
        protected bool cancellable;

        [SerializeField]
        protected Text title;
        [SerializeField]
        protected Text message;

        public bool IsWaitingForUser { get { return isWaitingForUser; } }

        public bool Cancellable { get { return cancellable; } }

        private MultipleAssignmentDisposable request = new MultipleAssignmentDisposable();

        /// <summary>
        /// This disposes the request holder and hides the view without destroying its GameObject.
        /// </summary>
        public void Dispose()
        {
            request.Dispose();
            SetVisible(false);
        }
    }

    public abstract class UserDialog<T> : UserDialog, IUserDialog<T>
    {
        public IObservable<T> DisplayRequest(Dictionary<string, object> parameters)
        {
            // This body runs on each subscription, not when DisplayRequest is called, so the view
            // changes only once someone subscribes.
            return Observable.Create<T>(observer =>
            {
                isWaitingForUser = true;
                cancellable = false;
                if (parameters != null)
                {
                    // The dialog is cancellable only when a "cancel" key exists with a non-null
                    // value; the value itself is not read here.
                    cancellable = parameters.ContainsKey("cancel") && parameters["cancel"] != null;
                }

                if (title != null)
                {
                    // The title object is hidden whenever there are no parameters or no "title"
                    // key.
                    title.gameObject.SetActive(parameters != null && parameters.ContainsKey("title"));
                }
                if (title != null && parameters != null && parameters.ContainsKey("title"))
                {
                    title.text = (string) parameters["title"];
                }
                            
                // Without a "message" key, the message keeps its previous text; a non-string value
                // for "title" or "message" throws InvalidCastException.
                if (parameters != null && parameters.ContainsKey("message"))
                {
                    message.text = (string) parameters["message"];
                }

                OnRequestSubscribed(observer, parameters);

                // Disposal clears the waiting flag before the subclass teardown, and AddTo ties
                // this disposable to the GameObject, so destroying the dialog also disposes it.
                return Disposable.Create(() =>
                {
                    isWaitingForUser = false;
                    OnRequestDisposed();
                }).AddTo(this);
            });
        }

        protected abstract void OnRequestSubscribed(IObserver<T> observer, Dictionary<string, object> parameters);

        protected abstract void OnRequestDisposed();

        protected abstract void OnRequestEscaped();

        protected virtual void Update()
        {
            // This fires on every Escape press while the component updates, whether or not a
            // request is waiting.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnRequestEscaped();
            }
        }
    }
}

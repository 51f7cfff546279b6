/*
 * Base for components that open a dialog answering with T. On Start the component registers with
 * the scene's UserDialogManager. For each subscription it instantiates a dialog prefab from
 * Resources, adding a new canvas when no container is set, and forwards the dialog's answer to the
 * subscriber. Half a second after the dialog is hidden, the instances are destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Ralvania.Family.UserDialogSystem
{
    public abstract class UserDialogProvider<T> : MonoBehaviour, IUserDialogProvider<T>
    {
        private IUserDialogManager manager;

        public UserDialogSettings settings;

        protected CompositeDisposable requests = new CompositeDisposable();

        [SerializeField]
        private string userDialogPrefabResourcePath;
        [SerializeField]
        private string canvasPrefabResourcePath;
        
        protected bool cancellable;

        public Type RequestType
        {
            get
            {
                return typeof(T);
            }
        }

        protected virtual void Start()
        {
            // A UserDialogManager must exist in the scene; without one, AddProvider throws
            // NullReferenceException.
            manager = FindObjectOfType<UserDialogManager>();
            manager.AddProvider(this);
        }

        protected virtual void OnDestroy()
        {
            // This Unity null check skips unregistering when the manager is gone or Start never
            // ran; disposing requests afterwards closes any dialogs still open.
            if (manager != null)
            {
                manager.RemoveProvider(this);
            }
            requests.Dispose();
        }

        public virtual IObservable<T> Request(Dictionary<string, object> parameters)
        {
            return Observable.Create<T>(o =>
            {
                Canvas instantiatedContainer = null;
                // With no container configured, a fresh canvas is created for each request and
                // destroyed together with its dialog.
                if (settings.UserDialogContainer == null)
                {
                    Canvas prefab = Resources.Load<Canvas>(canvasPrefabResourcePath);
                    instantiatedContainer = Instantiate(prefab);
                }

                UserDialog prefabUserDialog = Resources.Load<UserDialog>(userDialogPrefabResourcePath);
                UserDialog instantiatedUserDialog = Instantiate(prefabUserDialog, settings.UserDialogContainer != null ? settings.UserDialogContainer : instantiatedContainer.gameObject.transform);
                UserDialog<T> userDialog = instantiatedUserDialog as UserDialog<T>;
                // Unity's bool conversion is false when the prefab's component is not a
                // UserDialog<T>; the created objects are then scheduled for destruction and an
                // error is sent instead of a dialog.
                if (!userDialog)
                {
                    StartCoroutine(Destroy(instantiatedUserDialog, instantiatedContainer));
                    o.OnError(new InvalidOperationException("The prefab " + prefabUserDialog.name + " is not of the adequate type " + typeof(UserDialog<T>).Name));
                    return Disposable.Empty;
                }

                userDialog.SetVisible(true);
                // DoOnTerminate schedules destruction when the dialog completes or errors, before
                // the subscriber sees that end.
                IDisposable request = userDialog.DisplayRequest(parameters)
                    .DoOnTerminate(() => StartCoroutine(Destroy(userDialog, instantiatedContainer)))
                    .Subscribe(o);
                requests.Add(request); 
                
                return Disposable.Create(() =>
                {
                    // StartCoroutine needs a live, active provider, so cleanup is skipped when the
                    // provider is destroyed or inactive. Removing the request also disposes the
                    // dialog subscription.
                    if (this != null && gameObject != null && gameObject.activeInHierarchy)
                    {
                        StartCoroutine(Destroy(userDialog, instantiatedContainer));
                    }
                    requests.Remove(request);
                });
            });
        }

        private IEnumerator Destroy(UserDialog dialog, Canvas instantiatedContainer)
        {
            // The dialog is hidden first and destroyed after 0.5 s. The null checks cover objects
            // already destroyed, as when both termination and disposal started this coroutine.
            dialog.SetVisible(false);

            yield return new WaitForSeconds(0.5f);

            if (dialog != null)
            {
                Destroy(dialog.gameObject);
            }

            if (instantiatedContainer != null)
            {
                Destroy(instantiatedContainer.gameObject);
            }
        }
    }

    [Serializable]
    public class UserDialogSettings
    {
        [SerializeField]
        private Transform userDialogContainer;
        public Transform UserDialogContainer
        {
            get
            {
                return userDialogContainer;
            }
            set
            {
                userDialogContainer = value;
            }
        }

        /// <summary>
        /// A null container means each request creates and later destroys its own canvas.
        /// </summary>
        public UserDialogSettings(Transform userDialogContainer)
        {
            this.userDialogContainer = userDialogContainer;
        }
    }
}

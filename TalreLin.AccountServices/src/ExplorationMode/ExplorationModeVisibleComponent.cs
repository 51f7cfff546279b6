/*
 * When exploration mode is on, dims a UI object and redirects every click inside it. The event
 * trigger entries and button click handlers in its children are replaced, so any click raises
 * onExplorationModeVisibleComponentSelection, which a dialog controller found in the scene listens
 * to. If the mode is off at start, nothing is changed. The rewiring waits for the end of the
 * frame, and on destroy the handlers are cleared again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TalreLin.AccountServices.ExplorationMode
{
    public class ExplorationModeVisibleComponent : MonoBehaviour
    {
        /// <summary>
        /// Raised once for each click that this component redirects.
        /// </summary>
        public event Action onExplorationModeVisibleComponentSelection;

        /// <summary>
        /// Opacity applied through a CanvasGroup while exploration mode is on. At 0.45 the content
        /// stays visible but faded.
        /// </summary>
        [SerializeField] private float alpha = 0.45f;
        [Inject] private ExplorationMode explorationMode;
        [Inject] private ExplorationModeDialogController explorationModeDialogController;

        protected void Start()
        {
            Initialize();
        }

        /// <summary>
        /// The mode is checked only once, at Start, so switching exploration mode later has no
        /// effect on a component that has already started.
        /// </summary>
        protected virtual void Initialize()
        {
            if (!explorationMode.Enabled)
                return;

            // The injected controller is replaced by a scene search. If the scene has none, clicks
            // still raise the event but no controller is subscribed from here.
            explorationModeDialogController = FindObjectOfType<ExplorationModeDialogController>();

            if (explorationModeDialogController != null)
            {
                onExplorationModeVisibleComponentSelection += explorationModeDialogController
                    .OnExplorationModeVisibleComponentSelection;
            }

            // Reuses an existing CanvasGroup or adds one. Its alpha also fades all of the object's
            // children.
            var canvasGroup = gameObject.GetComponent<CanvasGroup>();

            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            canvasGroup.alpha = alpha;

            // The handlers are rewired after the frame has been drawn, so listeners that other
            // components added earlier in that frame are replaced too.
            StartCoroutine(LateInitializeCoroutine());
        }

        private IEnumerator LateInitializeCoroutine()
        {
            yield return new WaitForEndOfFrame();
            LateInitialize();
        }

        private void LateInitialize()
        {
            // Inactive children are included. Each trigger loses every entry, whatever its event
            // type, and gets a single pointer-click entry.
            foreach (var eventTrigger in gameObject.GetComponentsInChildren<EventTrigger>(true).ToList())
            {
                eventTrigger.triggers.RemoveRange(0, eventTrigger.triggers.Count);

                var triggerEntry = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.PointerClick,
                };

                triggerEntry.callback.AddListener((data) => { OnExplorationModeComponentSelection(); });

                eventTrigger.triggers.Add(triggerEntry);
            }

            foreach (var button in gameObject.GetComponentsInChildren<Button>(true))
            {
                button.onClick.RemoveAllListeners();

                // A fresh click event also drops listeners set in the inspector, which
                // RemoveAllListeners leaves in place.
                button.onClick = new Button.ButtonClickedEvent();

                // A button that also has an event trigger already reports its clicks through that
                // trigger's entry. It gets no listener here, so the event is not raised twice.
                if (button.gameObject.GetComponent<EventTrigger>() == null)
                {
                    button.onClick.AddListener(OnExplorationModeComponentSelection);
                }
            }
        }

        private void OnExplorationModeComponentSelection()
        {
            onExplorationModeVisibleComponentSelection?.Invoke();
        }

        private void OnDestroy()
        {
            // Unlike the rewiring pass, this cleanup reaches only active children.
            var eventTriggers = gameObject.GetComponentsInChildren<EventTrigger>().ToList();
            var buttons = gameObject.GetComponentsInChildren<Button>();

            foreach (var eventTrigger in eventTriggers)
            {
                eventTrigger.triggers.RemoveRange(0, eventTrigger.triggers.Count);
            }

            foreach (var button in buttons)
            {
                button.onClick.RemoveAllListeners();
            }

            // Unsubscribes the dialog controller that Initialize subscribed.
            if (explorationModeDialogController != null)
            {
                onExplorationModeVisibleComponentSelection -= explorationModeDialogController
                    .OnExplorationModeVisibleComponentSelection;
            }
        }
    }
}

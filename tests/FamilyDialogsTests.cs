/*
 * Tests the family alert dialogs. The constructor resets Host and builds a UserDialogManager that
 * routes requests through AlertUserDialogProvider to AlertUserDialog. A request spawns a dialog
 * from a prefab, under a new Canvas unless a container is set. Answering or cancelling completes
 * the request, and once EngineLoop moves forward 0.6 s, the dialog and its canvas are gone. The
 * cases also cover routing failures and synchronizer popups that ask the application to quit once
 * answered.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using Ralvania.Family;
using Ralvania.Family.Synchronization;
using Ralvania.Family.UserDialogSystem;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class FamilyDialogsTests
    {
        readonly UserDialogManager dialogs;

        public FamilyDialogsTests()
        {
            Host.Reset();
            dialogs = Host.Dialogs((typeof(AlertUserDialog), typeof(AlertUserDialogProvider)));
        }

        /// <summary>
        /// Reads a non-public Text field, by name, from whichever AlertUserDialog is currently
        /// found.
        /// </summary>
        static Text Field(string name) => (Text) Host.Get(Object.FindObjectOfType<AlertUserDialog>(), name);

        [Fact]
        public async Task AnAlertIsShownOnItsOwnCanvasAndDestroyedWhenAnswered()
        {
            var answer = dialogs.RequestAlert("Saved", "Fine").ToUniTask().AsTask();
            var dialog = Object.FindObjectOfType<AlertUserDialog>();
            Assert.True(dialog.Visible && dialog.IsWaitingForUser && !dialog.Cancellable);
            Assert.Equal("Canvas(Clone)", dialog.transform.parent.name);
            Assert.Equal(("Saved", "Fine"), (Field("message").text, Field("okLabel").text));
            // With no title given, the title object stays inactive.
            Assert.False(Field("title").gameObject.activeSelf);

            Host.Click<AlertUserDialog>("okButton");
            Assert.Equal(Unit.Default, await answer);
            Assert.False(dialog.Visible);
            // Advancing 0.6 s lets the close finish. The destroyed dialog then compares as false
            // through Unity's object truth test, its canvas is gone and no request remains.
            EngineLoop.NextFrame(0.6f);
            Assert.False(dialog);
            Assert.Null(Object.FindObjectOfType<Canvas>());
            Assert.Equal(0, dialogs.RequestCount);
        }

        [Fact]
        public async Task TitleCancelAndEscape()
        {
            var container = new GameObject("Popups").transform;
            // With a container set, the dialog is parented there instead of to a new canvas.
            Object.FindObjectOfType<AlertUserDialogProvider>().settings.UserDialogContainer = container;
            var parameters = new Dictionary<string, object> { { "title", "Oops" }, { "message", "Bad" }, { "cancel", "Back" } };
            var answer = dialogs.Request<Unit>(parameters).ToUniTask().AsTask();
            var dialog = Object.FindObjectOfType<AlertUserDialog>();
            Assert.Same(container, dialog.transform.parent);
            Assert.True(dialog.Cancellable && Field("title").gameObject.activeSelf);
            Assert.Equal("Oops", Field("title").text);

            // Escape is simulated and Update is sent by hand. The cancel faults the answer with
            // InvalidOperationException and stops the wait.
            Input.keysDown.Add(KeyCode.Escape);
            dialog.SendMessage("Update");
            await Assert.ThrowsAsync<InvalidOperationException>(() => answer);
            Assert.False(dialog.IsWaitingForUser);

            EngineLoop.NextFrame(0.6f);
            // With the prefab's title field cleared, a request that still carries a title must
            // show its message without failing.
            Host.Set(Resources.Load<AlertUserDialog>("UI/AlertUserDialog"), "title", null);
            dialogs.Request<Unit>(parameters).Subscribe();
            Assert.Equal("Bad", Field("message").text);
        }

        [Fact]
        public void RoutingFailures()
        {
            var duplicate = new GameObject("Second").AddComponent<AlertUserDialogProvider>();
            // Starting a second provider is refused with ArgumentException, as is an int request
            // with null parameters.
            Assert.Throws<ArgumentException>(() => duplicate.SendMessage("Start"));
            Assert.Throws<ArgumentException>(() => dialogs.Request<int>(null).Subscribe());

            // The prefab path now leads to a plain UserDialog, not an AlertUserDialog. The error
            // arrives through OnError as InvalidOperationException rather than being thrown.
            Resources.Add("UI/Wrong", new GameObject("Wrong").AddComponent<UserDialog>().gameObject);
            Host.Set(Object.FindObjectOfType<AlertUserDialogProvider>(), "userDialogPrefabResourcePath", "UI/Wrong");
            Exception error = null;
            dialogs.RequestAlert("m", "ok").Subscribe(_ => { }, e => error = e);
            Assert.IsType<InvalidOperationException>(error);
            // After the frame, neither the wrong dialog nor its canvas is left behind.
            EngineLoop.NextFrame(0.6f);
            Assert.Null(Object.FindObjectOfType<UserDialog>());
            Assert.Null(Object.FindObjectOfType<Canvas>());
        }

        [Fact]
        public void SynchronizerPopupsQuitOnceAnswered()
        {
            var manager = Host.Add<RalvaniaFamilyManager>("Family");
            Host.Set(manager, "userDialogManager", dialogs);

            RalvaniaFamilySynchronizerDefaults.DisplayOutdatedClientDialog();
            Assert.StartsWith("This version of the app is out of date", Field("message").text);
            // A quit is requested only once OK is clicked, one per popup, so the count goes from 0
            // to 1 and then to 2.
            Assert.Equal(0, Application.QuitRequests);
            Host.Click<AlertUserDialog>("okButton");
            Assert.Equal(1, Application.QuitRequests);

            EngineLoop.NextFrame(0.6f);
            RalvaniaFamilySynchronizerDefaults.DisplayMandatorySynchronizationFailedPopup();
            Assert.StartsWith("Your progress could not be saved", Field("message").text);
            Host.Click<AlertUserDialog>("okButton");
            Assert.Equal(2, Application.QuitRequests);
        }
    }
}

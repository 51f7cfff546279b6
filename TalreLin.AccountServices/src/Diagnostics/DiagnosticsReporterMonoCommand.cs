/*
 * Scene component whose Send method reports diagnostics tagged with the current scene name. It can
 * optionally first require an access request through the teacher mode controller.
 */
using System;
using Cysharp.Threading.Tasks;
using TalreLin.AccountServices.TeacherAccess;
using UnityEngine;
using Zenject;

namespace TalreLin.AccountServices.Diagnostics
{
    public class DiagnosticsReporterMonoCommand : MonoBehaviour
    {
        [SerializeField]
        bool accessControl;

        [Inject]
        DiagnosticsReporterViewController diagnosticsReporterViewController;
        [Inject]
        TeacherModeViewController teacherModeViewController;


        public void Send()
        {
            if (accessControl)
            {
                RequestAccessAsync();
            } else
            {
                SendInternal();
            }
        }

        async UniTask RequestAccessAsync()
        {
            // On a non-generic UniTask, SuppressCancellationThrow yields true when the task was
            // cancelled. The report is therefore sent only when the access request completes
            // without cancellation, and destroying this object cancels the request.
            if(!await teacherModeViewController.RequestAccess(this.GetCancellationTokenOnDestroy()).SuppressCancellationThrow()) 
                SendInternal();
        }

        private void SendInternal()
        {
            // The report is tagged with the scene name and asks for confirmation, because the
            // default value is used. Forget lets it run on without this method waiting for it.
            diagnosticsReporterViewController.SendReport($"Sent from {gameObject.scene.name}").Forget();
        }
    }
}

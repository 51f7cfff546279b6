/*
 * Command asset that leaves the profile session by loading a scene chosen from the injected user
 * type.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using TalreLin.Commands;
using UnityEngine.SceneManagement;

namespace TalreLin.AccountServices.Profiles
{
    using Login;
    using Login.Controllers;
    using Transitions;
    using UnityEngine;
    using Zenject;

    [CreateAssetMenu(
        menuName = "TalreLin/Account Services/Profiles/Create ProfileSessionQuitCommand",
        fileName = "ProfileSessionQuitCommand")]
    public class ProfileSessionQuitCommand : CommandScriptableObject
    {
        [Inject]
        private readonly IUserTypeManager userTypeManager;
        
        public override async UniTask Execute(CancellationToken cancellationToken = new CancellationToken(), System.IProgress<float> progress = null)
        {
            // Teachers go to "MainMenu" and every other user type to "ScLoginAccess". The
            // cancellation token and progress arguments are not passed to the scene load.
            await SceneManager.LoadSceneAsync(userTypeManager.UserType == UserType.Teacher ? "MainMenu" : "ScLoginAccess");
        }
    }
}

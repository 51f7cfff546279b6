/*
 * Empty abstract command asset type that profile-session commands can derive from, setting them
 * apart from other CommandScriptableObjects.
 */
using Cysharp.Threading.Tasks;
using TalreLin.Commands;
using UnityEngine.SceneManagement;

namespace TalreLin.AccountServices.Profiles
{
    using Transitions;
    using UnityEngine;
    using Zenject;

    public abstract class ProfileSessionCommand : CommandScriptableObject
    {
    }
}

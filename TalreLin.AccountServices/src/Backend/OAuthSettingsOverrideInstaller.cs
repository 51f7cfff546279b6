/*
 * Abstract scriptable installer that carries serialized OAuth settings and requires subclasses to
 * implement Override. Its own bindings only defer to the base installer.
 */
using UnityEngine;
using VALROVIA.Backend.OAuth;
using Zenject;

namespace TalreLin.AccountServices.Backend
{
    [CreateAssetMenu(menuName = "TalreLin/Account Services/Create OAuthScriptableSettings", fileName =
        "OAuthScriptableSettings")]
    public abstract class OAuthSettingsOverrideInstaller : ScriptableObjectInstaller
    {
        [SerializeField]
        OAuthSettings oAuthSettings;

        public abstract void Override();

        public override void InstallBindings()
        {
            base.InstallBindings();
        }
    }
}

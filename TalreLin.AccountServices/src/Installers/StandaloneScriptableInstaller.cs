using Zenject;

namespace TalreLin.AccountServices.Installers
{
    /// <summary>
    /// A scriptable installer whose bindings live in a container of their own, under the scene's,
    /// and which offers one T from it.
    /// </summary>
    public abstract class StandaloneScriptableInstaller<T> : ScriptableObjectInstaller
    {
        public T InstallStandalone(DiContainer sceneContainer)
        {
            var container = sceneContainer.CreateSubContainer();
            container.Inject(this);
            InstallBindings();
            return container.Resolve<T>();
        }
    }
}

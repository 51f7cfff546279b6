// Stand-in for Zenject's installers: the host (or Install) injects an installer, then calls InstallBindings.
using UnityEngine;

namespace Zenject
{
    public abstract class InstallerBase
    {
        [Inject]
        protected DiContainer Container;

        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container) => container.Instantiate<TDerived>().InstallBindings();
    }

    public abstract class Installer<TParam1, TDerived> : InstallerBase where TDerived : Installer<TParam1, TDerived>
    {
        public static void Install(DiContainer container, TParam1 param1) =>
            container.Instantiate<TDerived>(new object[] { param1 }).InstallBindings();
    }

    public class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container;

        /// <summary>
        /// Empty in this stub, unlike Zenject, whose base InstallBindings throws
        /// NotImplementedException.
        /// </summary>
        public virtual void InstallBindings() { }
        public virtual void Start() { }
    }

    public class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject]
        protected DiContainer Container;

        public virtual void InstallBindings() { }
    }
}

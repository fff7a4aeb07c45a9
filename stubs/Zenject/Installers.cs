// Replacement for Zenject's installers (Zenject): MonoInstaller, Installer<T>, ScriptableObjectInstaller<T> and
// SignalBusInstaller. A context injects an installer (its Container included) before calling InstallBindings.
using System;
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        [Inject] private DiContainer _container = null;

        protected DiContainer Container => _container;

        public virtual void InstallBindings()
        {
            throw new NotImplementedException($"{GetType().Name} does not override InstallBindings");
        }
    }

    public abstract class InstallerBase
    {
        [Inject] private DiContainer _container = null;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container)
        {
            container.Instantiate<TDerived>().InstallBindings();
        }
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject] private DiContainer _container = null;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }

    /// <summary>Gives the container (and, through parent buses, its sub-containers) a SignalBus to declare signals on.</summary>
    public class SignalBusInstaller : Installer<SignalBusInstaller>
    {
        public override void InstallBindings()
        {
            Container.InstallSignalBus();
        }
    }
}

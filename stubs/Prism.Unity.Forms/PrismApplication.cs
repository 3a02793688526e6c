// Stand-in for Prism.Unity's PrismApplication (Prism.Unity.Forms): a PrismApplicationBase whose
// container is a Unity container.
using System;
using Prism.Ioc;
using Unity;
using Unity.Resolution;

namespace Prism.Unity
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer initializer = null) : base(initializer)
        {
        }

        internal override IContainerExtension CreateContainerExtension() => new UnityContainerExtension();
    }

    /// <summary>The framework's container operations on a Unity container.</summary>
    internal sealed class UnityContainerExtension : IContainerExtension
    {
        /// <summary>
        /// Prism's own extension also registers instances and named types; this one maps only these
        /// four calls onto Unity.
        /// </summary>
        readonly IUnityContainer _container = new UnityContainer();

        public void Register(Type from, Type to) => _container.RegisterType(from, to);

        public void RegisterSingleton(Type from, Type to) => _container.RegisterSingleton(from, to);

        public object Resolve(Type type) => _container.Resolve(type);

        public object Resolve(Type type, Type dependencyType, object instance) =>
            _container.Resolve(type, new DependencyOverride(dependencyType, instance));
    }
}

/*
 * Resolves slot components from an Autofac lifetime scope and lets callers check a component's
 * registration before resolving it.
 */
using Autofac;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ComponentFactory
    {
        private readonly ILifetimeScope _lifetimeScope;

        public ComponentFactory(ILifetimeScope lifetimeScope)
        {
            _lifetimeScope = lifetimeScope;
        }

        public bool IsRegistered<T>() where T : SlotComponentBase
        {
            return _lifetimeScope.IsRegistered<T>();
        }

        public T Create<T>() where T : SlotComponentBase
        {
            // Autofac's Resolve throws for unregistered types, which is why callers may check
            // IsRegistered first.
            return _lifetimeScope.Resolve<T>();
        }

        public SlotComponentBase Create(System.Type componentType)
        {
            // Because of "as", a resolved object that is not a SlotComponentBase comes back as
            // null instead of throwing.
            return _lifetimeScope.Resolve(componentType) as SlotComponentBase;
        }
    }
}

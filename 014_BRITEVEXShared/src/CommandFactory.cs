/*
 * Resolves each requested type from the Autofac component context it was given, so Get<T> returns
 * whatever the container has registered for T.
 */
using Autofac;
using SF.Common;

namespace BRITEVEX.Shared
{
    public class CommandFactory : ICommandFactory
    {
        private readonly IComponentContext _componentContext;

        public CommandFactory(IComponentContext componentContext)
        {
            _componentContext = componentContext;
        }

        public T Get<T>()
        {
            return _componentContext.Resolve<T>();
        }
    }
}

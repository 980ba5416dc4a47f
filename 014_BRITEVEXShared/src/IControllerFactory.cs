/*
 * Starts building a controller of type T, with or without a parameter, optionally in a given
 * Autofac lifetime scope, which is null by default.
 */
using Autofac;
using SF.Common.Controllers;
using SF.Common.Controllers.Infra;

namespace BRITEVEX.Shared
{
    public interface IControllerFactory
    {
        ControllerBuilder<T> CreateEx<T>(ILifetimeScope scope = null) where T : ControllerBase;
        ControllerBuilder<T> CreateEx<T>(object parameter, ILifetimeScope scope = null) where T : ControllerBase;
        /// <summary>
        /// TParam keeps the parameter's static type, while the other overload takes the parameter
        /// as object.
        /// </summary>
        ControllerBuilder<T> CreateEx<T, TParam>(TParam parameter, ILifetimeScope scope = null) where T : ControllerBase;
    }
}

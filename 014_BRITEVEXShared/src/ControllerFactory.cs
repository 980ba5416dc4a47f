/*
 * Resolves controllers of type T from an Autofac lifetime scope and wraps each one in a
 * ControllerBuilder. The caller's scope is used when given, otherwise the one passed to the
 * constructor. The parameter overloads pass one constructor argument to Autofac as a
 * TypedParameter.
 */
using SF.Common.Controllers;
using System;
using Autofac;
using Autofac.Core;
using SF.Common.Controllers.Infra;
using SF.Common.Logging;

namespace BRITEVEX.Shared
{
	public class ControllerFactory : IControllerFactory
	{
		static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("ControllerFactory");

		private readonly ILifetimeScope _scope;

		public ControllerFactory(ILifetimeScope scope)
		{
			_scope = scope;
		}

		public ControllerBuilder<T> CreateEx<T>(ILifetimeScope scope = null) where T : ControllerBase
		{
			scope = scope ?? _scope;
			Log.Debug("Creating '{0}' in '{1}' scope", typeof(T).Name, scope.Tag);
		
			return new ControllerBuilder<T>(scope.Resolve<T>());
		}

		/// <summary>
		/// The argument is matched by its runtime type, so a derived instance is offered as the
		/// derived type. A null parameter throws here, at GetType.
		/// </summary>
		public ControllerBuilder<T> CreateEx<T>(object parameter, ILifetimeScope scope = null) where T : ControllerBase
		{
			return CreateEx<T>(parameter.GetType(), parameter, scope);
		}

		/// <summary>
		/// The argument is matched by the declared TParam rather than its runtime type, so it also
		/// binds to a base-type constructor argument.
		/// </summary>
		public ControllerBuilder<T> CreateEx<T, TParam>(TParam parameter, ILifetimeScope scope = null) where T : ControllerBase
		{
			return CreateEx<T>(typeof(TParam), parameter, scope);
		}

		private ControllerBuilder<T> CreateEx<T>(Type paramType, object parameter, ILifetimeScope scope = null) where T : ControllerBase
		{			
			scope = scope ?? _scope;

			Log.Debug(LogCategory.Default.UnionWith(LogCategory.Reflection), "Creating '{0}' in '{1}' scope", typeof(T).Name, scope.Tag);

			return new ControllerBuilder<T>(scope.Resolve<T>(new TypedParameter(paramType, parameter)));
		}
	}
}

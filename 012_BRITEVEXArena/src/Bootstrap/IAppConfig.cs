/*
 * Startup settings: two HockeyApp ids and extra Autofac modules to register.
 */
using Autofac;
using System.Collections.Generic;

namespace BRITEVEX.Arena.Bootstrap
{
    public interface IAppConfig
    {
        string HockeyAppId { get; }

        string ExtraHockeyAppId { get; }

        IEnumerable<Module> AdditionalModules { get; }
    }
}

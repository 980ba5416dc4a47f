/*
 * Registers the popup command closed over four result types with the Autofac builder, so each of
 * these ShowGenericPopupCommand variants can be resolved with its constructor dependencies.
 */
using Autofac;

namespace SOLMETOR.Areas.Generic
{
	using BRITEVEX.Shared.Common.Views;

	public static class GenericModule
    {
        public static void Load(ContainerBuilder builder)
        {
            builder.RegisterType<ShowGenericPopupCommand<System.Action>>();
            builder.RegisterType<ShowGenericPopupCommand<Evtero.Unit>>();
            builder.RegisterType<ShowGenericPopupCommand<YesNoPopupResult>>();
            builder.RegisterType<ShowGenericPopupCommand<GenericPopupResult>>();
        }
    }
}

/*
 * Registers the special bonus service as itself, and the bonus API under every interface it
 * implements, in an Autofac container builder.
 */
using Autofac;
using SOLMETOR.Areas.Bonus;
using BRITEVEX.Shared.API.Bonus;

namespace SOLMETOR.Areas.Bonus
{
    public static class BonusModule
    {
        public static void Load(ContainerBuilder builder)
        {
            builder.RegisterType<SpecialBonusService>();
            builder.RegisterType<BonusApi>().AsImplementedInterfaces();
        }
    }
}

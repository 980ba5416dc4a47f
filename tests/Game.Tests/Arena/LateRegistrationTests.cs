using Autofac;
using BRITEVEX.Arena;
using DynamicConfig;
using Xunit;

namespace Game.Tests.Arena
{
    public class LateRegistrationTests
    {
        private class NeedsConfig
        {
            public NeedsConfig(IDynamicConfig config)
            {
                Config = config;
            }

            public IDynamicConfig Config { get; }
        }

        [Fact]
        public void TheStageConfigRegisteredAfterTheBuildReachesServicesResolvedLater()
        {
            var builder = new ContainerBuilder();
            builder.RegisterSource(new LateRegistrationSource());
            builder.RegisterType<NeedsConfig>().SingleInstance();
            var container = builder.Build();
            var config = DynamicConfigFactory.CreateConfig(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("a: 1\n")));

            container.Register(b => b.RegisterInstance(config));

            Assert.Same(config, container.Resolve<NeedsConfig>().Config);
            using (var scope = container.BeginLifetimeScope("Auth"))
            {
                Assert.Same(config, scope.Resolve<IDynamicConfig>());
            }
        }
    }
}

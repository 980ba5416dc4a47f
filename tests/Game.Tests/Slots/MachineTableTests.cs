using System;
using System.Linq;
using Autofac;
using SOLMETOR.Areas.Machine.Components;
using VDS.Areas.MachineScreen;
using Xunit;

namespace Game.Tests.Slots
{
    /// <summary>
    /// The table of machines the game can launch: each listed machine builds its component list,
    /// machine-specific components take the place of the classic ones, and others are refused.
    /// </summary>
    public class MachineTableTests
    {
        [Fact]
        public void EveryListedMachineBuildsItsComponentsAndAnUnlistedOneIsRefused()
        {
            using (var container = new ContainerBuilder().Build())
            using (var table = new MachineTable(new ComponentFactory(container)))
            {
                foreach (var id in table.SupportedGames())
                    Assert.NotEmpty(table.GetSlotData(id).ComponentsTypes);

                var bonusStart = table.GetSlotData(1056).ComponentsTypes.Single(t => t.BaseType == typeof(StartBonusGameComponent));
                Assert.Equal("RapidCash2StartBonusGameComponent", bonusStart.Type.Name);

                Assert.False(table.IsSupported(9999));
                Assert.Throws<NotSupportedException>(() => table.GetSlotData(9999));
            }
        }
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Utils.TasksGraph;
using XLog;
using Xunit;

namespace Game.Tests.Arena
{
    public class LoadGraphTests
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("LoadGraphTests");

        [Fact]
        public async Task EachStepReportsItsStartAfterItsInputsFinished()
        {
            var reported = new List<string>();
            var builder = new TasksGraphBuilder();
            builder.Node("Load User Info").Result(async () => { await Task.Delay(20); return 7; });
            builder.Node("Update User Info").DependsOn<int>().Result((int level) => level.ToString());
            builder.Node("Init featuries list").DependsOn<string>().Result((string level) => { });

            await builder.WithLogger(Log).Build().RunAllTasksWithActions(
                (name, time) => { lock (reported) reported.Add("start " + name); },
                (name, time) => { lock (reported) reported.Add("end " + name); });

            Assert.Equal(6, reported.Count);
            Assert.True(reported.IndexOf("start Update User Info") > reported.IndexOf("end Load User Info"));
            Assert.True(reported.IndexOf("start Init featuries list") > reported.IndexOf("end Update User Info"));
        }
    }
}

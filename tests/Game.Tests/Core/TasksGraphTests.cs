using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Utils.TasksGraph;
using XLog;
using Xunit;

namespace Game.Tests.Core
{
    public class TasksGraphTests
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("TasksGraphTests");

        [Fact]
        public async Task DependentNodesRunAfterTheirParentsWithTheirResults()
        {
            var order = new List<string>();
            var builder = new TasksGraphBuilder();
            builder.Node("sum").Identity("sum").DependsOn<int>().DependsOn<string>().Result((int n, string s) => { order.Add("sum"); return s + n; });
            builder.Node("number").Result(async () => { await Task.Delay(20); order.Add("number"); return 2; });
            builder.Node("text").Result(() => { order.Add("text"); return "x"; });
            builder.Node("last").DependsOn<string>().DependsOn("done").Result((string s) => order.Add("last"));
            builder.Node("done").Identity("done").Result(() => order.Add("done"));
            var graph = new TasksGraph(builder.WithLogger(Log).Build());

            await graph.RunAllTasks();

            Assert.True(order.IndexOf("sum") > order.IndexOf("number"));
            Assert.True(order.IndexOf("sum") > order.IndexOf("text"));
            Assert.True(order.IndexOf("last") > order.IndexOf("done"));
            Assert.Equal(5, order.Count);
        }

        [Fact]
        public async Task AFailingNodeFailsTheGraphAndItsDependentsDoNotRun()
        {
            bool dependentRan = false;
            var builder = new TasksGraphBuilder();
            builder.Node("config").Result<int>(() => Task.FromException<int>(new InvalidOperationException("no config")));
            builder.Node("login").DependsOn<int>().Result((int c) => dependentRan = true);
            var graph = new TasksGraph(builder.WithLogger(Log).Build());

            await Assert.ThrowsAsync<InvalidOperationException>(() => graph.RunAllTasks());

            Assert.False(dependentRan);
            Assert.Contains(graph.GetAggregateException().InnerExceptions, e => e.Message == "no config");
        }
    }
}

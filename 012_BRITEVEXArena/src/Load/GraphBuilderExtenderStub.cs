using Core.Utils.TasksGraph;

namespace BRITEVEX.Arena.Load
{
    /// <summary>
    /// The load graph of a game that adds no nodes of its own.
    /// </summary>
    public class GraphBuilderExtenderStub : IGraphBuilderExtender
    {
        public void Register(TasksGraphBuilder graphBuilder)
        {
        }
    }
}

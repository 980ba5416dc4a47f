/*
 * Hook that receives a TasksGraphBuilder through Register in order to extend it.
 */
namespace Core.Utils.TasksGraph
{
	public interface IGraphBuilderExtender
	{
		void Register(TasksGraphBuilder graphBuilder);
	}
}

/*
 * Command with no fields; its type alone asks for the scene hierarchy.
 */
namespace Communicator.Core.Commands
{
    public class GetSceneHierarchyCommand
    {
        
    }
}

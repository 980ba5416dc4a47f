using SF.Common.Resources;

namespace BRITEVEX.Shared.Common
{
    public interface IGameContentProvider
    {
        ResourceHierarchyHolder GameContentManagers(int gameId);
    }
}

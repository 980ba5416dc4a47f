/*
 * Lets a loader feed resources into a supplied IResourceBuilder.
 */
using BRITEVEX.Machines.Resources;

namespace BRITEVEX.Machines.Controllers.PreloaderStrategy
{
    public interface IResourceLoader
    {
        void Load(IResourceBuilder resourceBuilder);
    }
}

/*
 * Exposes the UI factory and the generic popup UI factory.
 */
using BRITEVEX.Shared.UI;

namespace BRITEVEX.Shared
{
    public interface IUIFactoryAware
    {
        UIFactory UIFactory { get; }
        IGenericPopupControllerUIFactory UIGenericPopupFactory { get; }
    }
}

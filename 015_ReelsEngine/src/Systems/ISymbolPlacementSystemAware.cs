/*
 * Lets a SymbolPlacementSystem instance be assigned to an implementer through a settable property.
 */
namespace ReelsEngine.Systems
{
    public interface ISymbolPlacementSystemAware
    {
        SymbolPlacementSystem SymbolPlacementSystem { get; set; }
    }
}

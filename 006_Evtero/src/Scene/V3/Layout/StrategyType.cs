namespace Evtero.Scene.V3.Layout
{
    /// <summary>
    /// Strategy indexes: Fit, Fill and Horizontal (linear) into the segment strategy collection,
    /// HFlow and VFlow into the element strategy collection.
    /// </summary>
    public enum StrategyType
    {
        Fit = Layouts.Segments.StrategyCollection.FitStrategy,
        Fill = Layouts.Segments.StrategyCollection.FillStrategy,
        Horizontal = Layouts.Segments.StrategyCollection.LinearStrategy,
        HFlow = Layouts.Elements.StrategyCollection.HorizontalFlowStrategy,
        VFlow = Layouts.Elements.StrategyCollection.VerticalFlowStrategy
    }
}

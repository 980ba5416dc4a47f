namespace Evtero.Layouts.Elements
{
	/// <summary>
	/// The two-axis strategies, indexed by these constants.
	/// </summary>
	public class StrategyCollection
	{
		public const int HorizontalFlowStrategy = 0;
		public const int VerticalFlowStrategy = 1;

		public StrategyCollection()
		{
			Strategies = new AbstractStrategy[2];

			Strategies[HorizontalFlowStrategy] = new Elements.HorizontalFlowStrategy(HorizontalFlowStrategy);
			Strategies[VerticalFlowStrategy] = new Elements.VerticalFlowStrategy(VerticalFlowStrategy);
		}

		public AbstractStrategy this[int index]
		{
			get { return Strategies[index]; }
		}

		protected AbstractStrategy[] Strategies;

		public static StrategyCollection DefaultStrategyCollection = new StrategyCollection();
	}
}

/*
 * A registry of segment strategies, indexed by their integer type constants, with a shared default
 * instance.
 */
namespace Evtero.Layouts.Segments
{
	public class StrategyCollection
	{
		#region Constructors

		public const int FitStrategy = 0;
		public const int FillStrategy = 1;
		public const int LinearStrategy = 2;

		public StrategyCollection()
			: this(3)
		{
		}

		/// <summary>
		/// Slots 0 to 2 match the FitStrategy, FillStrategy and LinearStrategy constants; a larger
		/// size leaves the later slots null for subclasses to fill.
		/// </summary>
		protected StrategyCollection(int size)
		{
			Strategies = new AbstractStrategy[size];

			Strategies[0] = new Segments.FitStrategy(FitStrategy);
			Strategies[1] = new Segments.FillStrategy(FillStrategy);
			Strategies[2] = new Segments.LinearStrategy(LinearStrategy);
		}

		#endregion Constructors

		#region Properties

		public AbstractStrategy this[int index]
		{
			get { return Strategies[index]; }
		}

		protected AbstractStrategy[] Strategies;
		public static StrategyCollection DefaultStrategyCollection = new StrategyCollection();

		#endregion Properties
	}
}

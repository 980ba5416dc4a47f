/*
 * Holds an early initializer and, when Initialize is called, hands itself to that initializer's
 * Initialize method.
 */
namespace BRITEVEX.Arena.Bootstrap
{
	public class EarlyBootstrapper
	{
		private readonly IEarlyInitializer _earlyInitializer;

		public EarlyBootstrapper (IEarlyInitializer earlyInitializer)
		{
			_earlyInitializer = earlyInitializer;
		}

		public void Initialize()
		{
			_earlyInitializer.Initialize(this);
		}
	}
}

/*
 * An autospin count, or "until bonus" for the default value; any constructed value, even 0, counts
 * as a count.
 */
namespace BRITEVEX.Machines.Slots.Components.Autospins
{
	public struct AutoSpinValue
	{
		public readonly int Value;

		public static readonly AutoSpinValue UntilBonus = new AutoSpinValue();

		private readonly bool _isValue;
		public bool SpinUntilBonus { get { return !_isValue; } }

		public AutoSpinValue(int value)
		{
			Value = value;
			_isValue = true;
		}

		public override string ToString()
		{
			if (SpinUntilBonus)
				return "UNTIL BONUS";
			return Value.ToString();
		}
	}
}

namespace Evtero
{
	/// <summary>
	/// A value for generic results that carry none.
	/// </summary>
	public class Unit
	{
		public static readonly Unit Nothing = new Unit ();
	}
}

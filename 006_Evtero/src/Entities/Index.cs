/*
 * Pairs a component's slot number, as assigned by Engine.GetComponentIndex, with its name.
 */
namespace Evtero.Entities
{
	public struct Index
	{
		public readonly int ComponentIndex;
		public readonly string ComponentName;
		
		internal Index(int index, string name)
		{
			ComponentIndex = index;
			ComponentName = name;
		}
	}
}

/*
 * Layout contracts: an element exposes its info and accepts a computed rectangle, and a holder
 * exposes its element.
 */
using Evtero.Layouts.Elements;

namespace Evtero.Layouts
{
	public interface ILayoutElement
	{
		ElementInfo ElementInfo { get; }

		void SetElementRect(Vector2D position, SizeF size);
	}

	public interface ILayoutElementHolder
	{
		ILayoutElement LayoutElementInterface { get; }
	}
}

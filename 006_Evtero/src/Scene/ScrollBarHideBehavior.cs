/*
 * Base for strategies that show and hide a scroll bar; subclasses provide Show and Hide.
 */
namespace Evtero.Scene
{
	public abstract class ScrollBarHideBehavior
	{
		protected ScrollBarHideBehavior()
		{
		}


		public abstract void Show();


		public abstract void Hide();
	}
}

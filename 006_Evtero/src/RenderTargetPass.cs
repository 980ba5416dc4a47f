/*
 * Renders every registered render-target renderer in list order, passing the pass's GameTime on to
 * each.
 */
namespace Evtero
{
	public class RenderTargetPass : Evtero.AbstractPass<Evtero.Renderers.IRenderTargetRenderer>
	{
		public RenderTargetPass(int capacity) : base(capacity)
		{
		}
		
		protected override void DoPass(GameTime time)
		{
			for (int index = 0; index < this.ItemsInternal.Count; index++)
				this.ItemsInternal[index].Render(time);
		}
	}
}

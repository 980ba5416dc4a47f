/*
 * Routes events from a root node, and does nothing while the root is not in the game. A TouchEvent
 * goes down the tree, and the node that accepts it captures the later touch events, which go
 * straight to it while it still has the same root. All other events go through the tree. After a
 * pointer move, hover is updated: the old node gets HoverEvent(false) and the new one gets
 * HoverEvent(true).
 */
using Evtero.Events;


namespace Evtero.Scene.V3
{
	public class EventPropagator
	{
		private AbstractNode _touchAccepter;
		private AbstractNode _hovered;


		public AbstractNode Root;


		public EventPropagator(AbstractNode root)
		{
			Root = root;
		}


		public void SendEvent(Event e)
		{
			if (Root.InGame())
			{
				if (e is AbstractTouchEvent)
				{
					if (e is TouchEvent)
					{
						// Capture is reset on each new touch; if nobody accepts it, later touch
						// events fall through to Root.SendEvent like any other event.
						_touchAccepter = null;
						Root.SendEvent(e);

						if (e.IsAccepted)
						{
							_touchAccepter = e.Accepter as AbstractNode;
						}
						return;
					}
					else if (_touchAccepter != null)
					{
						var parent = _touchAccepter.Root;
						// If the captured node is no longer under this root, the event is dropped
						// rather than rerouted.
						if (parent == Root)
						{
							_touchAccepter.ProcessEvent(e);
						}

						return;
					}
				}

				Root.SendEvent(e);

				var pme = e as PointerMoveEvent;
				if (pme != null)
				{
					if (pme.IsAccepted)
					{
						var newHover = pme.Accepter as AbstractNode;
						if (newHover != _hovered)
						{
							if (_hovered != null)
							{
								_hovered.ProcessEvent(new HoverEvent(false));
							}

							_hovered = newHover;
							if (_hovered != null)
							{
								_hovered.ProcessEvent(new HoverEvent(true));
							}
						}
					}
					else
					{
						// A move that nobody accepts ends the hover.
						if (_hovered != null)
						{
							_hovered.ProcessEvent(new HoverEvent(false));
						}
						_hovered = null;
					}
				}
			}
		}
	}
}

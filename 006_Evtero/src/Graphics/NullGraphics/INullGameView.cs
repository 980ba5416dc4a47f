/*
 * Extends IGameView with an EndFrame event that carries no arguments, for the null graphics view.
 */
using System;
using Evtero.Platform;

namespace Evtero.Graphics.NullGraphics
{
	public interface INullGameView : IGameView
	{
	    event Action EndFrame;
	}
}

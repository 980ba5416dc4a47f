/*
 * Exposes events raised when the application is paused and resumed.
 */
using System;

namespace Core.App
{
	public interface IApp
	{
		event Action Paused;
		event Action Resumed;
	}
}

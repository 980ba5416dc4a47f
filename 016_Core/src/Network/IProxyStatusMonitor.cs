/*
 * Exposes the current proxy status and raises Changed with a status.
 */
using System;

namespace Core.Network
{
	public interface IProxyStatusMonitor
	{
		event Action<ProxyStatus> Changed;

		ProxyStatus Status { get; }
	}
}

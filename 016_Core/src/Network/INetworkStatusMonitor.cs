/*
 * Reports the network status, raises Changed with two NetworkStatus values, and checks on demand.
 */
using System;

namespace Core.Network
{
	public interface INetworkStatusMonitor
	{
		event Action<NetworkStatus, NetworkStatus> Changed;
		NetworkStatus Status { get; }
		void Check();
	}
}

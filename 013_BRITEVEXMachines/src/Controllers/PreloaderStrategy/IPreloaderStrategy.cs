/*
 * A preloader strategy is set up by Init with the game API, resource manager and view context. It
 * loads with float progress and cancellation, and builds an asynchronous OperationResult.
 */
using System.Threading.Tasks;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Resources;

namespace BRITEVEX.Machines.Controllers.PreloaderStrategy
{
	using System;
	using System.Threading;
	using SF.Common.UI;
	using Evtero;
	using Core;

	public interface IPreloaderStrategy<TResult>
	{
		String ContentDirectory { get; }

		void Init(IGameApi gameApi,
			IResourceManager resourceManager,
			IViewContext viewContext,
			CancellationToken stopToken);

		void Load(IProgress<Single> progress, CancellationToken stopToken);

		Task<OperationResult<TResult>> BuildResult();
	}
}

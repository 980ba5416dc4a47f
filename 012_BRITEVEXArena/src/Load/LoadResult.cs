/*
 * Wraps a LoadingResult as a controller result; AssetsRemoteResponse carries only a Ready flag.
 */
using SF.Common.Controllers.Infra;

namespace BRITEVEX.Arena.Load
{
	public class LoadResult: ControllerResultBase
	{
		public readonly LoadingResult Result;

		public LoadResult(ControllerBase controller, LoadingResult result):base(controller)
		{
			Result = result;
		}
	}

    class AssetsRemoteResponse
    {
        public bool Ready;
    }
}

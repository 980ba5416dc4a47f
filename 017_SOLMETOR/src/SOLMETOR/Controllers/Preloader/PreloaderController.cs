/*
 * Runs a preloading strategy as a navigable controller and reports a single outcome through a
 * task. Initialization registers with the navigation stack, hands the strategy its services and
 * starts loading with a shared cancellation token. Start then awaits the built result and turns it
 * into a complete, stop or cancel result. Cancel can mark the run cancelled only until the build
 * succeeds, and the completion source keeps just the first result set.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Machines.Controllers.PreloaderStrategy;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Resources;

namespace SOLMETOR.Controllers.Preloader {
    public class PreloaderController< TResult >: ControllerBase, ICancallable, IAcceptable
        where TResult: class {
        private readonly IGameApi _gameApi;
        private readonly IResourceManager _resourceManager;
        private readonly NavigationStack _navigationStack;
        private bool _isCancelled;
        /// <summary>
        /// This token is passed to Strategy.Load, and Cancel signals it whether or not the run can
        /// still be marked cancelled.
        /// </summary>
        private CancellationTokenSource _cancelationToken;
        /// <summary>
        /// True from initialization until BuildResult returns, and Cancel copies it into
        /// _isCancelled.
        /// </summary>
        private bool _canCancel;

        /// <summary>
        /// Must be assigned before initialization, because OnInitialize calls Init and Load on it
        /// directly.
        /// </summary>
        public IPreloaderStrategy<TResult> Strategy { get; set; }

        public Task<ResultBase> PreloaderResult {
            get { return PreloaderResultTaskSource.Task; }
        }

        public PreloaderController(IGameApi gameApi, IResourceManager resourceManager, NavigationStack navigationStack) {
            _gameApi = gameApi;
            _resourceManager = resourceManager;
            _navigationStack = navigationStack;
            _cancelationToken = new CancellationTokenSource();
        }

        protected override void OnInitialize() {
            _navigationStack.Register(this);
            _canCancel = true;
            Strategy.Init( _gameApi, _resourceManager, ViewContext, DisposeToken);
            Strategy.Load( new FakeProgress(), _cancelationToken.Token);
        }

        protected override async void OnStart() {
            // When already cancelled, the build is skipped and a default OperationResult goes
            // through the same branches below.
            var completeResult = !_isCancelled
                ? await BuildController()
                : new OperationResult< TResult >();

            // Result handling

            if( completeResult.IsCompleted && completeResult.Result != null && !_isCancelled) {
                Complete( new CompleteResult( this, completeResult.Result));
            }
            else if( completeResult.IsCompleted && completeResult.Result == null)
            {
                Complete(new StopResult(this));
            }
            else {
                Complete( new CancelResult( this));
            }
        }

        protected override void OnStop() {
            _navigationStack.Unregister(this);
        }

        protected override void OnDispose() {
            ViewContext.Dispose();
        }

        private async Task< OperationResult< TResult > > BuildController() {
            try {
                var result = await Strategy.BuildResult();
                // Once a result is built, a later Cancel no longer marks the run cancelled.
                _canCancel = false;
                return result;
            }
            catch( Exception) {
                return new OperationResult< TResult >();
            }
        }

        private readonly TaskCompletionSource< ResultBase > PreloaderResultTaskSource = new TaskCompletionSource< ResultBase >();

        private void Complete( ResultBase result) {
            if(result is CancelResult || result is StopResult) {
                _isCancelled = true;
            }

            // TrySetResult ignores later calls, so only the first outcome reaches PreloaderResult.
            PreloaderResultTaskSource.TrySetResult( result);
        }

        #region Cancallable

        public void Cancel() {
            _isCancelled = _canCancel;
            _cancelationToken.Cancel();
        }

        #endregion

        #region Acceptable

        public void Accept() {
        }

        #endregion

        #region Nested type: CancelResult

        public class ResultBase: ControllerResultBase {
            public ResultBase( PreloaderController< TResult > controller): base( controller) {
            }
        }
        public class CancelResult: ResultBase {
            public CancelResult(PreloaderController< TResult > controller) : base( controller) {
            }
        }

        public class StopResult : ResultBase
        {
            public StopResult(PreloaderController<TResult> controller) : base(controller)
            {
            }
        }

        public class CompleteResult: ResultBase {
            public TResult PreloaderResult { get; private set; }

            public CompleteResult( PreloaderController<TResult> controller, TResult result): base( controller) {
                PreloaderResult = result;
            }
        }

        #endregion

        #region Nested type: FakeProgress

        /// <summary>
        /// A progress sink that discards every report given to Load.
        /// </summary>
        private class FakeProgress : IProgress< float> {
            public void Report( float value) {
            }
        }

        #endregion
    }
}

/*
 * Builds the lobby's top panel view and its TopPanelController as a load job, and exposes the
 * controller through Top. Both Load overloads create the view through the UI factory and wrap it
 * in a controller built by the controller factory. The cancellable overload resumes on the panel's
 * game context before building the controller. It turns any failure into an
 * OperationCanceledException or an AppException. Discard releases whatever Top holds and then
 * clears it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.LobbyScreen;
using Evtero;
using Evtero.Ext;
using BRITEVEX.Arena.Load;
using BRITEVEX.Shared;
using UI.Common;
using XLog;

namespace SOLMETOR.Areas.LobbyScreen
{
    public class LoadJob : ILoadJob
    {
        private readonly ControllerFactory _controllerFactory;
        private readonly UIFactory _uiFactory;

        public LoadJob(ControllerFactory controllerFactory, UIFactory uiFactory)
        {
            _controllerFactory = controllerFactory;
            _uiFactory = uiFactory;
        }

        public TopPanelController Top { get; private set; }

        private static readonly Logger Log = LogManager.Default.GetLogger("LobbyLoadJob");

        public Task Load()
        {
            return TaskUtils.RunLong(() =>
            {
                Log.Info("Running job...");
                var topPanel = _uiFactory.CreateAndInitialize<global::UI.Common.TopPanel>();
                // If creating the view or building the controller throws, Top is not assigned
                // here.
                Top = _controllerFactory.CreateEx<TopPanelController>().Set(c => c.TopPanel = topPanel).Build();
                Log.Info("Complete!");
                
            }, new CancellationToken());
        }

        public Task Load(CancellationToken cancellation)
        {
            return TaskUtils.Run(async () =>
            {
                Log.Info("Running job...");
                try
                {
                    var topPanel = _uiFactory.CreateAndInitialize<global::UI.Common.TopPanel>();
                    // The view is created before this switch, and the controller is built only
                    // after execution resumes on the context given by the panel's Game.
                    await SwitchContext.To(topPanel.Game);
                    Top = _controllerFactory.CreateEx<TopPanelController>().Set(c => c.TopPanel = topPanel).Build();
                }
                catch (Exception ex)
                {
                    // Any exception is treated as cancellation once the token is set, so a failure
                    // that happens together with a cancel surfaces as OperationCanceledException
                    // and not as AppException. A partly built Top is disposed here.
                    if (cancellation.IsCancellationRequested)
                    {
                        Top.DisposeIfNotNull();
                        Log.Trace("Job cancelled");
                        throw new OperationCanceledException();
                    }
                    Log.Warn("Failed to complete load job", ex);
                    throw new global::Core.AppException("Failed to complete load job", ex);
                }
                Log.Info("Complete!");
            }, cancellation);
        }

        /// <summary>
        /// A controller with a parent is removed through that parent, while one without a parent is
        /// disposed directly. Once Top is null, calling this again does nothing.
        /// </summary>
        public void Discard()
        {
            if (Top != null)
            {
                if (Top.Parent != null)
                {
                    Top.Parent.RemoveController(Top);
                }
                else
                {
                    Top.Dispose();
                }
            }
            Top = null;
        }
    }
}

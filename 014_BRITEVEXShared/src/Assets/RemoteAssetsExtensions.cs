/*
 * Lets a controller load a scene resource that may live in a remote package. It locks the view
 * context, shows an overlay, requests the package holding the resource's folder and only then
 * builds the resource, turning failures into an empty OperationResult and, unless suppressed, an
 * error popup. The second CreateRemote overload only supplies the controller's own command
 * factory, and CreateRemoteErrorPopup picks its message from the error type.
 */
using System;
using System.Threading.Tasks;

using Evtero.Ext;

using SF.Common.Controllers.Infra;
using SF.Common.Resources;
using SF.Common.UI;
using SF.Common.Utils;

using ContentSystem;
using Core;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.UI;

namespace BRITEVEX.Shared.Assets
{
    public static class RemoteAssetsExtensions
    {
        public static async Task<OperationResult<TResource>> CreateRemote<TResource, TController>(this TController @this, ICommandFactory commandFactory, Func<TResource> func, bool suppressErrors = false, IViewContext viewContext = null)
            where TController : SF.Common.Controllers.Infra.ControllerBase, IOverlayFactoryAware, IUIFactoryAware
        {
            // An empty OperationResult stands for no resource, and it is returned at once when the
            // controller is already stopping.
            if (@this.StopToken.IsCancellationRequested) return new OperationResult<TResource>();

            var actualViewContext = viewContext ?? @this.ViewContext;

            using (var lockedContext = await actualViewContext.Lock())
            {
                // The stop token is checked again because awaiting the lock can take long enough
                // for the controller to be stopped meanwhile.
                if (@this.StopToken.IsCancellationRequested) return new OperationResult<TResource>();

                using (@this.OverlayFactory.Show(lockedContext))
                {
                    try
                    {
                        // The package is requested by the folder of the control resource path that
                        // SceneFactory reports for TResource, not by the file itself.
                        var path = PathUtils.GetFolderPath(SceneFactory.GetControlResourcePath(typeof(TResource)));

                        var command = commandFactory.Get<RequestPackageCommand>();

                        var result = await command.Execute(@this.StopToken, path);

                        if (result)
                        {
                            // func runs only once the package command reports success, and its
                            // value is wrapped as the successful result.
                            var resource = await func.Run();
                            return new OperationResult<TResource>(resource);
                        }

                        if (!suppressErrors)
                        {
                            using (var popup = CreateRemoteErrorPopup(@this.UIGenericPopupFactory, command.LastError))
                            {
                                // The popup is shown modally on the already locked context and
                                // disposed once it closes, before the empty result is returned.
                                await lockedContext.ShowModal(popup, @this.StopToken);
                            }
                        }
                        
                        return new OperationResult<TResource>();
                    }
                    catch
                    {
                        // Any exception raised while the stop token is cancelled becomes an empty
                        // result; otherwise it propagates unchanged.
                        if (@this.StopToken.IsCancellationRequested)
                        {
                            return new OperationResult<TResource>();
                        }

                        throw;
                    }
                }
            }
        }

        public static Task<OperationResult<TResource>> CreateRemote<TResource, TController>(this TController @this, Func<TResource> func, bool suppressErrors = false, IViewContext viewContext = null)
            where TController : SF.Common.Controllers.Infra.ControllerBase, ICommandFactoryAware, IOverlayFactoryAware, IUIFactoryAware
        {
            return CreateRemote(@this, @this.CommandFactory, func, suppressErrors, viewContext);
        }

        public static Popup<GenericPopupResult> CreateRemoteErrorPopup(IGenericPopupControllerUIFactory uiGenericPopupFactory, Exception error)
        {
            // Low disk space gets its own storage message, and every other error, including a null
            // one, gets the generic message.
            if (error is global::RemoteResources.RemoteResourceLowDiskSpaceException)
            {
                return uiGenericPopupFactory.CreateGenericPopup(
                    "Oops!",
                    "OK",
                    new[]
                    {
                        "There's not enough storage on your device!",
                        "Make some space to complete your download"
                    }
                );
            }

            return uiGenericPopupFactory.CreateGenericPopup(
                "Oops!",
                "OK",
                new[]
                {
                    "An error occurred."
                }
            );
        }
    }
}

/*
 * Two base classes that track whether the graphics context behind a device is usable. Each
 * subscribes to the device's DeviceReady and DeviceLost events in its constructor, forwards them
 * to OnContextReady and OnContextLost, and unsubscribes when disposed. A _contextReady flag lets
 * each callback run only on a real change of state. GraphicsObject builds on Disposable and
 * GraphicsResource on DisposableResource.
 */
namespace Evtero.Graphics
{
    using Evtero.Utils;

    public abstract class GraphicsObject : Disposable
    {
        public readonly IGraphicsDevice GraphicsDevice;
        private bool _contextReady = false;

        protected abstract void OnContextLost();

        protected abstract void OnContextReady();

        /// <summary>
        /// If the device is already Normal, the object counts as ready without a call to
        /// OnContextReady, so that callback runs only after a later loss and restore, not for the
        /// initial state.
        /// </summary>
        protected GraphicsObject(IGraphicsDevice device)
        {
            this.GraphicsDevice = device;
            GraphicsDevice.DeviceReady += ContextReady;
            GraphicsDevice.DeviceLost += ContextLost;

            if (GraphicsDevice.Status == GraphicsDeviceStatus.Normal)
            {
                _contextReady = true;
            }
        }

        public void ContextReady()
        {
            // Acts only when the device reports Normal and the object is not yet ready, so
            // repeated DeviceReady events call OnContextReady once.
            if (GraphicsDevice.Status == GraphicsDeviceStatus.Normal && _contextReady == false)
            {
                OnContextReady();
                _contextReady = true;
            }
        }

        public void ContextLost()
        {
            // Also requires Normal status; the flag keeps OnContextLost from running twice in a
            // row.
            if (GraphicsDevice.Status == GraphicsDeviceStatus.Normal && _contextReady == true)
            {
                OnContextLost();
                _contextReady = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only on explicit disposal, when disposing is true.
            if (disposing)
            {
                GraphicsDevice.DeviceReady -= ContextReady;
                GraphicsDevice.DeviceLost -= ContextLost;
            }
        }
    }

    public abstract class GraphicsResource : DisposableResource
    {
        public readonly IGraphicsDevice GraphicsDevice;
        private bool _contextReady = false;

        protected abstract void OnContextLost();

        protected abstract void OnContextReady();

        protected GraphicsResource(IGraphicsDevice device)
        {
            this.GraphicsDevice = device;
            GraphicsDevice.DeviceReady += ContextReady;
            GraphicsDevice.DeviceLost += ContextLost;

            if (GraphicsDevice.Status == GraphicsDeviceStatus.Normal)
            {
                _contextReady = true;
            }
        }

        public void ContextReady()
        {
            if (GraphicsDevice.Status == GraphicsDeviceStatus.Normal && _contextReady == false)
            {
                OnContextReady();
                _contextReady = true;
            }
        }

        public void ContextLost()
        {
            if (GraphicsDevice.Status == GraphicsDeviceStatus.Normal && _contextReady == true)
            {
                OnContextLost();
                _contextReady = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GraphicsDevice.DeviceReady -= ContextReady;
                GraphicsDevice.DeviceLost -= ContextLost;
            }

            base.Dispose(disposing);
        }
    }
}

/*
 * Gives each instance a GCHandle-based IntPtr that can be handed to native code and turned back
 * into the object with Cast. The handle is a normal GCHandle, so it keeps the object alive until
 * Dispose frees it.
 */
namespace Evtero.Utils {
    public abstract class NativeObject : Disposable {
        public readonly System.IntPtr Handle;

        protected NativeObject()
        {
            this.Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(this));
        }

        public static T Cast<T>(System.IntPtr pointer)
        {
            // The target is cast to T, which throws InvalidCastException if the object is another
            // type.
            return (T)System.Runtime.InteropServices.GCHandle.FromIntPtr(pointer).Target;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The handle itself keeps the object reachable, so it is freed only on this
                // explicit disposal path.
                System.Runtime.InteropServices.GCHandle.FromIntPtr(this.Handle).Free();
            }
        }
    }
}

/*
 * Picks an EGL configuration with 8-bit red, green and blue, no alpha or depth, and the stencil
 * size given to the constructor, preferring OpenGL ES 3 renderability and falling back to ES 2.
 */
using Android.OS;
using Javax.Microedition.Khronos.Egl;

namespace Evtero.Platform.Android
{
    public class EglConfigChooser : Java.Lang.Object, global::Android.Opengl.GLSurfaceView.IEGLConfigChooser
    {
        private const int EglOpenglEs3BitKhr = 0x40;
        private const int EglOpenglEs2Bit = 0x4;

        /// <summary>
        /// Key and value pairs ended by EglNone; index 1 is the renderable type set by
        /// ChooseConfig, index 3 the stencil size.
        /// </summary>
        private readonly int[] _configAttributes =
                {
                    EGL10.EglRenderableType,
                    0,
                    EGL10.EglStencilSize, 
                    0, 
                    EGL10.EglRedSize, 
                    8, 
                    EGL10.EglGreenSize,
                    8, 
                    EGL10.EglBlueSize, 
                    8, 
                    EGL10.EglAlphaSize, 
                    0,
                    EGL10.EglDepthSize, 
                    0, 
                    EGL10.EglNone
                };
        private readonly int[] _numConfigs = new int[1];

        public EglConfigChooser(int stencil)
        {
            _configAttributes[3] = stencil;
        }

        public EGLConfig ChooseConfig(IEGL10 egl, EGLDisplay display)
        {
            if (Build.VERSION.SdkInt > BuildVersionCodes.JellyBeanMr1) // Android 4.3+
            {
                _configAttributes[1] = EglOpenglEs3BitKhr;
                // A null config array only counts matches into _numConfigs. Below that SDK level
                // this query is skipped, and on a first call _numConfigs[0] is still 0, so the ES
                // 2 query runs.
                egl.EglChooseConfig(display, _configAttributes, null, 0, _numConfigs);
            }
            if (_numConfigs[0] == 0)
            {
                _configAttributes[1] = EglOpenglEs2Bit;
                egl.EglChooseConfig(display, _configAttributes, null, 0, _numConfigs);
            }

            var configs = new EGLConfig[_numConfigs[0]];
            egl.EglChooseConfig(display, _configAttributes, configs, configs.Length, _numConfigs);
            return configs[0];

        }
    }
}

/*
 * Bridges the Android activity lifecycle to the game: OnCreate builds the Platform, and the
 * OnPlatformInitialized callback handed to it creates and runs the game. Resume, pause and window
 * focus update a flag set that decides when the game resumes or pauses, and lifecycle steps are
 * re-raised as public events. Audio focus is requested on creation and abandoned on destruction.
 * Subclasses supply the platform options and the game.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Opengl;
using Android.Views;
using Javax.Microedition.Khronos.Egl;
using DEBUG = System.Diagnostics.Debug;
using Evtero.Dev;
using Evtero.Platform.Android.Input;
using EglContext = Javax.Microedition.Khronos.Egl.EGLContext;
using EglSurface = Javax.Microedition.Khronos.Egl.EGLSurface;

namespace Evtero.Platform.Android
{
    public abstract class AndroidActivity : Activity, AudioManager.IOnAudioFocusChangeListener
    {
        private Game _game;
        private Platform _platform;
        private ActivityResult _actResult;
        private ActivityState _activityState;
        private AudioManager _audioManager;

        public abstract AndroidPlatformOptions CreatePlatformOptions();
        public abstract Game CreateGame(IPlatform platform);

        public event Action<Bundle> Creating;
        public event Action Starting;
        public event Action Stopping ;
        public event Action Destroying;
        public event Action<Bundle> SavingInstanceState;
        public event Action<ActivityResult> ActivityResulting;
        public event Action<AudioFocus> AudioFocusChanged;
        public event Action<ActivityState> ActivityStateChanged;

        /// <summary>
        /// Passed to the Platform constructor as a callback, so _game stays null until the platform
        /// calls it, which UpdateActivityState checks.
        /// </summary>
        protected void OnPlatformInitialized()
        {
            _game = CreateGame(_platform);
            _game.Run();
        }

        public IPlatform Platform
        {
            get { return _platform; }
        }

        public ActivityResult LastActivityResult
        {
            get { return _actResult; }
        }

        public ActivityState ActivityState
        {
            get { return _activityState; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Installs console logging only when no output is configured, so an output set earlier
            // is kept.
            if (!Log.IsOutputConfigured)
                Log.SetDefaultOutput(new ConsoleLogOutput());
            base.OnCreate(bundle);
            _platform = new Platform(this, CreatePlatformOptions(), OnPlatformInitialized);
            // Exit requests from the view go to OnBackPressed, so they follow the activity's
            // back-button handling.
            _platform.AndroidView.ExitRequested += OnBackPressed;

            _audioManager = (AudioManager)ApplicationContext.GetSystemService(AudioService);
            // Requests audio focus for the music stream; changes come back through
            // OnAudioFocusChange.
            _audioManager.RequestAudioFocus(this, Stream.Music, AudioFocus.Gain);
            TakeKeyEvents(true);
            if (Creating != null)
                Creating(bundle);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (Starting != null)
                Starting();
        }


        protected override void OnStop()
        {
            base.OnStop();
            if (Stopping != null)
                Stopping();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Records the result before raising the event, so LastActivityResult already holds it
            // when handlers run.
            _actResult.ResultCode = resultCode;
            _actResult.RequestCode = requestCode;
            _actResult.Data = data;
            if (ActivityResulting != null)
                ActivityResulting(_actResult);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            if (SavingInstanceState != null)
                SavingInstanceState(outState);
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            // Focus is a flag separate from Active, so gaining or losing focus never changes the
            // Active bit.
            if (hasFocus)
                _activityState |= ActivityState.Focused;
            else
                _activityState &= ~ActivityState.Focused;

            UpdateActivityState(_activityState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            _activityState |= ActivityState.Active;
            UpdateActivityState(_activityState);
        }

        protected override void OnPause()
        {
            base.OnPause();
            _activityState &= ~ActivityState.Active;
            UpdateActivityState(_activityState);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _audioManager.AbandonAudioFocus(this);
            if (Destroying != null)
                Destroying();

            // Hands the game to the view for disposal on its render thread, then releases the
            // platform.
            _platform.AndroidView.DisposeInRenderThread(_game);
            _platform.Dispose();
        }

        protected void UpdateActivityState(ActivityState activityState)
        {
            // The game resumes only when the state equals ActiveFocused; while Active is set but
            // the state differs, neither Resume nor Pause is called. Pausing happens once the
            // Active bit is cleared, whatever the focus.
            if (activityState == ActivityState.ActiveFocused)
            {
                if (_game != null)
                    _game.Resume();
            }
            else
            {
                if ((activityState & ActivityState.Active) == 0 && _game != null)
                {
                    // Hide keyboard
                    _game.Platform.SoftInput.Hide();

                    // Pause game
                    _game.Pause();
                }
            }

            // Checked apart from the game branch, so the system UI is refreshed on every update
            // with Focused set.
            if ((activityState & ActivityState.Focused) != 0)
            {
                // Restore system UI visibility when focus returns
                _platform.AndroidView.UpdateSystemUiVisibility();
            }

            if (ActivityStateChanged != null)
                ActivityStateChanged(activityState);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _game.Dispose();
                _platform.Dispose();
            }
            base.Dispose(disposing);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            var touchPanel = ((AndroidTouchPanel)_platform.TouchPanel);
            touchPanel.OnTouchEvent(e);
            // Returning true marks the touch as consumed, so Android does not pass it on.
            return true;
        }

        public void OnAudioFocusChange(AudioFocus focusChange)
        {
            if (AudioFocusChanged != null)
                AudioFocusChanged(focusChange);
        }
    }
}

/*
 * Keeps an activity's requested orientation consistent with the system auto-rotate setting. It
 * remembers the orientation the activity requested at construction and watches the
 * accelerometer_rotation setting through a content observer. While auto-rotate is on, the
 * remembered value is used; while it is off, the activity is pinned to a landscape variant chosen
 * from how the device is currently held. MainActivity creates it in OnCreate, calls
 * ApplyRequestedOrientation on every start and disposes it in OnDestroy to unregister the
 * observer.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views;

namespace BRITEVEX.Android.Common
{
    public class OrientationLockObserver : ContentObserver
    {
        public OrientationLockObserver(Handler handler, Activity activity) : base(handler)
        {
            _activity = activity;
            // Captured only once, so later changes to RequestedOrientation, including those made
            // by ApplyRequestedOrientation, never alter the default.
            _defaultRequestedOrientation = _activity.RequestedOrientation;

            // A missing setting defaults to AutoRotateOn, so the orientation counts as locked only
            // when the setting exists and is not 1.
            _isOrientationLocked = Settings.System.GetInt(_activity.ContentResolver, SettingsAutoRotate, AutoRotateOn) != AutoRotateOn;
            
            // notifyForDescendants is true, so changes under the setting's URI also trigger
            // OnChange.
            _activity.ContentResolver.RegisterContentObserver(Settings.System.GetUriFor(SettingsAutoRotate), true, this);
            
            Log.Info(Tag, $"Initial IsOrientationLocked = {_isOrientationLocked}, RequestedOrientation = {_defaultRequestedOrientation})");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _activity.ContentResolver.UnregisterContentObserver(this);
            }

            base.Dispose(disposing);
        }

        public void ApplyRequestedOrientation()
        {
            var orientation = GetRequestedOrientation();
            Log.Info(Tag, $"IsOrientationLocked = {_isOrientationLocked}, RequestedOrientation = {_activity.RequestedOrientation} -> {orientation})");
            _activity.RequestedOrientation = orientation;
        }

        public override void OnChange(bool selfChange)
        {
            base.OnChange(selfChange);

            var isOrientationLocked = Settings.System.GetInt(_activity.ContentResolver, SettingsAutoRotate, AutoRotateOn) != AutoRotateOn;

            // The orientation is applied again only when the lock state actually changes; repeated
            // notifications with the same value do nothing.
            if (isOrientationLocked != _isOrientationLocked)
            {
                _isOrientationLocked = isOrientationLocked;
                ApplyRequestedOrientation();
            }
        }

        public ScreenOrientation GetRequestedOrientation()
        {
            if (!_isOrientationLocked)
            {
                return _defaultRequestedOrientation;
            }

            var configurationOrientation = _activity.Resources.Configuration.Orientation;
            var displayRotation = _activity.WindowManager.DefaultDisplay.Rotation;

            switch (configurationOrientation)
            {
                case Orientation.Portrait:
                    // A locked device that is currently in portrait is still forced to landscape.
                    return ScreenOrientation.Landscape;

                case Orientation.Landscape:
                    // Rotation 0 or 90 maps to normal landscape, and 180 or 270 to reverse
                    // landscape; for example, a Landscape configuration with Rotation270 returns
                    // ReverseLandscape.
                    if (displayRotation == SurfaceOrientation.Rotation0 || displayRotation == SurfaceOrientation.Rotation90)
                    {
                        return ScreenOrientation.Landscape;
                    }
                    return ScreenOrientation.ReverseLandscape;

                default:
                    Log.Warn(Tag, $"Please check! Orientation = {configurationOrientation}, Rotation = {displayRotation})");
                    // Any other configuration value, such as Square or Undefined, falls back to
                    // the remembered default.
                    return _defaultRequestedOrientation;

            }
        }

        #region Fields

        private const string Tag = "Renvatra";
        private const string SettingsAutoRotate = "accelerometer_rotation";
        private const int AutoRotateOn = 1;

        private readonly Activity _activity;
        private readonly ScreenOrientation _defaultRequestedOrientation;
        private bool _isOrientationLocked;

        #endregion
    }
}

// Stand-in for the Xamarin.Android host (Mono.Android): android.view as the project's code calls it.
// Views keep their state as plain values; the stand-in display is 1280x720 in its natural rotation.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;

namespace Android.Views
{
	public enum Keycode
	{
		Back = 4,
		Space = 62,
		Enter = 66,
		Del = 67,
		Escape = 111,
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
		Multiple = 2,
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
	}

	public enum SurfaceOrientation
	{
		Rotation0 = 0,
		Rotation90 = 1,
		Rotation180 = 2,
		Rotation270 = 3,
	}

	[Flags]
	public enum SystemUiFlags
	{
		HideNavigation = 0x2,
		Fullscreen = 0x4,
		LayoutStable = 0x100,
		LayoutHideNavigation = 0x200,
		LayoutFullscreen = 0x400,
		ImmersiveSticky = 0x1000,
	}

	[Flags]
	public enum StatusBarVisibility
	{
	}

	public enum WindowFeatures
	{
		NoTitle = 1,
	}

	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 0x80,
		Fullscreen = 0x400,
	}

	public class KeyEvent : Java.Lang.Object, IParcelable
	{
		public KeyEventActions Action { get; }

		public Keycode KeyCode { get; }

		public int UnicodeChar { get; }
	}

	public sealed class MotionEvent : Java.Lang.Object, IParcelable
	{
		public MotionEventActions Action { get; }

		public long EventTime { get; }

		public float GetX ()
		{
			return 0;
		}

		public float GetY ()
		{
			return 0;
		}
	}

	public interface IViewParent : IJavaObject
	{
	}

	public interface ISurfaceHolder : IJavaObject
	{
		void SetFixedSize (int width, int height);
	}

	public class View : Java.Lang.Object
	{
		readonly Context _context;
		StatusBarVisibility _systemUiVisibility;
		IOnSystemUiVisibilityChangeListener _systemUiVisibilityChangeListener;

		public View (Context context)
		{
			_context = context;
		}

		protected View (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public Context Context {
			get { return _context; }
		}

		public IViewParent Parent { get; internal set; }

		public IBinder WindowToken {
			get { return null; }
		}

		public bool Focusable { get; set; }

		public bool FocusableInTouchMode { get; set; }

		/// <summary>
		/// The listener hears of a change only, as the system tells it.
		/// </summary>
		public StatusBarVisibility SystemUiVisibility {
			get { return _systemUiVisibility; }
			set {
				if (_systemUiVisibility == value)
					return;
				_systemUiVisibility = value;
				if (_systemUiVisibilityChangeListener != null)
					_systemUiVisibilityChangeListener.OnSystemUiVisibilityChange (value);
			}
		}

		public void SetOnSystemUiVisibilityChangeListener (IOnSystemUiVisibilityChangeListener l)
		{
			_systemUiVisibilityChangeListener = l;
		}

		/// <summary>
		/// Nothing is drawn here, so nothing is measured or laid out.
		/// </summary>
		public void Layout (int l, int t, int r, int b)
		{
		}

		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
		}

		protected void SetMeasuredDimension (int measuredWidth, int measuredHeight)
		{
		}

		protected virtual void OnConfigurationChanged (Configuration newConfig)
		{
		}

		public virtual IInputConnection OnCreateInputConnection (EditorInfo outAttrs)
		{
			return null;
		}

		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public virtual bool OnKeyUp (Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public interface IOnSystemUiVisibilityChangeListener : IJavaObject
		{
			void OnSystemUiVisibilityChange (StatusBarVisibility visibility);
		}
	}

	public class ViewGroup : View, IViewParent
	{
		public ViewGroup (Context context) : base (context)
		{
		}

		protected ViewGroup (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		internal void AddView (View child)
		{
			if (child.Parent != null)
				throw new InvalidOperationException ("The specified child already has a parent.");
			child.Parent = this;
		}

		public void RemoveView (View view)
		{
			if (view.Parent == this)
				view.Parent = null;
		}
	}

	public sealed class ViewTreeObserver : Java.Lang.Object
	{
		ViewTreeObserver ()
		{
		}

		public interface IOnGlobalLayoutListener : IJavaObject
		{
			void OnGlobalLayout ();
		}
	}

	public sealed class Display : Java.Lang.Object
	{
		const int Width = 1280;
		const int Height = 720;

		internal Display ()
		{
		}

		public SurfaceOrientation Rotation {
			get { return SurfaceOrientation.Rotation0; }
		}

		public void GetRealSize (Point outSize)
		{
			outSize.X = Width;
			outSize.Y = Height;
		}

		public void GetSize (Point outSize)
		{
			GetRealSize (outSize);
		}

		public void GetMetrics (DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = Width;
			outMetrics.HeightPixels = Height;
		}
	}

	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	/// <summary>
	/// The activity's window: its flags, and the decor view whose content frame holds the
	/// activity's content view.
	/// </summary>
	public class Window : Java.Lang.Object
	{
		readonly ViewGroup _decorView = new ViewGroup (null);
		readonly LocalWindowManager _windowManager = new LocalWindowManager ();
		View _contentView;

		public View DecorView {
			get { return _decorView; }
		}

		internal WindowManagerFlags Flags { get; private set; }

		internal IWindowManager WindowManager {
			get { return _windowManager; }
		}

		public bool RequestFeature (WindowFeatures featureId)
		{
			if (_contentView != null)
				throw new InvalidOperationException ("requestFeature() must be called before adding content");
			return true;
		}

		public void AddFlags (WindowManagerFlags flags)
		{
			Flags |= flags;
		}

		public void ClearFlags (WindowManagerFlags flags)
		{
			Flags &= ~flags;
		}

		internal void SetContentView (View view)
		{
			if (_contentView != null)
				_decorView.RemoveView (_contentView);
			_contentView = view;
			_decorView.AddView (view);
		}

		sealed class LocalWindowManager : Java.Lang.Object, IWindowManager
		{
			readonly Display _display = new Display ();

			public Display DefaultDisplay {
				get { return _display; }
			}
		}
	}
}

namespace Android.Views.Animations
{
	public class Animation : Java.Lang.Object
	{
		public interface IAnimationListener : IJavaObject
		{
			void OnAnimationEnd (Animation animation);

			void OnAnimationRepeat (Animation animation);

			void OnAnimationStart (Animation animation);
		}
	}
}

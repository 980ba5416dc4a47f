/*
 * Base for inclinometer devices; it reports the subclass's raw Attitude remapped to the current
 * screen orientation.
 */
using Evtero.Platform;

namespace Evtero.Device
{
	public abstract class AbstractInclenometr : Disposable, IInclenometr
	{
		readonly IGameView _gameView;
		public abstract Vector3D Attitude { get; }
		public abstract void Start();
		public abstract void Stop();

		protected AbstractInclenometr(IGameView gameView)
		{
			_gameView = gameView;
		}

		public Vector3D OrientedAttitude
		{
			get
			{
				Vector3D attitude = Attitude;
				// PortraitUp passes X and Y through and PortraitDown negates both. The landscape
				// cases swap X and Y with one sign flipped: attitude (1, 2, 3) becomes (-2, 1, 3)
				// in LandscapeLeft and (2, -1, 3) in LandscapeRight. Z is always kept, and any
				// other orientation yields zero.
				switch (_gameView.CurrentDisplayMode.Orientation)
				{
					case ScreenOrientation.PortraitUp:
						return new Vector3D(attitude.X, attitude.Y, attitude.Z);
					case ScreenOrientation.PortraitDown:
						return new Vector3D(-attitude.X, -attitude.Y, attitude.Z);
					case ScreenOrientation.LandscapeLeft:
						return new Vector3D(-attitude.Y, attitude.X, attitude.Z);
					case ScreenOrientation.LandscapeRight:
						return new Vector3D(attitude.Y, -attitude.X, attitude.Z);
					default:
						return Vector3D.Zero;
				}
			}
		}
	}
}

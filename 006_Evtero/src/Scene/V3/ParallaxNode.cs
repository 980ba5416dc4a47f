/*
 * Moves a container node around a center point according to device tilt. Each update reads the
 * inclinometer's X and Y attitude and feeds it into a median filter. When the filter produces a
 * value, it is blended into a running curve through four stored points. The sine of the result,
 * scaled by the min or max offset depending on its sign, becomes the node's position. The node's
 * own transform is set before the base update runs.
 */
using Evtero.Components;
using Evtero.Device;
using Evtero.Models;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class ParallaxNode : ContainerNode
	{
		private readonly IInclenometr _inclenometr;
		private readonly MedianFilter _medianFilter;
		/// <summary>
		/// Slot 0 holds the smoothed output, slots 1 and 2 hold earlier filtered samples, and slot
		/// 3 holds the newest one. All slots start at the default zero vector.
		/// </summary>
		private readonly Vector2D[] _currentValues = new Vector2D[4];
		public float Sensitivity;
		public Vector2D Center;
		public Vector2D MinOffset;
		public Vector2D MaxOffset;

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<ParallaxNode, float>("Sensitivity", delegate(ParallaxNode o, float v)
			{
				o.Sensitivity = v;
			}, (ParallaxNode o) => o.Sensitivity, 0f);
			map.Register<ParallaxNode, Vector2D>("Center", delegate(ParallaxNode o, Vector2D v)
			{
				o.Center = v;
			}, (ParallaxNode o) => o.Center, default(Vector2D));
			map.Register<ParallaxNode, Vector2D>("MinOffset", delegate(ParallaxNode o, Vector2D v)
			{
				o.MinOffset = v;
			}, (ParallaxNode o) => o.MinOffset, default(Vector2D));
			map.Register<ParallaxNode, Vector2D>("MaxOffset", delegate(ParallaxNode o, Vector2D v)
			{
				o.MaxOffset = v;
			}, (ParallaxNode o) => o.MaxOffset, default(Vector2D));
			// Registration continues with AbstractNode.RegisterProperties rather than
			// ContainerNode's.
			return AbstractNode.RegisterProperties(map);
		}

		public ParallaxNode(Game game, int filterWindowSize, int capacity = 0) : base(game, capacity)
		{
			Sensitivity = 1f;
			_inclenometr = game.Platform.Inclenometr;
			_medianFilter = new MedianFilter(filterWindowSize, 30);
		}

		public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			Vector3D orientedAttitude = _inclenometr.OrientedAttitude;
			_medianFilter.AddValue(new Vector2D(orientedAttitude.X, orientedAttitude.Y));
			// The filter may have no value yet, for example before its window has filled. In that
			// case the position is left unchanged this tick.
			if (_medianFilter.GetValue(out _currentValues[3]))
			{
				// t is Sensitivity multiplied by the frame time, so the output moves only part of
				// the way along the curve each tick. For example, with Sensitivity 1 and a 0.016 s
				// frame, t is 0.016. The result overwrites slot 0 and so becomes the next curve's
				// starting point.
				Vector2D.CubicBezieInterpolation(ref _currentValues[0], ref _currentValues[1], ref _currentValues[2], ref _currentValues[3], (float)(Sensitivity * time.ElapsedTime.TotalSeconds), out _currentValues[0]);
				_currentValues[1] = _currentValues[2];
				_currentValues[2] = _currentValues[3];
				float offsetX = MathHelper.Sin(_currentValues[0].X);
				float offsetY = MathHelper.Sin(_currentValues[0].Y);
				// A negative sine is scaled by MinOffset, a non-negative one by MaxOffset. For
				// example, a sine of -0.5 with MinOffset.X of 20 gives an X offset of -10.
				offsetX *= ((offsetX < 0f) ? MinOffset.X : MaxOffset.X);
				offsetY *= ((offsetY < 0f) ? MinOffset.Y : MaxOffset.Y);
				// This writes the node's own TransformModel, not the transformModel parameter.
				TransformModel.Position = new Vector2D(Center.X + offsetX, Center.Y + offsetY);
			}
			base.Update(time, transformModel, customModels);
		}
	}
}

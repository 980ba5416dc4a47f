/*
 * Pins a scene object's world position to an edge or the center of the current parallel projection
 * rectangle, chosen separately for each axis by a horizontal and a vertical alignment. Each Update
 * compares the default projection with the cached one and marks the transform dirty when it has
 * changed. It then computes the world transform and color from the parent's models, overwrites the
 * aligned axes, and passes the results to the active sorted children. CalculateTransformModel
 * applies the same snapping to whatever model the base class produces.
 */
namespace Evtero.Scene.V2 {
	using Evtero.Components;
	using Evtero.Graphics;
	using Evtero.Models;
	using Evtero.Renderers;

	public class ScreenSceneObject : SceneObject {

		private HAlignment _hAlignment;
		private VAlignment _vAlignment;
		/// <summary>
		/// Projection rectangle cached by the last Update and read by StickToScreenEdge. Until the
		/// first Update it holds the default rectangle, so every alignment resolves to coordinate
		/// zero.
		/// </summary>
		private RectangleF _projection;

		public readonly static PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		/// <summary>
		/// Hides the base registration and chains to SceneObject.RegisterProperties, so inherited
		/// properties land in the same map. The "2" variants accept raw ints and cast them to the
		/// enums without any range check.
		/// </summary>
		protected static new PropertyMap RegisterProperties(PropertyMap map) {
			map.Register<ScreenSceneObject, HAlignment>("PosHAlignment", (o, v) => o.HAlignment = v, o => o._hAlignment, HAlignment.None);
			map.Register<ScreenSceneObject, VAlignment>("PosVAlignment", (o, v) => o.VAlignment = v, o => o._vAlignment, VAlignment.None);
			map.Register<ScreenSceneObject, int>("PosHAlignment2", (o, v) => o.HAlignment = (HAlignment) v, o => (int) o._hAlignment, default(int));
			map.Register<ScreenSceneObject, int>("PosVAlignment2", (o, v) => o.VAlignment = (VAlignment) v, o => (int) o._vAlignment, default(int));
			return SceneObject.RegisterProperties(map);
		}


		public ScreenSceneObject(Game game) : base(game) {}


		///<summary>Screen Horizontal Alignment.</summary>
		public HAlignment HAlignment {
			get { return _hAlignment; }
			// Sets the same bit of the transform model's Dirty flags that Update sets when the
			// projection changes.
			set { _hAlignment = value; TransformModel.Dirty |= 1; }
		}


		///<summary>Screen Vertical Alignment.</summary>
		public VAlignment VAlignment {
			get { return _vAlignment;}
			set { _vAlignment = value; TransformModel.Dirty |= 1;}
		}


		public override TransformModel CalculateTransformModel() {
			var model = base.CalculateTransformModel();
			// Snapping runs after the base calculation so it overrides the base position on
			// aligned axes. An axis whose alignment matches no case keeps the base value.
			StickToScreenEdge(model);
			return model;
		}


		public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels) {
			var projection = RenderSupport.DefaultProjectionState.Description.ParallelProjection;
			// The lowest Dirty bit is raised only when the rectangle actually differs, such as
			// after a resolution change.
			if(!projection.Equals(_projection)) {
				_projection = projection;
				TransformModel.Dirty |= 1;
			}

			TransformModel.CalculateWorldParams(transformModel);
			ColorCorrectionModel.CalculateWorldParams(colorModel);

			// This runs after CalculateWorldParams so it overwrites the freshly computed position.
			// It also runs before the children update, so they inherit the snapped position.
			StickToScreenEdge(TransformModel);

			if(Pulser != null)
				Game.PulserPass.Add(Pulser);
			
			ProcessedCustomModels = ProcessCustomModels(customModels);

			var children = SortedChildren.ActiveComponents;

			var collection = children.Collection;
			// The loop is bounded by children.Count, not by the length of the backing collection.
			for(int i = 0; i < children.Count; i++)
				collection[i].Update(time, TransformModel, ColorCorrectionModel, ProcessedCustomModels);
		}


		private void StickToScreenEdge(TransformModel model) {
			// With a projection of X=0, Y=0, W=800, H=600: Top gives Y=0, Center gives 300 and
			// Bottom gives 600; Left gives X=0, Center gives 400 and Right gives 800. Any other
			// value, such as None, leaves that axis unchanged.
			switch(VAlignment) {
			case VAlignment.Top:
				model.worldPosition.Y = _projection.Y;
				break;
			case VAlignment.Center:
				model.worldPosition.Y = _projection.Height*.5f + _projection.Y;
				break;
			case VAlignment.Bottom:
				model.worldPosition.Y = _projection.Height + _projection.Y;
				break;
			}

			switch(HAlignment) {
			case HAlignment.Left:
				model.worldPosition.X = _projection.X;
				break;
			case HAlignment.Center:
				model.worldPosition.X = _projection.Width*.5f + _projection.X;
				break;
			case HAlignment.Right:
				model.worldPosition.X = _projection.Width + _projection.X;
				break;
			}
		}
	}
}

/*
 * Carries a MaskModel and passes it to children through the custom-model array handed down on each
 * update. The property map exposes the mask's angle, origin, position, skew, scale, source
 * position and flags. Initialization and activation changes mark the mask dirty.
 * ProcessCustomModels recomputes the mask's world parameters from this object's transform, then
 * places the mask into a reused array.
 */
using OpenTK;

using Evtero.Components;
using Evtero.Models;

namespace Evtero.Scene.V2 {
    public class MaskModelSceneObject : SceneObject {
        public readonly MaskModel MaskModel;
        /// <summary>
        /// Reused buffer, sized to the registrator's model count and indexed by each model's
        /// IntType; every ProcessCustomModels call returns this same array.
        /// </summary>
        private readonly AbstractModel[] _customModels;

        /// <summary>
        ///     Default mask model scene object's property map. Put operators for properties here.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        protected static PropertyMap RegisterProperties(PropertyMap map) {
            #region MaskAngle Property

            map.Register<MaskModelSceneObject, float>(
                "MaskAngle",
                (o, e) => o.MaskModel.Angle = e,
                o => o.MaskModel.Angle,
                0f);

            #endregion

            #region MaskOrigin Property

            // Setters go through the MaskModel properties, while getters read the lowercase fields
            // directly.
            map.Register<MaskModelSceneObject, Vector2D>(
                "MaskOrigin",
                (o, e) => o.MaskModel.Origin = e,
                o => o.MaskModel.origin,
                default(Vector2D));

            #endregion

            #region MaskPosition Property

            map.Register<MaskModelSceneObject, Vector2D>(
                "MaskPosition",
                (o, e) => o.MaskModel.Position = e,
                o => o.MaskModel.position,
                default(Vector2D));

            #endregion

            #region MaskSkew Property

            map.Register<MaskModelSceneObject, Vector2D>(
                "MaskSkew",
                (o, e) => o.MaskModel.Skew = e,
                o => o.MaskModel.skew,
                default(Vector2D));

            #endregion

            #region MaskScale Property

            map.Register<MaskModelSceneObject, Vector2D>(
                "MaskScale",
                (o, e) => o.MaskModel.Scale = e,
                o => o.MaskModel.scale,
                Vector2D.One);

            #endregion

            #region MaskSourceFrame Propery

            // Only X and Y of the rectangle are stored, as the source position, and reading it
            // back gives width and height 0. For example, a frame set to (10, 20, 64, 64) reads
            // back as (10, 20, 0, 0).
            map.Register<MaskModelSceneObject, Rectangle>(
                "MaskSourceFrame",
                (o, e) =>
                o.MaskModel.SourcePosition = new Vector2D(e.X, e.Y),
                o =>
                new Rectangle((int) o.MaskModel.SourcePosition.X, (int) o.MaskModel.SourcePosition.Y, 0, 0),
                default(Rectangle));

            #endregion

            #region MaskEnable Property

            map.Register<MaskModelSceneObject, bool>(
                "MaskEnable",
                (o, e) => o.MaskModel.Enable = e,
                o => o.MaskModel.Enable,
                false);

            #endregion

            #region MaskNearest Property

            map.Register<MaskModelSceneObject, bool>(
                "MaskNearest",
                (o, e) => o.MaskModel.Nearest = e,
                o => o.MaskModel.Nearest,
                false);

            #endregion

            return SceneObject.RegisterProperties(map);
        }

        public override PropertyMap GetPropertyMap() {
            return PropertyMap;
        }

        /// <summary>
        ///     Constructs new MaskModelSceneObject.
        /// </summary>
        /// <param name="game">Game which will update and render this object.</param>
        public MaskModelSceneObject(Game game)
            : base(game) {
            _customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
            MaskModel = new MaskModel();
        }

        protected override void OnInitialize() {
            base.OnInitialize();
            // Sets the Dirty flag so the mask is treated as changed after each initialization.
            MaskModel.Flags |= MaskModelFlags.Dirty;
        }

        protected override void OnActiveChanged() {
            // The flag is set before the base handler runs, so it is already in place during
            // whatever the activation change triggers in the base.
            MaskModel.Flags |= MaskModelFlags.Dirty;
            base.OnActiveChanged();
        }

        /// <summary>
        /// Returns what the children receive: the incoming models copied into _customModels, with
        /// the slot at MaskModel.IntType replaced by this mask. A mask supplied by an outer object
        /// in that slot is therefore overridden, other slots pass through unchanged, and the
        /// parent's own array is not written.
        /// </summary>
        protected override AbstractModel[] ProcessCustomModels(AbstractModel[] customModels) {
            // Computed from this object's current transform on each call, so the mask follows this
            // object.
            MaskModel.CalculateWorldParams(TransformModel);

            // Copy custom models.
            _customModels.CopyFrom(customModels);

            // Add our custom models.
            _customModels[MaskModel.IntType] = MaskModel;

            // Return array.
            return _customModels;
        }
    }
}

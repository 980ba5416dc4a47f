using Evtero.Components;
using Evtero.Models;

namespace Evtero.Scene.V3
{
/// <summary>
/// Узел, отвечающий за изменение формы видимости дочерних объектов.
/// </summary>
/// <remarks>
/// Если частью сцены частью является узел, который хочет задать определнную форму видимости для своих дочерних объектов, то он является экземпляром данного класса.
/// </remarks>
public class MaskModelNode : RenderStatesNode
{
public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
/// <summary>
/// Маска.
/// </summary>
public readonly MaskModel MaskModel;
/// <summary>
/// This is a private models array, so the mask slot is overridden only for this subtree.
/// </summary>
private readonly AbstractModel[] _customModels;
/// <summary>
/// Создаёт объект.
/// </summary>
/// <param name="game">Объект игры.</param>
/// <param name="capacity">Размер первоначальной ёмкости контейнера.</param>
public MaskModelNode(Game game, int capacity = 0)
: base(game, capacity)
{
_customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
MaskModel = new MaskModel();
}
protected override void OnInitialize()
{
base.OnInitialize();
// Initialization and changes in activity mark the mask dirty, so its parameters are recalculated
// on the next update.
MaskModel.Flags |= MaskModelFlags.Dirty;
}
protected override void OnActiveChanged()
{
MaskModel.Flags |= MaskModelFlags.Dirty;
base.OnActiveChanged();
}
public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
{
_customModels.CopyFrom(customModels);
// The mask is put in place before the children update, so every descendant sees this mask in the
// models it receives.
_customModels[MaskModel.IntType] = MaskModel;
base.Update(time, transformModel, _customModels);
// The world parameters are calculated after base.Update, so they use the transform that was
// updated this frame.
MaskModel.CalculateWorldParams(TransformModel);
}
public override PropertyMap GetPropertyMap() { return PropertyMap; }
protected new static PropertyMap RegisterProperties(PropertyMap map)
{
map.Register<MaskModelNode, float>("MaskAngle", (o, v) => o.MaskModel.Angle = v, o => o.MaskModel.Angle, 0);
map.Register<MaskModelNode, Vector2D>("MaskOrigin", (o, v) => o.MaskModel.Origin = v, o => o.MaskModel.origin, default(Vector2D));
map.Register<MaskModelNode, Vector2D>("MaskPosition", (o, v) => o.MaskModel.Position = v, o => o.MaskModel.position, default(Vector2D));
map.Register<MaskModelNode, Vector2D>("MaskSkew", (o, v) => o.MaskModel.Skew = v, o => o.MaskModel.skew, default(Vector2D));
// The default scale is One, not zero, so an unset mask is not collapsed.
map.Register<MaskModelNode, Vector2D>("MaskScale", (o, v) => o.MaskModel.Scale = v, o => o.MaskModel.scale, Vector2D.One);
map.Register<MaskModelNode, bool>("MaskEnable", (o, v) => o.MaskModel.Enable = v, o => o.MaskModel.Enable, false);
map.Register<MaskModelNode, bool>("MaskNearest", (o, v) => o.MaskModel.Nearest = v, o => o.MaskModel.Nearest, false);
return AbstractNode.RegisterProperties(map);
}
}
}

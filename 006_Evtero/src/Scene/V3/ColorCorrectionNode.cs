using Evtero.Components;
using Evtero.Models;

namespace Evtero.Scene.V3
{
/// <summary>
/// Узел, отвечающий за цветокоррекцию дочерних объектов.
/// </summary>
/// <remarks>
/// Если частью сцены частью является узел, имеющий одно или несколько иерархий другого узла, и желает иметь заданную цветокоррекцию для них, то он является экземпляром данного класса.
/// </remarks>
public class ColorCorrectionNode : RenderStatesNode
{
public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
/// <summary>
/// Цветокоррекция.
/// </summary>
public readonly ColorCorrectionModel ColorCorrectionModel;
/// <summary>
/// This is a private copy of the inherited models, so replacing the colour-correction slot does not
/// change the array that siblings receive.
/// </summary>
private readonly AbstractModel[] _customModels;
/// <summary>
/// Создаёт объект.
/// </summary>
/// <param name="game">Объект игры.</param>
/// <param name="capacity">Размер первоначальной ёмкости контейнера.</param>
public ColorCorrectionNode(Game game, int capacity = 0)
: base(game, capacity)
{
ColorCorrectionModel = new ColorCorrectionModel();
_customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
}
protected override void OnInitialize()
{
base.OnInitialize();
ColorCorrectionModel.Dirty = true;
}
protected override void OnActiveChanged()
{
ColorCorrectionModel.Dirty = true;
// A change in activity forces the local parameters to be recalculated and resets the world flag.
ColorCorrectionModel.WorldDirty = false;
base.OnActiveChanged();
}
public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
{
_customModels.CopyFrom(customModels);
// The world parameters are combined with the parent's colour correction, or with Identity when no
// ancestor set one, so corrections nest down the tree.
ColorCorrectionModel.CalculateWorldParams((ColorCorrectionModel)_customModels[ColorCorrectionModel.IntType] ??
ColorCorrectionModel.Identity);
// The slot is replaced only after the calculation, which reads the parent's value from that same
// slot.
_customModels[ColorCorrectionModel.IntType] = ColorCorrectionModel;
base.Update(time, transformModel, _customModels);
}
public override PropertyMap GetPropertyMap() { return PropertyMap; }
protected new static PropertyMap RegisterProperties(PropertyMap map)
{
map.Register<ColorCorrectionNode, float>("Brightness", (o, v) => o.ColorCorrectionModel.Brightness = v,
o => o.ColorCorrectionModel.brightness, 0);
map.Register<ColorCorrectionNode, ColorF>("ColorOffset", (o, v) => o.ColorCorrectionModel.ColorOffset = v,
o => o.ColorCorrectionModel.colorOffset, default(ColorF));
map.Register<ColorCorrectionNode, float>("Contrast", (o, v) => o.ColorCorrectionModel.Contrast = v,
o => o.ColorCorrectionModel.contrast, 1);
map.Register<ColorCorrectionNode, float>("Saturation", (o, v) => o.ColorCorrectionModel.Saturation = v,
o => o.ColorCorrectionModel.saturation, 1);
map.Register<ColorCorrectionNode, float>("Hue", (o, v) => o.ColorCorrectionModel.Hue = v,
o => o.ColorCorrectionModel.hue, 0);
return AbstractNode.RegisterProperties(map);
}
}
}

using Evtero.Components;
namespace Evtero.Scene.V3
{
/// <summary>
/// Узел, отвечающий за рисование дочерних элементов, попадающих в прямоугольник.
/// </summary>
/// <remarks>
/// Если частью сцены частью является узел, который имеет большое количество объёмных дочерних объектов, которые должны быть нарисованы только в определённом прямоугольнике, то он является экземпляром данного класса.
/// </remarks>
public class CullingNode : ContainerNode
{
public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
/// <summary>
/// Мировой прямоугольник, попаданием в который будут определяться необходимость рисования элемента.
/// </summary>
public Rectangle WorldCullRect;
/// <summary>
/// Создание объекта.
/// </summary>
/// <param name="game">Объект игры, на котором создаётся.</param>
/// <param name="capacity">Первоначальный размер ёмкости коллекции дочерних элементов.</param>
public CullingNode(Game game, int capacity = 0)
: base(game, capacity)
{
}
public override void Draw(GameTime time, Graphics.RenderSupport renderSupport)
{
var components = SortedChildren.VisibleComponents;
// With no visible children the cull rectangle is never built.
var count = components.Count;
if (count > 0)
{
var nodes = components.Collection;
// The integer cull rectangle is converted once per draw and not once per child.
var cullRectF = new RectangleF(WorldCullRect.X, WorldCullRect.Y, WorldCullRect.Width, WorldCullRect.Height);
for (var i = 0; i < count; i++)
{
var node = nodes[i];
RectangleF rect;
// Each child's world bounding box is computed from its position, origin, bounds and world
// transform; a child is drawn only if that box intersects the cull rectangle, even partly.
RectangleF.BoundingRectangle(node.TransformModel.worldPosition, node.TransformModel.origin,
node.BoundingRect, node.TransformModel.worldTransform, out rect);
if (RectangleF.Intersecting(ref cullRectF, ref rect))
node.Draw(time, renderSupport);
}
}
}
public override PropertyMap GetPropertyMap() { return PropertyMap; }
protected new static PropertyMap RegisterProperties(PropertyMap map)
{
map.Register<CullingNode, Rectangle>("WorldCullRect", (o, r) => o.WorldCullRect = r, o => o.WorldCullRect, default(Rectangle));
return AbstractNode.RegisterProperties(map);
}
}
}

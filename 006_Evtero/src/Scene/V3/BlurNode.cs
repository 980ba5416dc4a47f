using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Renderers;


namespace Evtero.Scene.V3
{
/// <summary>
/// Узел, отвечающий за размытие части сцены, и дальнейшее наложение в базовый слой видимости.
/// </summary>
/// <remarks>
/// Если частью сцены частью является узел, который состоит из одного или нескольких поддеревьев сцены и желает размыть их в дальнейшем наложить на базовый слой, то он является экземпляром данного класса.
/// </remarks>
public class BlurNode : AbstractNode, ITextureSourceHolder
{
public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
/// <summary>
/// Объект, отвечающий за размытие части сцены и организации за ней видимости.
/// </summary>
public readonly BlurTextureRenderer Renderer;
/// <summary>
/// Создание объекта
/// </summary>
/// <param name="game">Объект игры, на котором создаётся.</param>
public BlurNode(Game game)
: base(game)
{
Renderer = new BlurTextureRenderer(RenderSupport);
}
protected override void OnInitialize()
{
base.OnInitialize();
// The renderer's resources are created on the loading thread and not inline, so initialization
// returns before the renderer is ready.
Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Initialize);
}
protected override void OnDeinitialize()
{
base.OnDeinitialize();
// The renderer is first taken out of the render-target pass through the game's marshalling and
// only then deinitialized on the loading thread, so the pass never holds a deinitialized renderer.
Game.Marshal(Game.RenderTargetPass.Remove, Renderer);
Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Deinitialize);
}
public override void Update(GameTime time, TransformModel transform, Models.AbstractModel[] customModels)
{
base.Update(time, transform, customModels);
// The renderer is added to the render-target pass on every update; the pass is assumed to ignore
// or merge repeated additions.
Game.RenderTargetPass.Add(Renderer);
}
public ITextureSource TextureSource { get { return Renderer; } }
public override PropertyMap GetPropertyMap() { return PropertyMap; }
protected new static PropertyMap RegisterProperties(PropertyMap map)
{
map.Register<BlurNode, Size>("TargetSize",
(o, v) => o.Renderer.Size = v, o => o.Renderer.Size, default(Size));
map.Register<BlurNode, bool>("Premultiplied",
(o, v) => o.Renderer.Premultiplied = v, o => o.Renderer.Premultiplied, true);
map.Register<BlurNode, float>("BlurWidth",
(o, v) => o.Renderer.BlurWidth = v, o => o.Renderer.BlurWidth, 0f);
map.Register<BlurNode, float>("BlurHeight",
(o, v) => o.Renderer.BlurHeight = v, o => o.Renderer.BlurHeight, 0f);
// Mode is stored as an int in the property map and cast to RenderTargetRendererMode on assignment.
map.Register<BlurNode, int>("Mode",
(o, v) => o.Renderer.Mode = (RenderTargetRendererMode)v, o => (int)o.Renderer.Mode, 0);
return AbstractNode.RegisterProperties(map);
}
}
}
